/*
 * Wraps a Reverb effect created with argument 8, where the size knob sets the decay.
 */
using UnityEngine;

public class ModuleReverb : Module {
	public UIKnob ui_mix;
	public UIKnob ui_size;
	public UISprite ui_led;
	
	protected override void _Start(){
		effect = new Reverb (8);
		EventDelegate.Add (ui_mix.OnValueChange, () => { SetMix();});
		EventDelegate.Add (ui_size.OnValueChange, () => { SetDecay();});

		ui_led.alpha = 0.0f;
	}

	protected override void _Update(){
		if (effectEnabled){
			// The LED eases 15% per frame toward the reverb level plus half the mix, and fades 3%
			// per frame when disabled.
			ui_led.alpha = 0.85f * ui_led.alpha+ 0.15f * (((Reverb)effect).GetReverbLevel () + ui_mix.value/2f);
		}else{
			ui_led.alpha = 0.97f * ui_led.alpha;
		}
	}
	
	public void SetMix(){
		((Reverb)effect).SetMixLevel(ui_mix.value);
	}
	
	public void SetDecay(){
		((Reverb)effect).SetDecay(ui_size.value);
	}
}

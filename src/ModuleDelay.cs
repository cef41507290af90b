/*
 * Wraps a Delay effect, created with argument 2f, whose mix, size (decay) and delay knobs feed its
 * setters, plus one LED for each channel index.
 */
using UnityEngine;

public class ModuleDelay : Module {
	public UIKnob ui_mix;
	public UIKnob ui_size;
	public UIKnob ui_delay;
	public UISprite ui_led1;
	public UISprite ui_led2;

	protected override void _Start(){
		effect = new Delay (2f);
		EventDelegate.Add (ui_mix.OnValueChange, () => {SetMix();});
		EventDelegate.Add (ui_size.OnValueChange, () => {SetDecay();});
		EventDelegate.Add (ui_delay.OnValueChange, () => {SetDelay();});

		ui_led1.alpha = 0.0f;
		ui_led2.alpha = 0.0f;
	}

	protected override void _Update(){
		if (effectEnabled){
			// Each LED eases 10% per frame toward its channel's delay level plus half the mix.
			ui_led1.alpha = 0.9f * ui_led1.alpha + 0.1f * (((Delay)effect).GetDelayLevel (0)+ui_mix.value/2f);
			ui_led2.alpha = 0.9f * ui_led2.alpha + 0.1f * (((Delay)effect).GetDelayLevel (1)+ui_mix.value/2f);
		}
		else{
			// When disabled, both LEDs fade 3% per frame.
			ui_led1.alpha = 0.97f * ui_led1.alpha;
			ui_led2.alpha = 0.97f * ui_led2.alpha;
		}
	}

	public void SetMix(){
		((Delay)effect).SetMixLevel(ui_mix.value);
	}

	public void SetDecay(){
		((Delay)effect).SetDecay(ui_size.value);
	}

	public void SetDelay(){
		((Delay)effect).SetDelay(ui_delay.value);
	}
}

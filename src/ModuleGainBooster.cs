/*
 * Passes the gain knob to a GainBooster effect.
 */
using UnityEngine;

public class ModuleGainBooster : Module {
	public UIKnob ui_gain;
	public UISprite ui_led;


	protected override void _Start(){
		effect = new GainBooster ();
		ui_gain.OnValueChange.Add (new EventDelegate (this, "SetGain"));
		ui_led.alpha = 0.0f;
	}

	protected override void _Update(){
		// When enabled, the LED eases 15% toward the volume level plus half the gain; when
		// disabled, it fades 1% per frame.
		if (effectEnabled)
			ui_led.alpha = 0.85f * ui_led.alpha + 0.15f * ( ((GainBooster)effect).GetVolumeLevel() + ui_gain.value/2f);
		else
			ui_led.alpha = 0.99f * ui_led.alpha;
	}

	public void SetGain(){
		((GainBooster)effect).SetGain(ui_gain.value);
	}
}

/*
 * Wraps a BassBooster effect, passing the level and frequency knobs straight through, with an LED
 * that follows the effect's bass level.
 */
using UnityEngine;

public class ModuleBassBooster : Module {
	public UIKnob ui_level;
	public UIKnob ui_frequency;
	public UISprite ui_led;
	
	protected override void _Start(){
		effect = new BassBooster ();

		ui_level.OnValueChange.Add (new EventDelegate (this, "SetLevel"));
		ui_frequency.OnValueChange.Add (new EventDelegate (this, "SetFrequency"));

		ui_led.alpha = 0.0f;
	}

	protected override void _Update(){
		// When enabled, the LED eases 15% per frame toward the bass level plus half the knob
		// level; when disabled, it fades 3% per frame.
		if (effectEnabled)
			ui_led.alpha = 0.85f * ui_led.alpha + 0.15f * (((BassBooster)effect).GetBassLevel () + ui_level.value/2f);
		else
			ui_led.alpha = 0.97f * ui_led.alpha;
	}

	public void SetLevel(){
		((BassBooster)effect).SetLevel(ui_level.value);
	}

	public void SetFrequency(){
		((BassBooster)effect).SetFrequency(ui_frequency.value);
	}
}

/*
 * Maps five knobs one to one onto the Compressor setters. While enabled, the LED shows the
 * compression level directly with no smoothing; while disabled, it fades 5% per frame.
 */
using UnityEngine;

public class ModuleCompressor : Module {
	public UIKnob ui_treshold;
	public UIKnob ui_rate;
	public UIKnob ui_gain;
	public UIKnob ui_attack;
	public UIKnob ui_release;

	public UISprite ui_led;

	protected override void _Start(){
		effect = new Compressor ();
		
		// The method names are given as strings and must match the setters below.
		ui_treshold.OnValueChange.Add (new EventDelegate (this, "SetTreshold"));
		ui_rate.OnValueChange.Add (new EventDelegate (this, "SetRate"));
		ui_gain.OnValueChange.Add (new EventDelegate (this, "SetGain"));
		ui_attack.OnValueChange.Add (new EventDelegate (this, "SetAttack"));
		ui_release.OnValueChange.Add (new EventDelegate (this, "SetRelease"));

		ui_led.alpha = 0.0f;
	}

	protected override void _Update(){
		if (effectEnabled)
			ui_led.alpha = ((Compressor)effect).GetCompressionLevel ();
		else
			ui_led.alpha = 0.95f * ui_led.alpha;
	}

	public void SetTreshold(){
		((Compressor)effect).SetTreshold(ui_treshold.value);
	}

	public void SetRate(){
		((Compressor)effect).SetRate(ui_rate.value);
	}

	public void SetGain(){
		((Compressor)effect).SetGain(ui_gain.value);
	}

	public void SetAttack(){
		((Compressor)effect).SetAttack(ui_attack.value);
	}

	public void SetRelease(){
		((Compressor)effect).SetRelease(ui_release.value);
	}
}

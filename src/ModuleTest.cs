/*
 * Creates no effect, so audio passes through unchanged.
 */
using UnityEngine;

public class ModuleTest : Module {
	public UIKnob ui_knob;
	public UISprite ui_led;


	protected override void _Start(){
		ui_led.alpha = 0.0f;
	}

	protected override void _Update(){
		// The LED eases 20% per frame toward the knob value, and fades 1% per frame when disabled.
		if (effectEnabled) {
			ui_led.alpha = 0.8f * ui_led.alpha + 0.2f * ui_knob.value;
		} else {
			ui_led.alpha=0.99f*ui_led.alpha;
		}
	}
}

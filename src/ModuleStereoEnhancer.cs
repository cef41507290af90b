/*
 * Sends the level knob and the two phase knobs to a StereoEnhancer effect; it has no LED, so
 * _Update does nothing.
 */
using UnityEngine;

public class ModuleStereoEnhancer : Module {
	public UIKnob ui_level;
	public UIKnob ui_phase_left;
	public UIKnob ui_phase_right;

	protected override void _Start(){
		effect = new StereoEnhancer ();

		EventDelegate.Add (ui_level.OnValueChange, () => {SetLevel(ui_level.value);});
		// Channel index 0 takes the left phase knob and index 1 the right.
		EventDelegate.Add (ui_phase_left.OnValueChange, () => {SetPhase(0,ui_phase_left.value);});
		EventDelegate.Add (ui_phase_right.OnValueChange, () => {SetPhase(1,ui_phase_right.value);});
	}

	protected override void _Update(){
	}


	public void SetLevel(float level){
		((StereoEnhancer)effect).SetLevel (level);
	}

	public void SetPhase(int channel, float phase){
		((StereoEnhancer)effect).SetPhase (channel,phase);
	}
}

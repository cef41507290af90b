/*
 * Creates one equalizer band per slider.
 */
using UnityEngine;

public class ModuleEqualizer : Module {
	public UISlider[] ui_band;

	protected override void _Start(){
		effect = new Equalizer (ui_band.Length);
		for (int i = 0; i < ui_band.Length; i++) {
			// The loop variable is copied so each lambda captures its own band number.
			int index = i;
			EventDelegate.Add (ui_band [i].onChange, () => {SetBandLevel (index, ui_band [index].value);});
		}
	}

	protected override void _Update(){
	}

	public void SetBandLevel(int band, float level){
		((Equalizer)effect).SetBandLevel (band, level);
	}
}

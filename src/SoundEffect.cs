using UnityEngine;

/*
	Base class for effects
	Features:
	- 'switcher': turn effect on or off.
	- smooth fading when the effect is turned on or off.
	
*/
public abstract class SoundEffect {
	//lenth of fade action (in samples)
	private const int fadeLength = 22050;
	//fade ampltitude
	protected float fadeAmpO;
	protected float fadeAmpP;
	//current fade sample index
	private int fadeIndex;

	//instance of Effect class is useless in case if this bool 
	//is set to false
	public bool effectEnabled;

	//processes one stereo sample
	public abstract void NextSample(ref float sample_l, ref float sample_r);
	
	/// <summary>
	/// Starts true so a new effect fades in or out from its first sample.
	/// </summary>
	protected bool fadeActive = true;

	
	//turn effect on or off
	public void SetEnabled(bool enabled) {
		effectEnabled = enabled;
		fadeActive = true;
		if(enabled) {
			// Stale state from the previous run is cleared before fading back in.
			Reset();
		}
	}
	
	//optional: clear data which was left from previously 
	// enabled effect
	public virtual void Reset() {
		fadeActive = true;
	}
	
	protected SoundEffect() { }
	
	//the following part of code provides linear fading
	//[0 - (fadeLength)] - fade out, [(fadeLength) - 0] - fade in
	public void CalculateFadeAmps() {
		if(fadeActive) {
			// On enable, the dry amplitude falls from 1 to 0; on disable, it rises. For example,
			// enabling at index 11025 gives 0.5. fadeLength is 22050 samples, 0.5 s at 44100 Hz.
			fadeAmpO = (effectEnabled? fadeLength - fadeIndex : fadeIndex) / (float)fadeLength;
			fadeIndex++;
			if(fadeIndex >= fadeLength) {
				fadeActive = false;
				fadeIndex = 0;
				fadeAmpO = effectEnabled? 0 : 1;
			}
		}
		else {
			fadeAmpO = effectEnabled? 0 : 1;
			fadeIndex = 0;
		}
		// The wet amplitude is always the complement, so the two sum to 1.
		fadeAmpP = 1f - fadeAmpO;	
	}
}

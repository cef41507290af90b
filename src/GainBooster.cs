/*
 * Scales both channels by a gain inside the fade crossfade and keeps the average absolute output
 * for GetVolumeLevel. It runs whether or not it is enabled; once off and settled, fadeAmpO is 1
 * and samples pass unchanged.
 */
using UnityEngine;

public class GainBooster : SoundEffect {

	private float _gain;
	
	private float volume = 0f;
	
	public GainBooster() {
		_gain = 1;
	}
	
	public override void NextSample(ref float sample_l, ref float sample_r)
	{
		CalculateFadeAmps();
		sample_l = sample_l * (fadeAmpO + fadeAmpP * _gain);
		sample_r = sample_r * (fadeAmpO + fadeAmpP * _gain);
		
		
		UpdateVolumeLevel(sample_l, sample_r);
	
	}
	
	void UpdateVolumeLevel(float sample_l, float sample_r) {
		volume = (Mathf.Abs(sample_l) + Mathf.Abs(sample_r))/2f;
	}
	
	public float GetVolumeLevel() {
		return Mathf.Clamp01(volume*Mathf.Sqrt(2));
	}
	
	
	public void SetGain(float gain) {
		// 0 gives 0, 0.5 gives 1 and 1 gives about 5.47.
		_gain = ( Mathf.Pow(20f, gain) - 1f) / (Mathf.Pow (20f, .5f) - 1f);
	}
}

/*
 * Boosts bass by low-pass filtering each channel with its own Filter and adding that low band back
 * onto the input. The result is crossfaded against the untouched input by the SoundEffect fade
 * amplitudes, and each processed sample also records the bass level that GetBassLevel reports.
 */
using UnityEngine;

public class BassBooster : SoundEffect {
	private float _level;
	private float _cutoff;
	
	private float filtered_sample_l;
	private float filtered_sample_r;
	
	private float bass_level;

	private Filter filter_l;
	private Filter filter_r;
	
	public BassBooster() {
		_level = 0.5f;
		_cutoff = 0.1f;
		filter_l = new Filter();
		filter_r = new Filter();
		filter_l.SetFilterMode(Filter.FilterMode.LowPass);
		filter_r.SetFilterMode(Filter.FilterMode.LowPass);
 		filter_l.SetCutoff(_cutoff);
		filter_r.SetCutoff(_cutoff);
		filter_l.SetResonance(0f);
		filter_r.SetResonance(0f);
		

		bass_level = 0f;
	}
	
	public override void NextSample(ref float sample_l, ref float sample_r) {
		if(effectEnabled | fadeActive) {
			CalculateFadeAmps();
			filtered_sample_l = filter_l.Process(sample_l);
			filtered_sample_r = filter_r.Process(sample_r);
			
			UpdateBassLevel(filtered_sample_l, filtered_sample_r);
			
			// The wet path is the input plus _level times the low band, divided by _level/2+1 to
			// hold loudness down; at _level 1 that divisor is 1.5.
			sample_l = sample_l * fadeAmpO + 
						fadeAmpP*(sample_l + _level*(filtered_sample_l)) / (_level/2+1);
			sample_r = sample_r * fadeAmpO + 
						fadeAmpP*(sample_r + _level*(filtered_sample_r)) / (_level/2+1);
		}
		
	}
	
	void UpdateBassLevel(float bass_sample_l, float bass_sample_r) {
		bass_level = (Mathf.Abs(bass_sample_l) + Mathf.Abs(bass_sample_r)) / 2f;
	}
	
	public float GetBassLevel() {
		return Mathf.Clamp01(bass_level*Mathf.Sqrt(2f)*Mathf.Clamp(_level, 1, 3f));
	}
	
	public void SetLevel(float level) {
		// Maps the 0..1 setting exponentially, so 0 gives 0, 0.5 gives 1 and 1 gives about 4.16.
		_level = ( Mathf.Pow(10f, level) - 1f) / (Mathf.Pow (10f, .5f) - 1f);
	}
	
	public void SetFrequency(float freq) {
		// The cutoff is the setting over 40, capped at 0.025, so 0.5 gives 0.0125 and anything
		// from 1 up gives 0.025.
		_cutoff = Mathf.Clamp( freq / 40f , 0f, 0.025f);
		filter_l.SetCutoff(_cutoff);
		filter_r.SetCutoff(_cutoff);
	}
}

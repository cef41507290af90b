/*
 * Builds a reverb from a chain of Delay lines in series, each with a 0.25 s maximum and a random
 * delay of half to all of it. The chain output is crossfaded against the input. Decay and mix
 * settings are scaled and passed to every line, and the reported level is the average of the
 * lines' levels.
 */
using UnityEngine;

public class Reverb : SoundEffect {
	private const float baseDelay = 0.25f; //seconds
	private const int randomSeed = 6272894; //random seed
	
	
	private int delayLinesNumber;
	private Delay[] delayLine;

	float out_l, out_r;
	
	//Constructor
	public Reverb(int delayLines) {
		//set number of lines
		delayLinesNumber = delayLines;
		//instantiate delays
		delayLine = new Delay[delayLinesNumber];
		//set random seed
		Random.seed = randomSeed;
		//delay lines with random delay times
		for(int i = 0; i < delayLinesNumber; i++) {
			delayLine[i] = new Delay(baseDelay);
			delayLine[i].SetDelay(Random.Range(0.5f, 1f));
			// Lines are enabled directly so they process whenever the reverb does, but each line's
			// own fade still ramps it in over its first fadeLength samples.
			delayLine[i].effectEnabled = true;
		}
		
		
	}
	
	public override void NextSample(ref float sample_l, ref float sample_r) {

		//only if effect is enabled
		if(effectEnabled | fadeActive) {
			CalculateFadeAmps();
			out_l = sample_l;
			out_r = sample_r; 
			
			//pass through all delay lines in turn
			for(int i = 0; i < delayLinesNumber; i++) {
				// Each line takes the previous line's output, so echoes of echoes build up along
				// the chain.
				delayLine[i].NextSample(ref out_l, ref out_r);
			}
			sample_l = fadeAmpO*sample_l + fadeAmpP*out_l;
			sample_r = fadeAmpO*sample_r + fadeAmpP*out_r;
		}
		
	}
	
	public override void Reset() {
		for(int i = 0; i < delayLinesNumber; i++) {
			delayLine[i].Reset();
		}
	}
	
	public float GetReverbLevel() {
		float level = 0f;
		for(int i = 0; i < delayLinesNumber; i++) {
			level += delayLine[i].GetDelayLevel();
		}
		return level / delayLinesNumber;
	}
	
	public void SetDecay(float decay) {
		// Keeps each line's feedback at most 0.55.
		decay = 0.55f * Mathf.Clamp01(decay);
		
		for(int i = 0; i < delayLinesNumber; i++) {
			delayLine[i].SetDecay(decay);
		}
	}
	
	public void SetMixLevel(float mix) {
		// Keeps each line's mix at most 0.5.
		mix = 0.5f * Mathf.Clamp01(mix);
		
		for(int i = 0; i < delayLinesNumber; i++) {
			delayLine[i].SetMixLevel(mix);
		}
	}
}

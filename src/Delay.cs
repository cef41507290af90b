/*
 * Feedback delay on a stereo ring buffer sized four times the maximum delay in samples. Each
 * sample reads the value written delaySamples earlier and writes the input plus that value times
 * the feedback level at the write position. The output blends the input with the written and
 * delayed values by the mix level, inside the fade crossfade. SetDelay reallocates the buffers, so
 * every change of delay time clears the echo.
 */
using UnityEngine;

public class Delay : SoundEffect {
	private float maxDelay;
	private int delaySamples;
	private float decayLevel;
	private float feedbackLevel;
	private float mixLevel;
	private int bufferSize;
	private const int bufferSizeMultiplier = 2;
	private float[] buffer_l;
	private float[] buffer_r;
	private int delayReader;
	private int delayWriter;
	private int indexPrevious;
	private int indexCurrent;
	private float dataFinal_l;
	private float dataFinal_r;
	private float dataCurrent_l;
	private float dataCurrent_r;	
	private float delayLevelL;
	private float delayLevelR;
	
	private float amp = 1f;

	
	public Delay(float maxDelaySeconds) {
		maxDelay = maxDelaySeconds;
		bufferSize = (int)(4f * maxDelay * AudioSettings.outputSampleRate);
		ResetBuffers();
	}
	
	public override void Reset() {
		ResetBuffers();
	}
	
	public void ResetBuffers() {
		// The arrays are fresh and zeroed; the writer starts at the last slot and wraps to 0 after
		// its first write.
		delayWriter = bufferSize-1;
		buffer_l = new float[bufferSize];
		buffer_r = new float[bufferSize];
	}
	
	public override void NextSample(ref float sample_l, ref float sample_r) {
		//only if effect is enabled
		if(effectEnabled | fadeActive) {
			//increment fade index, update fade amplitudes (fadeAmpO - previous distortion level, fadeAmpP - distortion level).
			CalculateFadeAmps();
			
			//calculate read index
			delayReader = delayWriter - delaySamples;
			// One wrap is enough while delaySamples stays at most bufferSize, that is for SetDelay
			// arguments up to 4.
			if(delayReader < 0) {
				delayReader += bufferSize;
			}
			
			//current buffer index
			indexCurrent = delayReader;
			//previous buffer index
			indexPrevious = delayReader-1;
			if(indexPrevious < 0) {
				indexPrevious += bufferSize;
			}
			
			dataCurrent_l = buffer_l[indexCurrent];
			dataCurrent_r = buffer_r[indexCurrent];
			
			
			//		calculate general delayed stream
			dataFinal_l = sample_l + dataCurrent_l * feedbackLevel;
			dataFinal_r = sample_r + dataCurrent_r * feedbackLevel;
			
			// These absolute delayed values are what GetDelayLevel reports.
			delayLevelL = Mathf.Abs(dataCurrent_l);
			delayLevelR = Mathf.Abs(dataCurrent_r);
			
			//		write to buffer		
			buffer_l[delayWriter] = dataFinal_l;
			buffer_r[delayWriter] = dataFinal_r;
				
			//		write to stream
			sample_l = sample_l * fadeAmpO + fadeAmpP * amp * ((1f - mixLevel) * sample_l + (mixLevel * (
						(dataFinal_l/2) + (dataCurrent_l*decayLevel/2))));
			sample_r = sample_r *fadeAmpO + fadeAmpP * amp  * ((1f - mixLevel) * sample_r + (mixLevel * (
						(dataFinal_r/2) + (dataCurrent_r*decayLevel/2))));
			
			delayWriter++;
			if(delayWriter > (bufferSize-1)) {
				delayWriter = 0;
			}
		}

	}
	
	public float GetDelayLevel(int channel = 2) {
		switch(channel) {
		case 0:
			return delayLevelL;
		case 1:
			return delayLevelR;		
		default:
			return delayLevelL/2f + delayLevelR/2f;
		}
	}
	
	public void SetDelay(float delay) {
		// The setting is a fraction of maxDelay. At 48000 Hz and 0.25 s, bufferSize is 48000, so
		// 0.5 gives 6000 samples, or 0.125 s.
		delaySamples = (int)(delay*bufferSize/4f);
		ResetBuffers();
	}
	
	public void SetDecay(float decay) {
		decayLevel = decay / 2f;
		// Feedback takes the full decay value, while the extra delayed term in the output mix gets
		// half of it.
		feedbackLevel = decay;
	}
	
	public void SetMixLevel(float mix) {
		mixLevel = Mathf.Clamp01(mix);
		// amp rises from 1 to 1.5 as mix goes from 0 to full.
		amp = 1f + 0.5f * mixLevel;
	}
}

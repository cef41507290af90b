using UnityEngine;

/// <summary>
/// Widens the stereo image by raising the difference between the channels (the level knob), and
/// shifts each channel by a short delay (its phase knob, 0 to maxPhaseDelay seconds).
/// </summary>
public class StereoEnhancer : SoundEffect {
	private const float maxPhaseDelay = 0.01f;
	private float _level;
	private int[] delaySamples = new int[2];
	private int bufferSize;
	private float[] buffer_l;
	private float[] buffer_r;
	private int writer;
	private float delayed_l, delayed_r, mid, side;

	public StereoEnhancer() {
		bufferSize = (int)(maxPhaseDelay * AudioSettings.outputSampleRate) + 1;
		Reset();
	}

	public override void Reset() {
		buffer_l = new float[bufferSize];
		buffer_r = new float[bufferSize];
		writer = 0;
	}

	public override void NextSample(ref float sample_l, ref float sample_r) {
		if(effectEnabled | fadeActive) {
			CalculateFadeAmps();
			buffer_l[writer] = sample_l;
			buffer_r[writer] = sample_r;
			delayed_l = buffer_l[(writer - delaySamples[0] + bufferSize) % bufferSize];
			delayed_r = buffer_r[(writer - delaySamples[1] + bufferSize) % bufferSize];
			writer = (writer + 1) % bufferSize;

			//level 0 keeps the image, 1 triples the difference between the channels
			mid = (delayed_l + delayed_r) / 2f;
			side = (delayed_l - delayed_r) / 2f * (1f + 2f * _level);
			sample_l = sample_l * fadeAmpO + fadeAmpP * (mid + side);
			sample_r = sample_r * fadeAmpO + fadeAmpP * (mid - side);
		}
	}

	public void SetLevel(float level) {
		_level = Mathf.Clamp01(level);
	}

	//channel 0 is left, 1 is right
	public void SetPhase(int channel, float phase) {
		delaySamples[channel] = (int)(Mathf.Clamp01(phase) * (bufferSize - 1));
	}
}

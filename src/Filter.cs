using UnityEngine;

/// <summary>
/// Per-channel filter that keeps its state between samples. The cutoff is a 0..1 per-sample
/// coefficient (larger lets higher frequencies pass); the order is how many one-pole stages are
/// cascaded; resonance feeds the output back into the input, 0 giving no peak.
/// </summary>
public class Filter {
	public enum FilterMode {
		LowPass,
		HighPass,
		BandPass
	}

	public enum FilterOrder {
		Order1 = 1,
		Order2,
		Order3,
		Order4
	}

	private FilterMode _mode = FilterMode.LowPass;
	private int _order = 1;
	private float _cutoff = 0.5f;
	private float _resonance;

	//low-pass state of each stage
	private float[] low = new float[4];
	//second low-pass state of each band-pass stage
	private float[] band = new float[4];
	private float last;

	public void SetFilterMode(FilterMode mode) {
		_mode = mode;
	}

	public void SetFilterOrder(FilterOrder order) {
		_order = (int)order;
	}

	public void SetCutoff(float cutoff) {
		_cutoff = Mathf.Clamp01(cutoff);
	}

	public void SetResonance(float resonance) {
		_resonance = Mathf.Clamp01(resonance);
	}

	public float Process(float sample) {
		float x = sample - _resonance * last;
		for(int i = 0; i < _order; i++) {
			low[i] += _cutoff * (x - low[i]);
			switch(_mode) {
			case FilterMode.LowPass:
				x = low[i];
				break;
			case FilterMode.HighPass:
				x = x - low[i];
				break;
			case FilterMode.BandPass:
				//high-pass, then low-pass at the same cutoff
				band[i] += _cutoff * (x - low[i] - band[i]);
				x = band[i];
				break;
			}
		}
		last = x;
		return x;
	}
}

/*
 * A graphic equalizer with 3 or 8 bands. Each band has a left and a right Filter tuned to one
 * cutoff from F_BANDS. Each output sample is the input plus every band's filtered copy of that
 * same input, scaled by the band's level from -1 to 1, so a level of 0 leaves the band unchanged.
 */
using UnityEngine;

public class Equalizer : SoundEffect {
	/// <summary>
	/// Cutoffs for the 3-band layout (row 0) and the 8-band layout (row 1), indexed by band.
	/// </summary>
	private static float[][] F_BANDS = new float[][] {
		new float[] {0.1f, 0.3f , 0.7f},
		new float[] {
			0.002f, 0.008f, 
			0.025f, 0.05f , 0.1f, 
			0.25f , 0.45f , 0.9f}
	};
	
	private int N_BANDS;
	private float[] _band_level;
	private Filter[][] band_filter;

	
	float buff_l, buff_r;

	//implements 3-band or 8-band equalizer
	public Equalizer(int num_bands) {
		if(num_bands != 8 && num_bands != 3) {
			Debug.LogError("Equalizer: " + num_bands + " channels not supported, 3 or 8 expected");
			// N_BANDS then stays 0, so NextSample adds nothing and SetBandLevel returns at once.
			return;
		}
		
		N_BANDS = num_bands;
		_band_level = new float[N_BANDS];
		band_filter = new Filter[N_BANDS][];
		for(int i = 0; i < N_BANDS; i++) {
			_band_level[i] = 0f;
			band_filter[i] = new Filter[2];
			for(int j = 0; j < 2; j++) {
				// The lowest band is low-pass, the highest high-pass and the rest band-pass. The
				// 8-band layout uses orders 3, 4 and 2 for these, while the 3-band layout uses
				// order 1 throughout.
				band_filter[i][j] = new Filter();
				//if it's a first band
				if(i == 0) {
					band_filter[i][j].SetFilterMode(Filter.FilterMode.LowPass);
					band_filter[i][j].SetFilterOrder(N_BANDS==3?Filter.FilterOrder.Order1:Filter.FilterOrder.Order3);
				}
				//if it's a last band
				else if (i == N_BANDS-1) {
					band_filter[i][j].SetFilterMode(Filter.FilterMode.HighPass);
					band_filter[i][j].SetFilterOrder(N_BANDS==3?Filter.FilterOrder.Order1:Filter.FilterOrder.Order4);
				}
				//all other bands
				else {
					band_filter[i][j].SetFilterMode(Filter.FilterMode.BandPass);
					band_filter[i][j].SetFilterOrder(N_BANDS==3?Filter.FilterOrder.Order1:Filter.FilterOrder.Order2);
				}
				band_filter[i][j].SetCutoff(F_BANDS[N_BANDS==3?0:1][i]);
				band_filter[i][j].SetResonance(0f);
			}
		}
		
	}
	
	public override void NextSample(ref float sample_l, ref float sample_r) {
		if(effectEnabled) {
			//sum all filtered streams with weights (band levels)
			buff_l = sample_l;
			buff_r = sample_r;
			for(int i = 0; i < N_BANDS; i++) {
				sample_l += _band_level[i] * band_filter[i][0].Process(buff_l);
				sample_r += _band_level[i] * band_filter[i][1].Process(buff_r);
			}
		}
	}
	
	public void SetBandLevel(int band, float level) {
		if(band >= N_BANDS) 
			return;
		// A 0..1 setting maps to -1..1, so 0.5 is flat and 0 subtracts the band's filtered copy.
		_band_level[band] = Mathf.Clamp(2f*level - 1, -1f, 1f);
	}
	
}

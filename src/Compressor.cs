/*
 * Lowers gain when the average absolute level of the two channels passes a threshold. A gain
 * factor k glides toward a reduced target at the attack rate while the signal is loud, and back
 * toward 1 at the release rate otherwise. k times the makeup gain is then applied inside the fade
 * crossfade.
 */
using UnityEngine;

public class Compressor : SoundEffect {
	private float _treshold;
	private float _rate;
	private float _gain;
	
	private float _attack; //attack time factor
	private float _release; //release time factor
	
	private float k; //dynamic coefficient
	
	
	public Compressor() {
		_treshold = 0.2f;
		_rate = 0.1f;
		_attack = 0.996f;
		_release = 0.999f;
		_gain = 1f;
		k = 1;
	}
	
	public override void NextSample(ref float sample_l, ref float sample_r) {
		if(effectEnabled | fadeActive) {
			CalculateFadeAmps();
			if(Level(sample_l, sample_r) > _treshold) {
				// The target is the threshold plus the overshoot times rate. With threshold 0.2,
				// rate 0.1 and level 0.6, k drifts toward 0.24, closing 0.4% of the gap per sample
				// at the default attack.
				k = _attack*k + (1-_attack) * (_treshold + (Level(sample_l, sample_r) - _treshold) * _rate);
			}
			else {
				k = _release*k + (1-_release) * 1f;
			}
			sample_l = sample_l * (fadeAmpO  + fadeAmpP * k * _gain);
			sample_r = sample_r * (fadeAmpO + fadeAmpP * k * _gain);
			
		}
		
	}
	
	float Level(float sample_l, float sample_r) {
		return (Mathf.Abs(sample_l) + Mathf.Abs(sample_r))/2f;
	}
	

	public float GetCompressionLevel() {
		return Mathf.Clamp01(1-k);
	}
	
	public void SetTreshold(float treshold) {
		_treshold = Mathf.Clamp01(treshold / Mathf.Sqrt(2));
	}
	
	
	public void SetRate(float rate) {
		_rate = Mathf.Clamp01(1 - rate);
	}
	
	public void SetGain(float gain) {
		_gain = ( Mathf.Pow(10f, gain) - 1f) / (Mathf.Pow (10f, .5f) - 1f);
	}
	
	public void SetAttack(float attack) {
		// A value closer to 1 means a slower glide: 0 gives about 0.98 and 1 gives about 0.99996.
		_attack = 0.99997f - 0.02f * Mathf.Exp(-8f*attack);
	}
	
	public void SetRelease(float release) {
		_release = 0.99997f - 0.02f * Mathf.Exp(-8f*release);
	}
}

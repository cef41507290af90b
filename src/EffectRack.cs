/*
 * Holds an ordered chain of effect modules shown as stacked widgets in a scroll view, and runs
 * every audio sample through each module's effect in list order before applying master volume and
 * pan. OnAudioFilterRead runs on the audio thread and locks the rack while it walks the module
 * list. The main-thread add, insert, remove and clear methods take the same lock for each list
 * change, and they clear ready so the audio callback skips processing while they run. Each
 * module's top is anchored to the module before it, and the first module to the dummy widget.
 * After each change, UpdateAddButtonPosition moves the add button under the last module and
 * resizes the dummy, and LateUpdate then resets the scroll view. The audio callback also sums
 * squared output into vl and vr, which Update smooths into the level meters.
 */
using System.Collections.Generic;
using UnityEngine;

public class EffectRack : MonoBehaviour
{
	/// <summary>
	/// Gap in pixels between the last module and the add button; it is also counted into the dummy
	/// height.
	/// </summary>
	private const int addButtonOffset = 20;

	/// <summary>
	/// ShowAddModuleMenu casts the selector popup's item position to this enum, so popup item n
	/// adds the module of the nth value here.
	/// </summary>
	public enum ModuleType
	{
		GainBooster,
		BassBooster,
		Equalizer,
		StereoEnhancer,
		Compressor,
		Delay,
		Reverb,
		Test,
		Empty
	}

	public GameObject rackScrollView;

	public GameObject gainBooster_prefab;
	public GameObject bassBooster_prefab;
	public GameObject equalizer_prefab;
	public GameObject stereoEnhancer_prefab;
	public GameObject compressor_prefab;
	public GameObject delay_prefab;
	public GameObject reverb_prefab;
	public GameObject test_prefab;
	public GameObject emptyPrefab;

	public GameObject addButton;
	/// <summary>
	/// Invisible widget that anchors the first module; its height sets how far the rack can scroll.
	/// </summary>
	public UIWidget dummy;
	public GameObject background;
	public GameObject moduleSelector_prefab;

	public UIKnob ui_master_volume;
	public UIKnob ui_master_pan;
	public UIProgressBar ui_volume_left;
	public UIProgressBar ui_volume_right;
	/// <summary>
	/// Meter smoothing factor: each frame keeps this share of the old reading and takes the rest
	/// from the new one.
	/// </summary>
	float alpha = 0.5f;

	/// <summary>
	/// Lets the first OnApplicationPause call pass without touching ready.
	/// </summary>
	bool start = true;

	int dummyMinHeight;

	/// <summary>
	/// Processing order of the chain; it is read on the audio thread and changed only inside
	/// lock(this).
	/// </summary>
	public List<Module> modules;

	[HideInInspector]
	public int sampleRate;
	[HideInInspector]
	public int bufferSize;
	[HideInInspector]
	public int numBuffers;

	/// <summary>
	/// While false, OnAudioFilterRead leaves the audio untouched; it is cleared during list changes
	/// and while paused.
	/// </summary>
	[HideInInspector]
	public bool ready=false;


	/// <summary>
	/// Master gains set by SetVolumePan and applied after the whole chain.
	/// </summary>
	float m_volumeLeft;
	float m_volumeRight;

	/// <summary>
	/// Per-buffer loudness written by the audio callback and read by Update.
	/// </summary>
	float vl=0.0f;
	float vr=0.0f;

	float out_volumeLeft=0.0f;
	float out_volumeRight=0.0f;


	/// <summary>
	/// Set by UpdateAddButtonPosition and consumed in LateUpdate, together with the scroll bar
	/// value to restore.
	/// </summary>
	bool updateScrollViewBounds = false;
	float scrollBarValue = 0f;

	// Called when the script instance is being loaded.
	void Awake(){
		sampleRate = AudioSettings.outputSampleRate;
		AudioSettings.GetDSPBufferSize (out bufferSize, out numBuffers);
	}

	// Use this for initialization
	void Start ()
	{
		// Module instances list
		modules = new List<Module>();

		// Get the minimum height for the dummy widget
		dummyMinHeight = (int)(rackScrollView.GetComponent<UIPanel>().height - 2* (int)rackScrollView.GetComponent<UIPanel>().clipSoftness.y);
		// The minimum is the panel height less the soft clip margin at top and bottom, so the
		// dummy fills the visible area even with no modules.
		dummy.height = dummyMinHeight;
		rackScrollView.GetComponent<UIScrollView> ().ResetPosition ();

		// Bind
		EventDelegate.Add (addButton.GetComponent<UIButton>().onClick, () => {ShowAddModuleMenu();});

		// Master
		m_volumeRight=m_volumeLeft=1.0f;
		// Both knobs pass the current value of both to SetVolumePan, so moving either one
		// recomputes the left and right gains together.
		EventDelegate.Add (ui_master_volume.OnValueChange, () =>
		                               {
			SetVolumePan (ui_master_volume.value, ui_master_pan.value);
		});
		EventDelegate.Add (ui_master_pan.OnValueChange, () =>
		                               {
			SetVolumePan (ui_master_volume.value, ui_master_pan.value);
		});

		ready = true;
	}

	void OnApplicationPause(bool pauseStatus){
		// The first call only clears start; later calls stop processing while paused and resume on
		// unpause.
		if (start) {
			start=false;
		} else {
			ready=!pauseStatus;
			Debug.Log ("Paused "+pauseStatus);
		}
	}

	void OnDestroy ()
	{
		ready = false;
	}

	void Update(){
		// Zeroing the inputs lets the meters decay toward zero once playback stops.
		if (!GetComponent<AudioSource> ().isPlaying) {
			vl=vr=0f;
		}
		// Moving average: with alpha 0.5 and a steady input of 1, the meter reads 0.5, 0.75, then
		// 0.875 over three frames.
		ui_volume_left.value=out_volumeLeft = alpha * out_volumeLeft +(1f-alpha) * vl;
		ui_volume_right.value=out_volumeRight = alpha * out_volumeRight +(1f-alpha) * vr;
	}

	void LateUpdate(){
		// Runs after this frame's Update calls, so ResetPosition sees the new anchors and dummy
		// height before the stored scroll bar value is put back.
		if (updateScrollViewBounds) {
			UIScrollView sv = rackScrollView.GetComponent<UIScrollView>();
			sv.ResetPosition();
			sv.verticalScrollBar.value = scrollBarValue;
			updateScrollViewBounds=false;
		}
	}

	void ShowAddModuleMenu(){
		UIModuleDialog popup = NGUITools.AddChild (background, moduleSelector_prefab).GetComponent<UIModuleDialog> ();

		EventDelegate.Add (popup.OnItemClick, () => {AddModule((EffectRack.ModuleType)popup.position);});
	}

	/// <summary>
	/// Appends a module of the given type to the end of the chain and anchors it under the previous
	/// module. It then passes 1f so the add button update puts the scroll bar at its end.
	/// </summary>
	public Module AddModule(ModuleType type){
		ready = false;
		Module module = null;

		switch (type) {
		case ModuleType.GainBooster:
			module = NGUITools.AddChild (rackScrollView, gainBooster_prefab).GetComponent<ModuleGainBooster>();
			break;
		case ModuleType.BassBooster:
			module = NGUITools.AddChild (rackScrollView, bassBooster_prefab).GetComponent<ModuleBassBooster>();
			break;
		case ModuleType.Equalizer:
			module = NGUITools.AddChild (rackScrollView, equalizer_prefab).GetComponent<ModuleEqualizer>();
			break;
		case ModuleType.StereoEnhancer:
			module = NGUITools.AddChild (rackScrollView, stereoEnhancer_prefab).GetComponent<ModuleStereoEnhancer>();
			break;
		case ModuleType.Compressor:
			module = NGUITools.AddChild (rackScrollView, compressor_prefab).GetComponent<ModuleCompressor>();
			break;
		case ModuleType.Delay:
			module = NGUITools.AddChild (rackScrollView, delay_prefab).GetComponent<ModuleDelay>();
			break;
		case ModuleType.Reverb:
			module = NGUITools.AddChild (rackScrollView, reverb_prefab).GetComponent<ModuleReverb>();
			break;
		case ModuleType.Test:
			module = NGUITools.AddChild (rackScrollView, test_prefab).GetComponent<ModuleTest>();
			break;
		}

		lock (this) modules.Add (module);
		ready = true;
		module.SetRack (this);
		// The flag marks the first module, which anchors to the dummy's top edge instead of the
		// previous module's bottom.
		module.SetAnchorModule((modules.Count==1) ? dummy.transform : modules[modules.Count-2].transform,modules.Count==1);

		UpdateAddButtonPosition (1f);
		return module;
	}

	/// <summary>
	/// Removes the module from the chain, re-anchors its successor to whatever preceded it, and
	/// keeps the scroll position. For example, removing B from [A,B,C] leaves [A,C] with C under A.
	/// The GameObject is destroyed last.
	/// </summary>
	public void RemoveModule(Module module){
		ready = false;
		int index = modules.IndexOf (module);
		lock (this) modules.RemoveAt (index);
		// When the last module is removed there is no successor to re-anchor; only the add button
		// moves.
		if (index < modules.Count) {
			modules [index].SetAnchorModule ((index == 0) ? dummy.transform : modules [index - 1].transform, index == 0);
		}
		UpdateAddButtonPosition (rackScrollView.GetComponent<UIScrollView> ().verticalScrollBar.value);
		ready = true;
		Destroy (module.gameObject);
	}

	/// <summary>
	/// Inserts a placeholder at position and links it both ways. For example, position 1 in [A,B]
	/// gives [A,E,B], with E under A and B under E.
	/// </summary>
	public void AddEmptyModule(int position){
		ready = false;
		Module module = NGUITools.AddChild (rackScrollView, emptyPrefab).GetComponent<ModuleEmpty>();
		lock (this) modules.Insert (position, module);
		module.SetRack (this);
		module.SetAnchorModule ((position == 0) ? dummy.transform : modules [position - 1].transform, position == 0);
		if (position + 1 < modules.Count) {
			modules [position + 1].SetAnchorModule (module.transform, false);
		}
		ready = true;
		UpdateAddButtonPosition (rackScrollView.GetComponent<UIScrollView> ().verticalScrollBar.value);
	}

	/// <summary>
	/// Destroys every module's GameObject, empties the list and scrolls back to the top.
	/// </summary>
	public void ClearRack(){
		ready = false;
		foreach (Module module in modules) {
			Destroy (module.gameObject);
		}
		lock (this) modules.Clear ();
		ready = true;
		UpdateAddButtonPosition (0.0f);
	}

	/// <summary>
	/// Anchors the add button 20 px below the bottom of the last module, or below the dummy's top
	/// when the rack is empty. The dummy then grows to the total content height: two 150 px modules
	/// and a 40 px button give 150+150+40+20 = 360, though the height never drops below
	/// dummyMinHeight.
	/// </summary>
	void UpdateAddButtonPosition(float scrollPosition){
		UIWidget widget = addButton.GetComponent<UIWidget> ();

		Transform newAnchor = (modules.Count > 0) ? modules [modules.Count - 1].transform : dummy.transform;

		widget.topAnchor.target = newAnchor;
		widget.topAnchor.Set ((modules.Count > 0) ? 0.0f : 1.0f, -addButtonOffset);

		widget.bottomAnchor.target = newAnchor;
		widget.bottomAnchor.Set ((modules.Count > 0) ? 0.0f : 1.0f, -addButtonOffset-widget.height);

		widget.ResetAnchors ();

		int count = 0;
		foreach (Module m in modules)
			count += m.GetModuleSize();
		count += widget.height + addButtonOffset;

		dummy.height = (count>dummyMinHeight) ? count : dummyMinHeight;

		scrollBarValue = scrollPosition;
		updateScrollViewBounds = true;
	}

	/// <summary>
	/// For a knob value v, volume = (20^v − 1)/(√20 − 1), so v=0 gives 0, v=0.5 gives 1 (unity) and
	/// v=1 gives about 5.47. Pan maps 0..1 to −1..1, and only the opposite side is attenuated: pan
	/// 0.75 becomes 0.5 and halves the left gain.
	/// </summary>
	void SetVolumePan(float volume, float pan){
		volume = (Mathf.Pow (20f, volume) - 1f) / (Mathf.Pow (20f, 0.5f) - 1f);

		pan = 2f*pan - 1f;

		m_volumeLeft = m_volumeRight = volume;

		if (pan > 0f) {
			m_volumeLeft *= (1f-pan);
		} else {
			m_volumeRight *= (1f+pan);
		}
	}

	/// <summary>
	/// Stops playback and renders the source clip's samples through the chain and master gains into
	/// a new clip with the same name, length, channel count and frequency.
	/// </summary>
	public AudioClip ApplyEffectsToClip(){
		if (GetComponent<AudioSource> ().isPlaying) {
            GetComponent<AudioSource>().Stop();
		}
        AudioClip c = AudioClip.Create(GetComponent<AudioSource>().clip.name, GetComponent<AudioSource>().clip.samples, GetComponent<AudioSource>().clip.channels, GetComponent<AudioSource>().clip.frequency, false, false);         
		// Processed frame by frame; a mono sample goes through as both left and right, and keeps the left.
		float[] buffer = new float[c.samples*c.channels];
        GetComponent<AudioSource>().clip.GetData(buffer, 0);

		// Each step of i covers one frame: left is at i and right is the frame's last sample.
		for (int i=0; i<buffer.Length; i+=c.channels) {
			float right = buffer[i+c.channels-1];
			NextSample(ref buffer[i],ref right);

			// Master
			buffer[i]*=m_volumeLeft;
			if (c.channels > 1)
				buffer[i+1] = right*m_volumeRight;
		}
		c.SetData (buffer, 0);
		return c;
	}

	/// <summary>
	/// Processes an interleaved stereo buffer in place, two samples per step.
	/// </summary>
	public void ApplyEffectsToBuffer(ref float[] buffer){
		for (int i=0; i<buffer.Length; i+=2) {
			NextSample(ref buffer[i],ref buffer[i+1]);
			
			// Master
			buffer[i]*=m_volumeLeft;
			buffer[i+1]*=m_volumeRight;
		}
	}

	void OnAudioFilterRead(float[] data,int channels){
		// Cleared first so a buffer that is skipped while not ready shows as silence on the
		// meters.
		vl = vr = 0f;
		// The lock keeps the list from changing on the main thread while this loop walks it.
		if (ready) lock (this) {
			for (int i=0; i<data.Length; i+=channels) {
				NextSample(ref data[i],ref data[i+1]);
				
				// Master
				data [i] *= m_volumeLeft;
				vl += data [i] * data [i];
				
				data [i + 1] *= m_volumeRight;
				vr += data [i + 1] * data [i + 1];
			}
			// Dividing by data.Length/2 gives the mean square per stereo frame; a full-scale RMS
			// of 1 gives 5·log10(2) ≈ 1.5, and silence gives 0.
			vl = 5f * Mathf.Log10 (1f + Mathf.Sqrt (vl / data.Length * 2f)); 
			vr = 5f * Mathf.Log10 (1f + Mathf.Sqrt (vr / data.Length * 2f)); 
		}
	}

	/// <summary>
	/// Passes one stereo pair through each module's effect in list order; modules with no effect
	/// pass it through unchanged.
	/// </summary>
	void NextSample(ref float sample_l, ref float sample_r){
		for(int i=0;i<modules.Count;i++){
			if(modules[i].GetEffect()!=null){
				modules[i].GetEffect().NextSample(ref sample_l,ref sample_r);
			}
		}
	}
}

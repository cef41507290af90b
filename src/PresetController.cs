/*
 * Keeps a static list of presets, three built in and the rest read from PlayerPrefs slots, and
 * switches the EffectRack on the same GameObject between them. The prev and next buttons only
 * raise PlayerPrefs flags. Update polls those flags, saves the rack into the preset being left,
 * and rebuilds the rack from the new one through SetPreset. NewPreset stores a snapshot of the
 * rack in a free slot, and DeletePreset removes user presets only. The name of the shown preset is
 * mirrored in the "preset" PlayerPrefs string.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PresetController : MonoBehaviour {
	const string defaultPresetName = "New Preset ";
	
	/// <summary>
	/// The number of PlayerPrefs slots that LoadUserPresets scans, from 0 up to this value minus
	/// one.
	/// </summary>
	public int max_user_presets = 20;
	
	public UIButton btn_prev,
					btn_next,
					btn_new,
					btn_del;
	public UILabel lbl_preset;
	public GameObject presetName;
	public GameObject overridePrefab;
	public GameObject dialogRoot;
	
	// Static like presetList, so a second Start that reuses the list keeps the counts that match it.
	[HideInInspector]
	static public int builtInPresetsCount;
	[HideInInspector]
	static public int userPresetsCount;
	
	/// <summary>
	/// Built-in presets come first, then user presets in load or creation order.
	/// </summary>
	static public List<Preset> presetList;
	
	/// <summary>
	/// Index into presetList of the preset currently shown in the rack.
	/// </summary>
	static public int current = 0;
	
	void Update() {
		// The button handlers set these flags to 1, and each handler clears its flag first so that
		// one click moves exactly one step.
		if (PlayerPrefs.GetInt("prev") == 1) {
			toPrev();
		}
		
		if (PlayerPrefs.GetInt("next") == 1) {
			toNext();
		}
	}
	
	void toPrev() {
		PlayerPrefs.SetInt("prev", 0);
		
		// The rack is written back into the preset being left, so knob changes stay in memory
		// while browsing. current wraps from 0 to the last entry.
		SavePreset();
		current--;
		if (current < 0)
			current = presetList.Count - 1;
		
		SetPreset();
	}
	
	void toNext() {
		PlayerPrefs.SetInt("next", 0);
		
		SavePreset();
		current++;
		if (current >= presetList.Count)
			current = 0;
		
		SetPreset();
	}
	
	void Start() {
		
		// Clears flags left over from an earlier run so the first Update does not move.
		PlayerPrefs.SetInt("prev", 0);
		PlayerPrefs.SetInt("next", 0);
		
		
		PlayerPrefs.SetString("preset", string.Empty);
		
		EventDelegate.Set(btn_prev.onClick,  ()=>PlayerPrefs.SetInt("prev", 1));
		EventDelegate.Set(btn_next.onClick,  ()=>PlayerPrefs.SetInt("next", 1));
	
		// The shown preset is saved before NewPreset snapshots the rack into a new entry.
		EventDelegate.Set(btn_new.onClick, ()=>{
			SavePreset();
			NewPreset();
		});
		
		EventDelegate.Set(btn_del.onClick, ()=>{
			DeletePreset();
		});
		
		// The list is built only when it is missing or empty, so a later Start keeps the user
		// presets already loaded.
		if(presetList == null || presetList.Count == 0) {
			presetList  = new List<Preset>();
			builtInPresetsCount = 0;
			
			Preset preset_empty = new Preset();
			preset_empty.preset_name = "Empty";
			presetList.Add(preset_empty);
			builtInPresetsCount++;
			
			
			Preset preset_a = new Preset();
			preset_a.preset_name = "Simple Boost";
			// PresetModule takes a module type number, its knob values in the order SetPreset
			// reads them, and the enabled flag.
			Preset.PresetModule pmodule_a1 = new Preset.PresetModule(0, new float[]{0.6f}, true);
			Preset.PresetModule pmodule_a2 = new Preset.PresetModule(3, new float[]{0.9f, 0.4f, 0.23f}, true);
			preset_a.modules.Add(pmodule_a1);
			preset_a.modules.Add(pmodule_a2);
			presetList.Add(preset_a);
			builtInPresetsCount++;
			
			
			Preset preset_b = new Preset();
			preset_b.preset_name = "Compressed Bass";
			Preset.PresetModule pmodule_b1 = new Preset.PresetModule(1, new float[]{0.75f, 0.9f}, true);
			Preset.PresetModule pmodule_b2 = new Preset.PresetModule(4, new float[]{0.4f, 0.9f, 0.2f, 0.3f, 0.75f}, true);
			preset_b.modules.Add(pmodule_b1);
			preset_b.modules.Add(pmodule_b2);
			presetList.Add(preset_b);
			builtInPresetsCount++;
			
			userPresetsCount = 0;
			// The coroutine adds user presets over later frames, so the SetPreset call below sees
			// only the entries already in the list.
			StartCoroutine(LoadUserPresets());
			
		}

		// Starts on the second entry, which is "Simple Boost" when the list was just built.
		current = 1;
		
		SetPreset();
		
	}
	
	/// <summary>
	/// Checks one slot per frame. A slot counts only if its stored name is non-empty and
	/// Preset.LoadPreset returns a preset, which then keeps its slot number as index.
	/// </summary>
	IEnumerator LoadUserPresets() {
		for(int i=0; i<max_user_presets; i++) {
			string name = PlayerPrefs.GetString(Preset.prefix_preset+i+Preset.prefix_name, string.Empty);
			Debug.Log("preset #" + i + " name: <"+name+">");
			if(name != string.Empty) {
				Preset new_preset = Preset.LoadPreset(i);
				if(new_preset != null) {
					new_preset.index = i;
					presetList.Add(new_preset);
					userPresetsCount++;
				}
			}
			
			yield return new WaitForEndOfFrame();
		}
		yield return new WaitForEndOfFrame();
	}
	
	public void SetPreset() {
		// An out-of-range index falls back to the first entry, and the chosen index is stored as
		// last_preset.
		if (current < 0 | current >= presetList.Count)
			current = 0;
		PlayerPrefs.SetInt("last_preset", current);
		
		// The rack is emptied and rebuilt module by module. Each module's knob defaults come from
		// the preset's values at fixed positions, so a preset needs as many values as its module
		// type reads, for example five for a compressor.
		GetComponent<EffectRack>().ClearRack();
		Preset preset = presetList[current];
		lbl_preset.text = preset.preset_name;
		PlayerPrefs.SetString("preset", lbl_preset.text);
		Debug.Log(PlayerPrefs.GetString("preset"));
		foreach( Preset.PresetModule pmodule in preset.modules) {
			Module module = GetComponent<EffectRack>().AddModule(pmodule.type);
			module.effectEnabled = pmodule.enabled;
			switch(pmodule.type) {
			case EffectRack.ModuleType.GainBooster:
				UIKnob uiknob1 = ((ModuleGainBooster)module).ui_gain;
				uiknob1.default_value = pmodule.values[0];
				uiknob1.SetToDefaultValue();
				break;
			case EffectRack.ModuleType.BassBooster:
				UIKnob uiknob2 = ((ModuleBassBooster)module).ui_level;
				uiknob2.default_value = pmodule.values[0];
				uiknob2.SetToDefaultValue();
				UIKnob uiknob3 = ((ModuleBassBooster)module).ui_frequency;
				uiknob3.default_value = pmodule.values[1];
				uiknob3.SetToDefaultValue();
				break;
			case EffectRack.ModuleType.Equalizer:
				// Only the default positions of the slider thumbs are set here, and eight values
				// are read.
				for(int i=0; i<8; i++) {
					UISlider uislider = ((ModuleEqualizer)module).ui_band[i];
					uislider.thumb.GetComponent<UISliderDefaultPosition>().default_value = pmodule.values[i];
				}
				break;
			case EffectRack.ModuleType.StereoEnhancer:
				UIKnob uiknob4 = ((ModuleStereoEnhancer)module).ui_level;
				uiknob4.default_value = pmodule.values[0];
				uiknob4.SetToDefaultValue();
				UIKnob uiknob5 = ((ModuleStereoEnhancer)module).ui_phase_left;
				uiknob5.default_value = pmodule.values[1];
				uiknob5.SetToDefaultValue();
				UIKnob uiknob6 = 
					((ModuleStereoEnhancer)module).ui_phase_right;
				uiknob6.default_value = pmodule.values[2];
				uiknob6.SetToDefaultValue();
				break;
			case EffectRack.ModuleType.Compressor:
				UIKnob uiknob7 = ((ModuleCompressor)module).ui_treshold;
				uiknob7.default_value = pmodule.values[0];
				uiknob7.SetToDefaultValue();
				UIKnob uiknob8 = ((ModuleCompressor)module).ui_rate;
				uiknob8.default_value = pmodule.values[1];
				uiknob8.SetToDefaultValue();
				UIKnob uiknob9 = ((ModuleCompressor)module).ui_attack;
				uiknob9.default_value = pmodule.values[2];
				uiknob9.SetToDefaultValue();
				UIKnob uiknob10 = ((ModuleCompressor)module).ui_release;
				uiknob10.default_value = pmodule.values[3];
				uiknob10.SetToDefaultValue();
				UIKnob uiknob11 = ((ModuleCompressor)module).ui_gain;
				uiknob11.default_value = pmodule.values[4];
				uiknob11.SetToDefaultValue();
				break;
			case EffectRack.ModuleType.Delay:
				UIKnob uiknob12 = ((ModuleDelay)module).ui_delay;
				uiknob12.default_value = pmodule.values[0];
				uiknob12.SetToDefaultValue();
				UIKnob uiknob13 = ((ModuleDelay)module).ui_size;
				uiknob13.default_value = pmodule.values[1];
				uiknob13.SetToDefaultValue();
				UIKnob uiknob14 = ((ModuleDelay)module).ui_mix;
				uiknob14.default_value = pmodule.values[2];
				uiknob14.SetToDefaultValue();
				break;
			case EffectRack.ModuleType.Reverb:
				UIKnob uiknob15 = ((ModuleReverb)module).ui_size;
				uiknob15.default_value = pmodule.values[0];
				uiknob15.SetToDefaultValue();
				UIKnob uiknob16 = ((ModuleReverb)module).ui_mix;
				uiknob16.default_value = pmodule.values[1];
				uiknob16.SetToDefaultValue();
				break;
				
			}
		}
		presetName.GetComponent<UIInput>().value = preset.preset_name;
		// Refreshes the scroll view found by the "scrollView" tag after the rack changed.
		GameObject.FindGameObjectWithTag("scrollView").GetComponent<UIScrollView>().UpdatePosition();
	}
	
	void NewPreset() {
		Debug.Log("NewPreset with index "+current);
		// Picks the first free "New Preset N" name, starting at userPresetsCount + 1. With two
		// user presets and "New Preset 3" already taken, 3 is found, the scan restarts and 4 is
		// used.
		int new_preset_number = userPresetsCount + 1;
		string new_preset_name =  defaultPresetName + new_preset_number;
		bool found = true;
		while(found) {
			found = false;
			foreach(Preset p in presetList) {
				if(p.preset_name == new_preset_name) {
					found = true;
					new_preset_number++;
					new_preset_name =  defaultPresetName + new_preset_number;
					break;
				}
			}
		}
		
		Preset new_preset = new Preset();
		new_preset.preset_name = new_preset_name;
		// The first slot with no stored name, so a gap left by a deleted preset is reused and no
		// stored preset is overwritten.
		new_preset.index = 0;
		while(PlayerPrefs.GetString(Preset.prefix_preset+new_preset.index+Preset.prefix_name, string.Empty) != string.Empty)
			new_preset.index++;
		
		
		// Each rack module becomes a PresetModule built from its current UI values, the same way
		// SavePreset builds them; types without a case store a single 0.5.
		int count = GetComponent<EffectRack>().modules.Count;
		for(int i=0; i<count; i++) {
			
			Module module = GetComponent<EffectRack>().modules[i];
			EffectRack.ModuleType type = module.type;
			bool enabled = module.effectEnabled;
			float[] values;

			switch(type) {
			case EffectRack.ModuleType.GainBooster:
				values = new float[1];
				Debug.Log(((ModuleGainBooster)module).ui_gain.value);
				values[0] = ((ModuleGainBooster)module).ui_gain.value;
				break;
			case EffectRack.ModuleType.BassBooster:
				values = new float[2];
				values[0] = ((ModuleBassBooster)module).ui_level.value;
				values[1] =  ((ModuleBassBooster)module).ui_frequency.value;
				break;
			case EffectRack.ModuleType.Equalizer:
				values = new float[8];
				for(int j=0; j<8; j++)
					values[j] = ((ModuleEqualizer)module).ui_band[j].value;
				break;
			case EffectRack.ModuleType.StereoEnhancer:
				values = new float[3];
				values[0] = ((ModuleStereoEnhancer)module).ui_level.value;
				values[1] = ((ModuleStereoEnhancer)module).ui_phase_left.value;
				values[2] = ((ModuleStereoEnhancer)module).ui_phase_right.value;
				break;
			case EffectRack.ModuleType.Compressor:
				values = new float[5];
				values[0] = ((ModuleCompressor)module).ui_treshold.value;
				values[1] = ((ModuleCompressor)module).ui_rate.value;
				values[2] = ((ModuleCompressor)module).ui_attack.value;
				values[3] = ((ModuleCompressor)module).ui_release.value;
				values[4] = ((ModuleCompressor)module).ui_gain.value;
				break;
			case EffectRack.ModuleType.Delay:
				values = new float[3];
				values[0] = ((ModuleDelay)module).ui_delay.value;
				values[1] = ((ModuleDelay)module).ui_size.value;
				values[2] = ((ModuleDelay)module).ui_mix.value;
				break;
			case EffectRack.ModuleType.Reverb:
				values = new float[2];
				values[0] = ((ModuleReverb)module).ui_size.value;
				values[1] = ((ModuleReverb)module).ui_mix.value;
				break;
			default:
				values = new float[1];
				values[0] = 0.5f;
				break;
			}
			
			Preset.PresetModule new_pmodule = new Preset.PresetModule((int)type, values, enabled);
			new_preset.modules.Add(new_pmodule);
		}

		// Persists the new preset, then appends it, selects it and rebuilds the rack from it.
		new_preset.SavePreset();
		
		presetList.Add(new_preset);
		userPresetsCount++;
		current = presetList.Count - 1;
		SetPreset();
	}
	
	void SavePreset() {
		// Overwrites the modules of the current entry in memory from the rack; unlike NewPreset,
		// it does not call Preset.SavePreset.
		presetList[current].modules.Clear();
		foreach(Module m in GetComponent<EffectRack>().modules) {
			EffectRack.ModuleType type = m.type;
			bool enabled = m.effectEnabled;
			float[] values;
			switch(type) {
			case EffectRack.ModuleType.GainBooster:
				values = new float[1];
				Debug.Log(((ModuleGainBooster)m).ui_gain.value);
				values[0] = ((ModuleGainBooster)m).ui_gain.value;
				break;
			case EffectRack.ModuleType.BassBooster:
				values = new float[2];
				values[0] = ((ModuleBassBooster)m).ui_level.value;
				values[1] =  ((ModuleBassBooster)m).ui_frequency.value;
				break;
			case EffectRack.ModuleType.Equalizer:
				values = new float[8];
				for(int i=0; i<8; i++)
					values[i] = ((ModuleEqualizer)m).ui_band[i].value;
				break;
			case EffectRack.ModuleType.StereoEnhancer:
				values = new float[3];
				values[0] = ((ModuleStereoEnhancer)m).ui_level.value;
				values[1] = ((ModuleStereoEnhancer)m).ui_phase_left.value;
				values[2] = ((ModuleStereoEnhancer)m).ui_phase_right.value;
				break;
			case EffectRack.ModuleType.Compressor:
				values = new float[5];
				values[0] = ((ModuleCompressor)m).ui_treshold.value;
				values[1] = ((ModuleCompressor)m).ui_rate.value;
				values[2] = ((ModuleCompressor)m).ui_attack.value;
				values[3] = ((ModuleCompressor)m).ui_release.value;
				values[4] = ((ModuleCompressor)m).ui_gain.value;
				break;
			case EffectRack.ModuleType.Delay:
				values = new float[3];
				values[0] = ((ModuleDelay)m).ui_delay.value;
				values[1] = ((ModuleDelay)m).ui_size.value;
				values[2] = ((ModuleDelay)m).ui_mix.value;
				break;
			case EffectRack.ModuleType.Reverb:
				values = new float[2];
				values[0] = ((ModuleReverb)m).ui_size.value;
				values[1] = ((ModuleReverb)m).ui_mix.value;
				break;
			default:
				values = new float[1];
				values[0] = 0.5f;
				break;
			}
			Preset.PresetModule pmodule = new Preset.PresetModule((int)type, values, enabled);
			presetList[current].modules.Add(pmodule);
		}
		
	}
	
	public void Namer() {
		Debug.Log("NamedPreset with index "+presetList[current].index);
		// Renames the current entry in memory from the label text and mirrors the name in the
		// "preset" string.
		presetList[current].preset_name = presetName.GetComponent<UILabel>().text;
		PlayerPrefs.SetString("preset", presetList[current].preset_name);
		Debug.Log(PlayerPrefs.GetString("preset"));
	}
	
	public void NamerSubmit() {
		presetName.GetComponent<UIInput>().RemoveFocus();
	}
	
	void DeletePreset() {
		// Built-in entries occupy indices below builtInPresetsCount and are never deleted here.
		// With three built-ins, deleting index 3 removes its stored data and its entry, then shows
		// index 2.
		if(current > builtInPresetsCount - 1) {
			Debug.Log("DeletePreset with index "+presetList[current].index);
			presetList[current].DeletePreset();
			presetList.RemoveAt(current);
			userPresetsCount--;
			current = Mathf.Clamp(current - 1, 0, presetList.Count - 1);
			SetPreset();
		}
	}

	
}

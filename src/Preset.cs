/*
 * Stores effect presets in PlayerPrefs under flat keys built from the preset index and module
 * position, and rebuilds presets from those keys. A preset writes its name and module count, then
 * gives each module a key prefix such as "preset_3_module_1". The module appends "_type",
 * "_enabled", and "_value_" plus the parameter index, for example "preset_3_module_1_value_2".
 * Loading reads the name first and returns null when it is absent. A module whose type key is
 * missing is skipped and logged, so the loaded list can be shorter than the stored count.
 */
using UnityEngine;
using System.Collections.Generic;

public class Preset {
	
	public const string prefix_preset = "preset_";
	public const string prefix_name = "_name";
	public const string prefix_count = "_count";
	public const string prefix_module = "_module_";
	public const string prefix_type = "_type";
	public const string prefix_enabled = "_enabled";
	public const string prefix_value = "_value_";
	
	public string preset_name;
	public int index;
	public List<PresetModule> modules;
	
	public Preset()
	{
		modules = new List<PresetModule>();
	}
	
	public void SavePreset()
	{
		PlayerPrefs.SetString(prefix_preset+index+prefix_name, preset_name);
		PlayerPrefs.SetInt(prefix_preset+index+prefix_count, modules.Count);
		
		for(int i=0; i<modules.Count; i++)
		{
			Debug.Log("savers"+i);
			modules[i].SaveModule(prefix_preset+index+prefix_module+i);
		}
	}

	/// <summary>
	/// Removes only the keys of the modules now in the list, using the same prefixes SavePreset
	/// builds.
	/// </summary>
	public void DeletePreset()
	{
		PlayerPrefs.DeleteKey(prefix_preset+index+prefix_name);
		PlayerPrefs.DeleteKey(prefix_preset+index+prefix_count);
		
		for(int i=0; i<modules.Count; i++)
		{
			modules[i].DeleteModule(prefix_preset+index+prefix_module+i);
		}
	}
	
	public static Preset LoadPreset(int index)
	{
		// An empty stored name counts the same as no preset at this index.
		string presetname = PlayerPrefs.GetString(prefix_preset+index+prefix_name, string.Empty);
		
		if(presetname==string.Empty)
			return null;

		int numModules = PlayerPrefs.GetInt(prefix_preset+index+prefix_count, 0);

		Debug.Log("Loading User preset '"+presetname+"' containing "+numModules+" modules");
		Preset preset = new Preset();
		preset.preset_name =  presetname;
		preset.index = index;
		for(int i=0; i<numModules; i++)
		{
			PresetModule module = PresetModule.LoadModule(prefix_preset+index+prefix_module+i);

			if(module!=null)
				preset.modules.Add(module);
			else
				Debug.Log("Error parsing module #"+i+" in preset '"+presetname+"'");
		}
		
		return preset;
	}
	
	public class PresetModule {
		
		/// <summary>
		/// Parameter count per module type, indexed by the integer value of EffectRack.ModuleType;
		/// the constructors and LoadModule size or check value arrays by it.
		/// </summary>
		public static readonly int[] numParams = new int[]{1,2,8,3,5,3,2};
		
		public EffectRack.ModuleType type;
		public float[] values;
		public bool enabled;

		public PresetModule(EffectRack.ModuleType type)
		{
			this.type = type;
			values = new float[numParams[(int)type]];
		}
		
		public PresetModule(int type, float[] values, bool enabled)
		{
			this.type = (EffectRack.ModuleType)type;
			if(values.Length != numParams[type])
			{
				Debug.LogError("Wrong type or values");
				return;
			}
			this.values = values;
			this.enabled = enabled;
		}
		
		public void SaveModule(string prefix)
		{
			PlayerPrefs.SetInt(prefix+prefix_type, (int)type);
			PlayerPrefs.SetInt(prefix+prefix_enabled, enabled?1:0);
	
			for(int i=0; i<values.Length; i++)
			{
				PlayerPrefs.SetFloat(prefix+prefix_value+i, values[i]);	
			}
		}

		public void DeleteModule(string prefix)
		{
			PlayerPrefs.DeleteKey(prefix+prefix_type);
			PlayerPrefs.DeleteKey(prefix+prefix_enabled);
			
			for(int i=0; i<values.Length; i++)
			{
				PlayerPrefs.DeleteKey(prefix+prefix_value+i);	
			}
		}
		
		public static PresetModule LoadModule(string prefix)
		{
			// A stored type of -1, or no stored type at all, means no module was saved under this
			// prefix.
			int type = PlayerPrefs.GetInt(prefix+prefix_type, -1);
			
			if(type==-1)
				return null;
			
			// Enabled is stored as 1 or 0; any other stored number reads as disabled.
			bool enabled = PlayerPrefs.GetInt(prefix+prefix_enabled, 0)==1;
			
			float[] values = new float[numParams[type]];
			
			for(int i=0; i<values.Length; i++)
			{
				// A value missing from storage defaults to 0.5.
				values[i] = PlayerPrefs.GetFloat(prefix+prefix_value+i, 0.5f);	
			}
			
			return new PresetModule(type, values, enabled);
		}
	}

}

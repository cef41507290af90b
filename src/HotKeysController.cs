using UnityEngine;

public class HotKeysController : MonoBehaviour {
	public EffectRack rack;
	public Player player;
    public WidgetSwitcher switcher;
    public WavExporter exporter;
    public PresetController prset;
	// Update is called once per frame
	void Update () {
		// Play - Pause
		if(Input.GetKeyDown(KeyCode.Space)){
			// Shortcuts fire the same click handlers as the on-screen buttons, so both paths
			// behave alike.
			EventDelegate.Execute(player.ui_play.onClick);
		}

		// Add rack gain booster module
		if(Input.GetKeyDown(KeyCode.Alpha1)){
			rack.AddModule (EffectRack.ModuleType.GainBooster);
		}

		// Add rack bass booster module
		if(Input.GetKeyDown(KeyCode.Alpha2)){
			rack.AddModule (EffectRack.ModuleType.BassBooster);
		}

		// Add rack equalizer module
		if(Input.GetKeyDown(KeyCode.Alpha3)){
			rack.AddModule (EffectRack.ModuleType.Equalizer);
		}

		// Add rack stereo enhancer module
		if(Input.GetKeyDown(KeyCode.Alpha4)){
			rack.AddModule (EffectRack.ModuleType.StereoEnhancer);
		}

		// Add rack compressor module
		if(Input.GetKeyDown(KeyCode.Alpha5)){
			rack.AddModule (EffectRack.ModuleType.Compressor);
		}

		// Add rack delay module
		if(Input.GetKeyDown(KeyCode.Alpha6)){
			rack.AddModule (EffectRack.ModuleType.Delay);
		}

		// Add rack reverb module
		if(Input.GetKeyDown(KeyCode.Alpha7)){
			rack.AddModule (EffectRack.ModuleType.Reverb);
		}
      
        // Preset Prev
        if (Input.GetKeyDown(KeyCode.LeftArrow))
        {
            EventDelegate.Execute(prset.btn_prev.onClick);
        }

        // Preset Next
        if (Input.GetKeyDown(KeyCode.RightArrow))
        {
            EventDelegate.Execute(prset.btn_next.onClick);
        }

       // Checking command
        if (Input.GetKey(KeyCode.LeftCommand) || Input.GetKey(KeyCode.RightCommand))
        {
            // Open file
            if (Input.GetKeyDown(KeyCode.O))
            {
                // Switches to the player view (toggle off) before opening the file dialog.
                if (switcher.toggle.value == true)
                {
                    switcher.toggle.value = false;
                }
                EventDelegate.Execute(player.ui_open.onClick);
            }

		    // Save to wav
		    if(Input.GetKeyDown(KeyCode.S)){
			EventDelegate.Execute(exporter.mSave.onClick);
		    }
        }
	}
}

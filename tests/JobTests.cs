/*
 * Each test drives the example's scene through SceneTest's Do with step strings such as "click
 * Name", "wait seconds", "key Code", "drag Name dx dy", "set Name value" and "type Name text". It
 * then checks the track rows, label texts, widgets, the shared AudioSource and PlayerPrefs. Many
 * effects, such as starting playback, closing a dialog or removing a module, only show after
 * frames have run, so asserts usually follow a wait. Restart and Host.Start bring the app up again
 * over the same folder, which is how the tests check what persists across a start.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>One test a job of shared/jobs.md, driven through the example's scene as a user types.</summary>
public class JobTests : SceneTest
{
	[Fact]
	public void Job01_StartUpListsBuiltInClipsAndPlaysTheFirst()
	{
		Assert.Equal(new[] { "Demo 1 00:03", "Demo 2 00:04", "Demo 3 00:05" }, Rows());
		Assert.Equal("Track2", host.player.tracks[2].name);
		Assert.Equal("item-selected", host.player.tracks[0].ui_body.normalSprite);
		Assert.Equal("00:03", Text("TotalTime"));
		// Playback has not begun right after start-up; it is only seen after 0.2 s of frames.
		Assert.False(source.isPlaying);
		Do("wait 0.2");
		Assert.True(source.isPlaying);
		NoExceptions();
	}

	[Fact]
	public void Job02_PlayPauseFollowsThePlayPref()
	{
		Do("wait 0.2", "click Play");
		Assert.False(source.isPlaying);
		Do("click RackPlay");
		Assert.True(source.isPlaying);
		Do("wait 1");
		// About 0.2 s played before the Play click paused it, then 1 s more after RackPlay. That
		// gives roughly 1.2 s of a clip shown as 00:03, about 0.4 of the slider.
		Assert.Equal("00:01", Text("CurrentTime"));
		Assert.InRange(Find<UISlider>("Slider").value, 0.38f, 0.45f);
	}

	[Fact]
	public void Job03_SeekMovesPlayback()
	{
		Do("wait 0.2", "set Slider 0.5");
		// Setting the slider to 0.5 of a clip a little over 3 s lands near 1.5 s. 1.5 s still
		// reads 00:01, so the time label shows whole seconds rounded down.
		Assert.InRange(source.time, 1.5f, 1.6f);
		Assert.Equal("00:01", Text("CurrentTime"));
	}

	[Fact]
	public void Job04_SelectLoadsAndPlaysFromStart()
	{
		Do("wait 1", "click Track1/Body");
		Assert.Same(host.player.tracks[1].clip, source.clip);
		Assert.True(source.isPlaying);
		// The selected track plays from its start, not from where the first track was after 1 s.
		Assert.InRange(source.time, 0f, 0.05f);
		Assert.Equal("00:04", Text("TotalTime"));
		Assert.Equal("item-normal", host.player.tracks[0].ui_body.normalSprite);
		Assert.Equal("item-selected", host.player.tracks[1].ui_body.normalSprite);
	}

	[Fact]
	public void Job05_DeleteRemovesRowsForGoodAndStopsTheSelected()
	{
		Do("wait 0.2", "click Track2/Body", "click Track1/Delete");
		Assert.Equal(new[] { "Demo 1 00:03", "Demo 3 00:05" }, Rows());
		// The remaining rows keep their names: Track2 is still addressed as Track2 after Track1 is
		// gone.
		Assert.Null(GameObject.Find("Track1"));
		Assert.True(source.isPlaying);
		Do("click Track2/Delete");
		Assert.False(source.isPlaying);
		Restart();
		// Deleting survives a restart, and deleting the selected row stops playback.
		Assert.Equal(new[] { "Demo 1 00:03" }, Rows());
		Do("click Track0/Delete");
		Restart();
		Assert.Empty(Rows());
		NoExceptions();
	}

	[Fact]
	public void Job06_OpenFileAddsWavAndMp3WithTheirNamesAndLengths()
	{
		string mp3 = Path.Combine(folder, "tone2s.mp3");
		File.Copy("data/tone2s.mp3", mp3);
		Open(Wav("tone.wav", 3.2f));
		Open(mp3);
		// The three built-in demos come first, so the opened files are rows 3 and 4. A 3.2 s wav
		// reads 00:03, so the length is rounded down.
		Assert.Equal(new[] { "tone 00:03", "tone2s 00:02" }, Rows().Skip(3));
		Assert.Null(GameObject.Find("FileDialog(Clone)"));
		Assert.Null(GameObject.Find("Progress(Clone)"));
		Do("click Track4/Body");
		Assert.Equal("00:02", Text("TotalTime"));
		// Both Cancel and a click on the dialog's background must close the file dialog.
		Do("click Open", "click Cancel", "wait 0.5", "click Open", "click Background", "wait 0.5");
		Assert.Null(GameObject.Find("FileDialog(Clone)"));
		NoExceptions();
	}

	[Fact]
	public void Job07_PauseStopsAndResumePlaysAgainOnlyIfPlaying()
	{
		Do("wait 0.2", "pause");
		Assert.False(source.isPlaying);
		Do("resume");
		Assert.True(source.isPlaying);
		Do("click Play", "pause", "resume");
		// Resume only restarts sound that was playing when the pause came; after the Play click it
		// stays stopped.
		Assert.False(source.isPlaying);
	}

	[Fact]
	public void Job08_ModuleMenuAddsAtTheBottomOrCloses()
	{
		Do("click AddModule", "click Reverb", "wait 0.5");
		Assert.Equal(new[] { "GainBooster", "StereoEnhancer", "Reverb" }, Rack());
		// Each module's top anchor targets the module above, and the add button anchors to the
		// last module, so a new module is chained at the bottom.
		Assert.Same(host.rack.modules[1].transform, host.rack.modules[2].GetComponent<UIWidget>().topAnchor.target);
		Assert.Same(host.rack.modules[2].transform, host.rack.addButton.GetComponent<UIWidget>().topAnchor.target);
		Assert.Null(GameObject.Find("ModuleMenu(Clone)"));
		Do("click AddModule", "click Cancel", "wait 0.5", "click AddModule", "click Background", "wait 0.5");
		Assert.Null(GameObject.Find("ModuleMenu(Clone)"));
		Assert.Equal(3, Rack().Length);
	}

	[Fact]
	public void Job09_EnableKnobsLedsAndClose()
	{
		Do("click AddModule", "click BassBooster", "wait 0.5", "click BassBooster(Clone)/Enable", "drag BassBooster(Clone)/level 0 100", "wait 0.5");
		Module bass = host.rack.modules[2];
		Assert.True(bass.GetEffect().effectEnabled);
		Assert.Equal("btn_switch_selected", bass.ui_enable.normalSprite);
		UISprite led = ((ModuleBassBooster)bass).ui_led;
		Assert.InRange(led.alpha, 0.4f, 1f);
		float lit = led.alpha;
		Do("click BassBooster(Clone)/Enable", "wait 0.5");
		Assert.Equal("btn_switch_normal", bass.ui_enable.normalSprite);
		Assert.InRange(led.alpha, 0f, lit * 0.7f);
		Do("click GainBooster(Clone)/Close");
		// Closing is not immediate: the module still counts until the wait has run.
		Assert.Equal(3, Rack().Length);
		Do("wait 0.5");
		Assert.Equal(new[] { "StereoEnhancer", "BassBooster" }, Rack());
		UIWidget first = host.rack.modules[0].GetComponent<UIWidget>();
		Assert.Same(host.rack.dummy.transform, first.topAnchor.target);
		// The new first module anchors to the rack's dummy at relative 1 instead of to a removed
		// module.
		Assert.Equal(1f, first.topAnchor.relative);
	}

	[Fact]
	public void Job10_PlayingSoundRunsThroughRackAndMasterIntoMeters()
	{
		Open(Wav("tone.wav", 3));
		Do("click Track3/Body", "wait 0.5");
		Assert.InRange(Find<UIProgressBar>("MeterLeft").value, 0.2f, 1f);
		Do("drag MasterPan 0 100", "wait 0.3");
		// Panning fully right with the drag empties the left meter while the right one still
		// reads.
		Assert.InRange(Find<UIProgressBar>("MeterLeft").value, 0f, 0.01f);
		Assert.InRange(Find<UIProgressBar>("MeterRight").value, 0.2f, 1f);
		Do("click Play", "wait 0.3");
		Assert.InRange(Find<UIProgressBar>("MeterRight").value, 0f, 0.01f);
	}

	[Fact]
	public void Job11_TestModuleLedFollowsItsKnob()
	{
		ModuleTest test = (ModuleTest)host.rack.AddModule(EffectRack.ModuleType.Test);
		Do("wait 0.1", "click Test(Clone)/Enable", "drag Test(Clone)/knob 0 100", "wait 0.5");
		Assert.InRange(test.ui_led.alpha, 0.95f, 1f);
		Assert.Equal("btn_switch_selected", test.ui_enable.normalSprite);
		NoExceptions();
	}

	[Fact]
	public void Job12_DragChangesKnobsAndDoubleClickResets()
	{
		Do("drag MasterVolume 0 40");
		// After the 40-unit drag the master volume reads 0.7, and a double click resets it to 0.5.
		Assert.Equal(0.7f, host.rack.ui_master_volume.value, 3);
		Do("doubleclick MasterVolume");
		Assert.Equal(0.5f, host.rack.ui_master_volume.value, 3);
		// Alpha3 adds an Equalizer module, whose band2 slider is then set directly.
		Do("key Alpha3", "wait 0.3", "set band2 0.9");
		Assert.Equal(0.9f, Find<UISlider>("band2").value, 3);
		Do("doubleclick band2/thumb");
		Assert.Equal(0.5f, Find<UISlider>("band2").value, 3);
	}

	[Fact]
	public void Job13_DraggingAModuleRaisesItsDepthWhilePressed()
	{
		Do("wait 0.1");
		GameObject handle = GameObject.Find("StereoEnhancer(Clone)/Drag");
		UIWidget knob = GameObject.Find("StereoEnhancer(Clone)/level").GetComponent<UIWidget>();
		handle.SendMessage("OnPress", true);
		// Pressing the drag handle raises the module's widgets by Module.depthDelta, and releasing
		// restores them. A full drag ends at depth 0 too.
		Assert.Equal(Module.depthDelta, knob.depth);
		handle.SendMessage("OnPress", false);
		Assert.Equal(0, knob.depth);
		Do("drag StereoEnhancer(Clone)/Drag 0 30");
		Assert.Equal(0, knob.depth);
	}

	[Fact]
	public void Job14_EmptyModuleGoesIntoTheRackAndIsSkipped()
	{
		Open(Wav("tone.wav", 3));
		Do("click Track3/Body", "wait 0.3");
		// Inserts an Empty module at index 1. The anchors are rechained around it, while playback
		// and the meters go on.
		host.rack.AddEmptyModule(1);
		Do("wait 0.5");
		Assert.Equal(new[] { "GainBooster", "Empty", "StereoEnhancer" }, Rack());
		Assert.Same(host.rack.modules[0].transform, host.rack.modules[1].GetComponent<UIWidget>().topAnchor.target);
		Assert.Same(host.rack.modules[1].transform, host.rack.modules[2].GetComponent<UIWidget>().topAnchor.target);
		Assert.True(source.isPlaying);
		Assert.InRange(Find<UIProgressBar>("MeterLeft").value, 0.2f, 1f);
		NoExceptions();
	}

	[Fact]
	public void Job15_ApplyEffectsToClipReturnsTheProcessedClip()
	{
		Open(Wav("tone.wav", 1));
		Do("click Track3/Body", "wait 0.2");
		AudioClip dry = source.clip;
		AudioClip wet = host.rack.ApplyEffectsToClip();
		Assert.NotSame(dry, wet);
		Assert.Equal(dry.samples, wet.samples);
		float[] a = new float[dry.samples * 2], b = new float[dry.samples * 2];
		dry.GetData(a, 0);
		wet.GetData(b, 0);
		// The data is interleaved stereo, two floats a sample. Past the first 30000 values, the
		// processed peak must exceed the dry peak by more than 20%.
		Assert.True(b.Skip(30000).Max() > a.Max() * 1.2f);
	}

	[Fact]
	public void Job16_PresetsStepWrapAndKeepTheRack()
	{
		Assert.Equal("Simple Boost", Text("PresetName"));
		Assert.Equal(new[] { "GainBooster", "StereoEnhancer" }, Rack());
		Do("wait 0.1", "click Next");
		Assert.Equal("Compressed Bass", Text("PresetName"));
		Assert.Equal(new[] { "BassBooster", "Compressor" }, Rack());
		Do("wait 0.05", "drag BassBooster(Clone)/level 0 -10", "click Next");
		Assert.Equal("Empty", Text("PresetName"));
		Assert.Empty(Rack());
		Do("key LeftArrow", "wait 0.05");
		Assert.Equal("Compressed Bass", Text("PresetName"));
		// Returning to the preset after dragging its knob and stepping away, the level reads 0.7.
		Assert.Equal(0.7f, Find<UIKnob>("BassBooster(Clone)/level").value, 3);
		// With three presets, three Prev steps wrap back to Compressed Bass.
		Do("click Prev", "click Prev", "click Prev");
		Assert.Equal("Compressed Bass", Text("PresetName"));
	}

	[Fact]
	public void Job17_NewPresetIsStoredAndListedAfterRestart()
	{
		Do("wait 0.1", "click New");
		Assert.Equal("New Preset 1", Text("PresetName"));
		Assert.Equal("New Preset 1", PlayerPrefs.GetString("preset_0_name"));
		// The new user preset is stored first as preset_0, with a module count of 2 for the rack
		// it was made from.
		Assert.Equal(2, PlayerPrefs.GetInt("preset_0_count"));
		Restart();
		Do("wait 0.5", "key LeftArrow", "wait 0.05", "key LeftArrow", "wait 0.05");
		Assert.Equal("New Preset 1", Text("PresetName"));
		Assert.Equal(new[] { "GainBooster", "StereoEnhancer" }, Rack());
	}

	[Fact]
	public void Job18_DeleteRemovesUserPresetsOnly()
	{
		Do("wait 0.1", "click New", "click Delete Preset");
		Assert.Equal(3, PresetController.presetList.Count);
		Assert.Equal("", PlayerPrefs.GetString("preset_0_name"));
		// Deleting the user preset clears its keys; the missing module type gives the -1 default.
		Assert.Equal(-1, PlayerPrefs.GetInt("preset_0_module_1_type", -1));
		Do("click Delete Preset");
		// A second delete lands on a built-in preset and removes nothing.
		Assert.Equal(3, PresetController.presetList.Count);
		Do("click New", "click New", "click Prev", "click Delete Preset", "click New");
		// After New, New, Prev, Delete, New, the newest preset is stored at index 0 and the older
		// one is shifted to index 1.
		Assert.Equal(new[] { "New Preset 3", "New Preset 2" }, new[] { 0, 1 }.Select(i => PlayerPrefs.GetString("preset_" + i + "_name")));
		host = Host.Start(folder, true);
		Do("wait 0.1", "click Delete Preset");
		Assert.Equal("Simple Boost", Text("PresetName"));
		// Deleting while on Simple Boost removes nothing. The list keeps the 3 built-ins plus the
		// 2 user presets.
		Assert.Equal(5, PresetController.presetList.Count);
	}

	[Fact]
	public void Job19_TypingRenamesTheCurrentPreset()
	{
		Do("type PresetName My Mix", "wait 0.1", "click Next", "click Prev");
		// The preset shown at start sits at index 1 of presetList, and its new name survives
		// stepping away and back.
		Assert.Equal("My Mix", PresetController.presetList[1].preset_name);
		Assert.Equal("My Mix", Text("PresetName"));
	}

	[Fact]
	public void Job20_SaveExportsTheTrackAsWavWithProgressAndLocation()
	{
		Do("wait 0.2", "click Save");
		// 44-byte header plus 3 s × 44100 Hz × 4 bytes gives 529244 bytes. Divided by 1048576,
		// that is 0.5047 MB.
		Assert.Equal("0.5047 MB", Text("Size"));
		Do("click Cancel", "wait 0.5", "click Save", "click SaveDialog(Clone)/Save");
		// While the export runs, the message shows a percentage.
		Assert.EndsWith("%", Text("Message"));
		Do("wait 1");
		string saved = Text("LocationPopup(Clone)/Text");
		Assert.StartsWith("/sdcard/Music/Demo_1", saved);
		Assert.Null(GameObject.Find("Progress(Clone)"));
		Assert.Equal(44 + 3 * 44100 * 4, new FileInfo(saved).Length);
		Open(Wav(unique + ".wav", 1));
		Do("click Track3/Body", "click Save", "click SaveDialog(Clone)/Save", "wait 1", "click Save", "click SaveDialog(Clone)/Save", "wait 1");
		// Exporting the same track a second time gets the suffix _1, so this reads the second
		// file.
		short[] data = Samples(Host.exportFolder + unique + "_1.wav");
		Assert.Equal(44100 * 2, data.Length);
		// Stereo at 44100 Hz for 1 s gives 88200 values. The peak must pass 1.2 × 0.3 of full
		// scale, about 11796.
		Assert.True(data.Max() > 0.3 * 32767 * 1.2);
		NoExceptions();
	}

	static short[] Samples(string wav)
	{
		byte[] bytes = File.ReadAllBytes(wav);
		// Skips the 44-byte header and reads each following pair of bytes as one 16-bit sample.
		return Enumerable.Range(0, (bytes.Length - 44) / 2).Select(i => System.BitConverter.ToInt16(bytes, 44 + 2 * i)).ToArray();
	}

	[Fact]
	public void Job21_HotKeys()
	{
		Do("wait 0.2", "key Space", "wait 0.05");
		Assert.False(source.isPlaying);
		Do("key Alpha1", "key Alpha2", "key Alpha3", "key Alpha4", "key Alpha5", "key Alpha6", "key Alpha7");
		// Alpha1 to Alpha7 add seven modules in that order below the preset's two.
		Assert.Equal(new[] { "GainBooster", "BassBooster", "Equalizer", "StereoEnhancer", "Compressor", "Delay", "Reverb" }, Rack().Skip(2));
		Do("key RightArrow", "wait 0.05");
		Assert.Equal("Compressed Bass", Text("PresetName"));
		Do("click ViewToggle", "key LeftCommand O");
		Assert.False(Find<UIToggle>("ViewToggle").value);
		Assert.Equal(1f, Find<UIWidget>("PlayerView").alpha);
		// Clicking these folder entries in the open dialog is expected to give an empty result
		// from Do; failing steps elsewhere give text starting with "error".
		Assert.Equal("", Do("click /tmp", "click " + folder, "click /tmp/"));
		Do("click Cancel", "wait 0.5", "key RightCommand S", "click SaveDialog(Clone)/Save", "wait 3", "click LocationPopup(Clone)/Body", "wait 1");
		// By the end, every dialog and popup opened by the hot keys has been closed.
		Assert.Equal(0, GameObject.Find("Dialogs").transform.childCount);
	}

	bool Showing(int stage) { return Find<TutorialStage>("Stage" + stage).stageLabel.enabled; }

	[Fact]
	public void Job22_TutorialStepsSkipsEndsAndRestarts()
	{
		Assert.True(Showing(1));
		Do("click TutorialMain", "wait 0.5", "key Escape", "wait 0.5", "click TutorialMain", "wait 0.5");
		// Main click, Escape and main click move from stage 1 to stage 4, and stage 3's label is
		// hidden again.
		Assert.True(Showing(4));
		Assert.False(Showing(3));
		Assert.True(Find<UIToggle>("ViewToggle").value);
		Assert.Equal(1f, Find<UIScrollBar>("RackBar").value);
		for (int i = 0; i < 3; i++) Do("click TutorialMain", "wait 0.5");
		Assert.Equal("Empty", Text("PresetName"));
		Do("click Skip", "wait 0.5");
		// Skip jumps to stage 12, and one more main click hides the whole tutorial panel.
		Assert.True(Showing(12));
		Do("click TutorialMain", "wait 0.5");
		Assert.False(Find<UIPanel>("Tutorial").enabled);
		// With the tutorial hidden, its main button can no longer be clicked, so Do reports an
		// error.
		Assert.StartsWith("error", Do("click TutorialMain"));
		Do("click TutorialStart", "wait 0.1");
		Assert.True(Showing(1));
		Assert.Equal(0f, Find<UIWidget>("TutorHint").alpha);
		for (int i = 0; i < 10; i++) Do("click TutorialMain", "wait 0.5");
		// Restarting begins at stage 1, so ten main clicks reach stage 11.
		Assert.True(Showing(11));
		Assert.Equal("Simple Boost", Text("PresetName"));
		Do("click ShowOnStart");
		// Turning off ShowOnStart stores 0, so the next start keeps the tutorial hidden.
		Assert.Equal(0, PlayerPrefs.GetInt("show_tutorial_on_startup"));
		Restart();
		Assert.False(Find<UIPanel>("Tutorial").enabled);
	}

	[Fact]
	public void Job23_ViewToggleSwitchesViews()
	{
		Do("click ViewToggle");
		Assert.Equal(0f, Find<UIWidget>("PlayerView").alpha);
		Assert.Equal(1f, Find<UIWidget>("RackView").alpha);
		Do("click ViewToggle");
		Assert.Equal(1f, Find<UIWidget>("PlayerView").alpha);
		Assert.Equal(0f, Find<UIWidget>("RackView").alpha);
	}

	[Fact]
	public void Job24_EnablerActivatesThePresetButtonsAfterStart()
	{
		// Right at start the Next button cannot be clicked; it appears after 0.05 s.
		Assert.StartsWith("error", Do("click Next"));
		Do("wait 0.05");
		Assert.NotNull(GameObject.Find("Next"));
	}

	[Fact]
	public void Job25_BackKeyClosesTheTopmostDialogThenMovesTheTutorial()
	{
		foreach (string open in new[] { "click AddModule", "click Open", "click Save" })
		{
			Do(open, "key Escape", "wait 0.5");
			// Escape closes the open dialog first and leaves the tutorial at stage 1.
			Assert.Empty(GameObject.Find("Dialogs").GetComponentsInChildren<UIButton>());
			Assert.True(Showing(1));
		}
		Do("click Save", "click SaveDialog(Clone)/Save", "wait 2");
		Assert.NotNull(GameObject.Find("LocationPopup(Clone)"));
		Do("key Escape", "wait 0.5");
		Assert.Null(GameObject.Find("LocationPopup(Clone)"));
		Do("key Escape", "wait 0.5");
		// Escape first closes the location popup. With nothing left open, the next Escape moves
		// the tutorial to stage 2.
		Assert.True(Showing(2));
	}

	[Fact]
	public void Job26_UserInterfaceTemplateBuildsWidgets()
	{
		GameObject parent = new GameObject("Panel");
		parent.AddComponent<UIWidget>().depth = 3;
		UserInterfaceTemplate ui = parent.AddComponent<UserInterfaceTemplate>();
		ui._Atlas = new GameObject("Atlas").AddComponent<UIAtlas>();
		ui._Atlas.spriteList.Add(new UISpriteData { name = "icon", width = 64, height = 32 });
		ui.AddButton(ui.CreateWidget(parent, "MyButton"));
		Do("click MyButton");
		Assert.Contains("MyButton pressed", log);
		// A button click is expected to log both the press and an analytics line naming the
		// button.
		Assert.Contains(log, l => l.Contains("Analytics") && l.Contains("MyButton"));
		Assert.Equal(UIButtonColor.State.Normal, Find<UIButton>("MyButton").state);
		Assert.Equal("hi", ui.CreateLabel(parent, "Hello", "hi").GetComponent<UILabel>().text);
		UISprite sprite = ui.CreateSprite(parent, "Icon", "icon").GetComponent<UISprite>();
		// A new sprite takes the atlas size 64 × 32 and a depth one above the parent widget's 3.
		Assert.Equal((64, 32, 4), (sprite.width, sprite.height, sprite.depth));
		UISprite wide = ui.CreateSprite(parent, "Wide", "icon", true, false, 128).GetComponent<UISprite>();
		// With 128 given as the width, the height follows the icon's 2:1 shape and becomes 64.
		Assert.Equal((128, 64), (wide.width, wide.height));
		UISlider slider = ui.CreateSlider(parent, "Volume", "icon", "icon", "", false, true, 16, UIProgressBar.FillDirection.LeftToRight, 0.25f).GetComponent<UISlider>();
		// Here the 16 becomes the height and the width follows the 2:1 shape at 32.
		Assert.Equal((0.25f, 32, 16), (slider.value, slider.GetComponent<UISprite>().width, slider.GetComponent<UISprite>().height));
		ui.AddPopupList(parent, new[] { "a", "b" });
		Assert.Equal(new[] { "a", "b" }, parent.GetComponent<UIPopupList>().items);
		ui.SetAnchors(sprite.gameObject, 5, 6, 0.5f, 0.25f);
		// The second number, 6, ends up as the anchor's vertical pixel offset.
		Assert.Equal(6f, sprite.GetComponent<UIAnchor>().pixelOffset.y);
	}
}

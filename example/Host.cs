/*
 * Builds the app's whole scene in code and drives it from text commands, the way touches and keys
 * would reach it. Start puts the assembly's writable statics back to their first values unless
 * reloading, clears UIRoot.list, sets the persistent data folder, calls Build and runs one frame,
 * so a caller goes through Start before any Do. Build creates every object with the small factory
 * helpers and assigns each component field, passing prefabs to GameObject.Prefab as builder
 * lambdas. Do parses one line, finds active objects by name, sends them OnClick, OnPress or OnDrag
 * messages and usually runs a frame; Show prints a subtree with the state of its widgets.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using UnityEngine;

/// <summary>
/// Does the host's part that a Unity scene would: builds the scene from src/'s classes with every
/// field wired (names as the README lists them), runs the engine stand-in's frames, and turns command
/// lines into the user's clicks and keys. Missing art: the built-in clips are silent placeholders.
/// </summary>
public class Host
{
	/// <summary>
	/// Start creates this absolute folder on every launch; CreateDirectory leaves an existing
	/// folder as it is.
	/// </summary>
	public const string exportFolder = "/sdcard/Music/";
	public GameObject root;
	public Player player;
	public EffectRack rack;
	public PresetController presets;
	/// <summary>
	/// Snapshot of every writable static field in the assembly that holds Player, taken once per
	/// process on the first Start; each later non-reload Start restores from it.
	/// </summary>
	static Dictionary<FieldInfo, object> initialStatics;

	/// <summary>Starts the app as a new process would: statics as they first were (collections empty again), prefs from the folder, one frame run.
	/// With reload, as a scene reload within the same process: the statics keep their values.</summary>
	public static Host Start(string prefsFolder, bool reload = false)
	{
		// The ??= takes the snapshot only on the first call, so it holds the values from before
		// any scene ran. Compiler-generated types such as lambda closures are skipped, and const
		// and readonly fields are left out because their values never change after initialisation.
		initialStatics ??= typeof(Player).Assembly.GetTypes()
			.Where(t => !t.IsDefined(typeof(CompilerGeneratedAttribute)))
			.SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
			.Where(f => !f.IsLiteral && !f.IsInitOnly)
			.ToDictionary(f => f, f => f.GetValue(null));
		// A fresh start writes each snapshot value back. A list (an IList that is not an array) is
		// replaced by a new empty instance of its type, because the snapshot holds the same list
		// object that code has since filled; BackButton's actions, for example, would otherwise
		// keep the previous run's entries. Other references, dictionaries included, are put back
		// as the same object with their current contents.
		if (!reload)
			foreach (var (field, value) in initialStatics)
				field.SetValue(null, value is System.Collections.IList && !(value is Array) ? Activator.CreateInstance(value.GetType()) : value);
		// Cleared even on reload, so after Build the list holds only this scene's root (UIRoot
		// adds itself in Awake and leaves only in OnDestroy).
		UIRoot.list.Clear();
		// Set before Build, so no component of the new scene sees the previous folder.
		Application.persistentDataPath = prefsFolder;
		Engine.Reset();
		Directory.CreateDirectory(exportFolder);
		Host host = new Host();
		host.Build();
		// One frame after Build, so the first command reaches a scene that has already run a
		// frame.
		Engine.Frame();
		return host;
	}

	/// <summary>
	/// A null parent leaves the object at the top level, as prefab roots like FileItem need.
	/// </summary>
	static GameObject Child(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.parent = parent.transform;
		return go;
	}

	static T Add<T>(GameObject parent, string name) where T : Component
	{
		return Child(parent, name).AddComponent<T>();
	}

	/// <summary>
	/// A clickable control: the sprite for its looks, a BoxCollider so that Touch accepts it (Touch
	/// refuses an object whose collider is disabled), and a UIButton whose OnClick runs its onClick
	/// list.
	/// </summary>
	static UIButton Button(GameObject parent, string name)
	{
		GameObject go = Child(parent, name);
		go.AddComponent<UISprite>();
		go.AddComponent<BoxCollider>();
		return go.AddComponent<UIButton>();
	}

	/// <summary>
	/// Like Button but drawn with a texture; every dialog uses one as its full backdrop, assigned
	/// to mBackgroud.
	/// </summary>
	static UIButton Background(GameObject parent)
	{
		GameObject go = Child(parent, "Background");
		go.AddComponent<UITexture>();
		go.AddComponent<BoxCollider>();
		return go.AddComponent<UIButton>();
	}

	static UIKnob Knob(GameObject parent, string name)
	{
		GameObject go = Child(parent, name);
		go.AddComponent<UIWidget>();
		UIKnob knob = go.AddComponent<UIKnob>();
		knob.foreground = Add<UISprite>(go, "foreground").transform;
		knob.default_value = 0.5f;
		return knob;
	}

	static UILabel Label(GameObject parent, string name)
	{
		return Add<UILabel>(parent, name);
	}

	/// <summary>A dialog's root: a widget with its component and the scale tween that opens and closes it.</summary>
	static T Dialog<T>(string name) where T : Component
	{
		GameObject go = new GameObject(name);
		go.AddComponent<UIWidget>();
		go.AddComponent<TweenScale>();
		return go.AddComponent<T>();
	}

	/// <summary>
	/// Returns a prefab whose builder makes the frame that all modules share (a widget 200 high, a
	/// scale tween, Enable and Close buttons and a Drag handle with a collider), sets the module's
	/// type, and then lets wire add the controls of that type. The object is named after the enum
	/// value, e.g. GainBooster.
	/// </summary>
	static GameObject Module<T>(EffectRack.ModuleType type, Action<T> wire) where T : Module
	{
		return GameObject.Prefab(() =>
		{
			GameObject go = new GameObject(type.ToString());
			go.AddComponent<UIWidget>().height = 200;
			T module = go.AddComponent<T>();
			go.AddComponent<TweenScale>();
			module.type = type;
			module.ui_enable = Button(go, "Enable");
			module.ui_close = Button(go, "Close");
			GameObject drag = Child(go, "Drag");
			drag.AddComponent<UISprite>();
			drag.AddComponent<BoxCollider>();
			module.ui_drag = drag.AddComponent<UIDragModule>();
			wire(module);
			return go;
		});
	}

	/// <summary>
	/// A stereo clip of zeros at the output rate: Silent("Demo 1", 3) has 3 × 44100 = 132300 frames
	/// and so a length of 3 seconds.
	/// </summary>
	static AudioClip Silent(string name, int seconds)
	{
		return AudioClip.Create(name, seconds * AudioSettings.outputSampleRate, 2, AudioSettings.outputSampleRate, false, false);
	}

	/// <summary>
	/// Order matters: the Camera's components come first because the later sections assign into
	/// player, rack, presets, exporter and keys; prefabs come before the views that reference them;
	/// the tutorial comes last because it uses player.ui_play and the view toggle.
	/// </summary>
	void Build()
	{
		root = new GameObject("UI Root");
		root.AddComponent<UIRoot>();
		GameObject camera = Child(root, "Camera");
		camera.AddComponent<Camera>();
		camera.AddComponent<AudioSource>();
		player = camera.AddComponent<Player>();
		rack = camera.AddComponent<EffectRack>();
		presets = camera.AddComponent<PresetController>();
		WavExporter exporter = camera.AddComponent<WavExporter>();
		HotKeysController keys = camera.AddComponent<HotKeysController>();
		camera.AddComponent<BackButton>();

		// Prefabs
		GameObject fileItem = GameObject.Prefab(() =>
		{
			UIButton item = Button(null, "FileItem");
			item.gameObject.AddComponent<UIDragScrollView>();
			Label(item.gameObject, "Label");
			Add<UISprite>(item.gameObject, "Icon");
			return item.gameObject;
		});
		// The same progress prefab is handed to the file dialog, the player and the exporter.
		GameObject progress = GameObject.Prefab(() =>
		{
			UILoadingProgress p = Dialog<UILoadingProgress>("Progress");
			p.progress = Add<TweenRotation>(p.gameObject, "Spinner");
			p.mBackgroud = Background(p.gameObject);
			p.label = Label(p.gameObject, "Message");
			return p.gameObject;
		});
		GameObject fileDialog = GameObject.Prefab(() =>
		{
			UIOpenFileDialog d = Dialog<UIOpenFileDialog>("FileDialog");
			GameObject scroll = Child(d.gameObject, "Scroll");
			scroll.AddComponent<UIPanel>();
			scroll.AddComponent<UIScrollView>();
			d.ui_grid = Add<UIGrid>(scroll, "Grid");
			d.fileItem_prefab = fileItem;
			d.scroll_bar = Child(d.gameObject, "ScrollBar");
			d.scroll_bar.AddComponent<UISprite>();
			scroll.GetComponent<UIScrollView>().verticalScrollBar = d.scroll_bar.AddComponent<UIScrollBar>();
			d.mCancel = Button(d.gameObject, "Cancel");
			d.mBackgroud = Background(d.gameObject);
			d.loadProgress_prefab = progress;
			return d.gameObject;
		});
		GameObject moduleMenu = GameObject.Prefab(() =>
		{
			UIModuleDialog d = Dialog<UIModuleDialog>("ModuleMenu");
			// Seven buttons named after ModuleType values 0 to 6 in order, so mButtons[i] stands
			// for (ModuleType)i.
			d.mButtons = Enumerable.Range(0, 7).Select(i => Button(d.gameObject, ((EffectRack.ModuleType)i).ToString())).ToArray();
			d.mCancel = Button(d.gameObject, "Cancel");
			d.mBackgroud = Background(d.gameObject);
			return d.gameObject;
		});
		GameObject saveDialog = GameObject.Prefab(() =>
		{
			UISaveFileDialog d = Dialog<UISaveFileDialog>("SaveDialog");
			d.mSave = Button(d.gameObject, "Save");
			d.mCancel = Button(d.gameObject, "Cancel");
			d.mBackgroud = Background(d.gameObject);
			d.mSize = Label(d.gameObject, "Size");
			d.mFree = Label(d.gameObject, "Free");
			return d.gameObject;
		});
		GameObject locationPopup = GameObject.Prefab(() =>
		{
			UITextPopup d = Dialog<UITextPopup>("LocationPopup");
			d.mTextLabel = Label(d.gameObject, "Text");
			d.mBody = Button(d.gameObject, "Body");
			d.mBackgroud = Background(d.gameObject);
			return d.gameObject;
		});
		GameObject trackPrefab = GameObject.Prefab(() =>
		{
			GameObject go = new GameObject("Track");
			UIWidget w = go.AddComponent<UIWidget>();
			w.width = 400;
			w.height = 60;
			Track track = go.AddComponent<Track>();
			track.ui_title = Label(go, "Title");
			track.ui_duration = Label(go, "Duration");
			track.ui_body = Button(go, "Body");
			track.ui_body.gameObject.AddComponent<UIDragScrollView>();
			track.ui_delete = Button(go, "Delete");
			return go;
		});

		// Views
		UIToggle viewToggle = Button(root, "ViewToggle").gameObject.AddComponent<UIToggle>();
		WidgetSwitcher switcher = viewToggle.gameObject.AddComponent<WidgetSwitcher>();
		switcher.toggle = viewToggle;
		switcher.widget1 = Add<UIWidget>(root, "PlayerView");
		switcher.widget2 = Add<UIWidget>(root, "RackView");
		GameObject playerView = switcher.widget1.gameObject, rackView = switcher.widget2.gameObject;
		// The shared parent under which the player, rack, presets and exporter open their dialogs.
		GameObject dialogs = Add<UIWidget>(root, "Dialogs").gameObject;

		player.ui_play = Button(playerView, "Play");
		player.ui_play.gameObject.AddComponent<UIToggle>();
		Button(playerView, "RackPlay").gameObject.AddComponent<checker>().s = "play";
		player.ui_currentTime = Label(playerView, "CurrentTime");
		player.ui_totalTime = Label(playerView, "TotalTime");
		player.ui_progress = Add<UISlider>(playerView, "Slider");
		GameObject tracks = Child(playerView, "Tracks");
		tracks.AddComponent<UIPanel>().width = 400;
		player.scroll = tracks.AddComponent<UIScrollView>();
		player.grid = Add<UIGrid>(tracks, "Grid");
		player.ui_open = Button(tracks, "Open");
		player.dummy = Add<UIWidget>(tracks, "TrackDummy");
		player.trackPrefab = trackPrefab;
		player.fileDialog_prefab = fileDialog;
		player.dialog_root = dialogs;
		player.loadProgress_prefab = progress;
		// Three silent demo clips of 3, 4 and 5 seconds (132300, 176400 and 220500 frames).
		player.test_clip = new[] { Silent("Demo 1", 3), Silent("Demo 2", 4), Silent("Demo 3", 5) };

		GameObject rackScroll = Child(rackView, "Rack");
		rackScroll.tag = "scrollView";
		rackScroll.AddComponent<UIPanel>().height = 600;
		UIScrollBar rackBar = Add<UIScrollBar>(rackView, "RackBar");
		rackBar.gameObject.tag = "ForTutorialSBar";
		rackScroll.AddComponent<UIScrollView>().verticalScrollBar = rackBar;
		rack.rackScrollView = rackScroll;
		rack.dummy = Add<UIWidget>(rackScroll, "RackDummy");
		rack.addButton = Button(rackScroll, "AddModule").gameObject;
		rack.background = dialogs;
		rack.moduleSelector_prefab = moduleMenu;
		rack.ui_master_volume = Knob(rackView, "MasterVolume");
		rack.ui_master_pan = Knob(rackView, "MasterPan");
		rack.ui_volume_left = Add<UIProgressBar>(rackView, "MeterLeft");
		rack.ui_volume_right = Add<UIProgressBar>(rackView, "MeterRight");
		rack.gainBooster_prefab = Module<ModuleGainBooster>(EffectRack.ModuleType.GainBooster, m =>
		{
			m.ui_gain = Knob(m.gameObject, "gain");
			m.ui_led = Add<UISprite>(m.gameObject, "led");
		});
		rack.bassBooster_prefab = Module<ModuleBassBooster>(EffectRack.ModuleType.BassBooster, m =>
		{
			m.ui_level = Knob(m.gameObject, "level");
			m.ui_frequency = Knob(m.gameObject, "frequency");
			m.ui_led = Add<UISprite>(m.gameObject, "led");
		});
		rack.equalizer_prefab = Module<ModuleEqualizer>(EffectRack.ModuleType.Equalizer, m =>
		{
			m.ui_band = new UISlider[8];
			for (int i = 0; i < 8; i++)
			{
				m.ui_band[i] = Add<UISlider>(m.gameObject, "band" + i);
				// Each band and its thumb point at each other: the slider's thumb is this
				// transform and the thumb's slider is the band. The thumb's BoxCollider lets
				// clicks reach it.
				UISliderDefaultPosition thumb = Add<UISliderDefaultPosition>(m.ui_band[i].gameObject, "thumb");
				thumb.gameObject.AddComponent<BoxCollider>();
				thumb.slider = m.ui_band[i];
				m.ui_band[i].thumb = thumb.transform;
			}
		});
		rack.stereoEnhancer_prefab = Module<ModuleStereoEnhancer>(EffectRack.ModuleType.StereoEnhancer, m =>
		{
			m.ui_level = Knob(m.gameObject, "level");
			m.ui_phase_left = Knob(m.gameObject, "phase_left");
			m.ui_phase_right = Knob(m.gameObject, "phase_right");
		});
		rack.compressor_prefab = Module<ModuleCompressor>(EffectRack.ModuleType.Compressor, m =>
		{
			m.ui_treshold = Knob(m.gameObject, "treshold");
			m.ui_rate = Knob(m.gameObject, "rate");
			m.ui_gain = Knob(m.gameObject, "gain");
			m.ui_attack = Knob(m.gameObject, "attack");
			m.ui_release = Knob(m.gameObject, "release");
			m.ui_led = Add<UISprite>(m.gameObject, "led");
		});
		rack.delay_prefab = Module<ModuleDelay>(EffectRack.ModuleType.Delay, m =>
		{
			m.ui_mix = Knob(m.gameObject, "mix");
			m.ui_size = Knob(m.gameObject, "size");
			m.ui_delay = Knob(m.gameObject, "delay");
			m.ui_led1 = Add<UISprite>(m.gameObject, "led1");
			m.ui_led2 = Add<UISprite>(m.gameObject, "led2");
		});
		rack.reverb_prefab = Module<ModuleReverb>(EffectRack.ModuleType.Reverb, m =>
		{
			m.ui_mix = Knob(m.gameObject, "mix");
			m.ui_size = Knob(m.gameObject, "size");
			m.ui_led = Add<UISprite>(m.gameObject, "led");
		});
		rack.test_prefab = Module<ModuleTest>(EffectRack.ModuleType.Test, m =>
		{
			m.ui_knob = Knob(m.gameObject, "knob");
			m.ui_led = Add<UISprite>(m.gameObject, "led");
		});
		// The Empty module gets only the shared frame, with nothing added.
		rack.emptyPrefab = Module<ModuleEmpty>(EffectRack.ModuleType.Empty, m => { });

		GameObject presetButtons = Child(rackView, "PresetButtons");
		// Inactive from the start, so GameObject.Find cannot reach these buttons and Show skips
		// them, since it visits only children whose activeSelf is true. The Enabler built below is
		// given this object in its list.
		presetButtons.SetActive(false);
		presets.btn_prev = Button(presetButtons, "Prev");
		presets.btn_next = Button(presetButtons, "Next");
		presets.btn_new = Button(presetButtons, "New");
		presets.btn_del = Button(presetButtons, "Delete Preset");
		presets.lbl_preset = Label(rackView, "PresetName");
		presets.presetName = presets.lbl_preset.gameObject;
		presets.presetName.AddComponent<BoxCollider>();
		UIInput input = presets.presetName.AddComponent<UIInput>();
		input.label = presets.lbl_preset;
		// These delegates look up Namer and NamerSubmit on PresetController by name only when they
		// run, so renaming either method breaks the hook without a compile error.
		input.onChange.Add(new EventDelegate(presets, "Namer"));
		input.onSubmit.Add(new EventDelegate(presets, "NamerSubmit"));
		presets.dialogRoot = dialogs;
		Add<Enabler>(root, "Enabler").objects = new[] { presetButtons };

		exporter.mSave = Button(rackView, "Save");
		exporter.playb = player.ui_play.gameObject;
		exporter.saveDialog_prefab = saveDialog;
		exporter.dialog_root = dialogs;
		exporter.loadProgress_prefab = progress;
		exporter.saveLocation_prefab = locationPopup;

		keys.rack = rack;
		keys.player = player;
		keys.switcher = switcher;
		keys.exporter = exporter;
		keys.prset = presets;

		// Tutorial
		GameObject follow = Child(root, "TutorFollow");
		follow.AddComponent<UIWidget>();
		follow.AddComponent<Tutor_Follow>();
		Add<UIWidget>(follow, "TutorHint");
		UIButton tutorialStart = Button(Child(follow, "TutorButtons"), "TutorialStart");
		GameObject panel = Child(root, "Tutorial");
		panel.AddComponent<UIPanel>();
		Tutorial tutorial = panel.AddComponent<Tutorial>();
		tutorial.startButton = tutorialStart;
		tutorial.mainButton = Button(panel, "TutorialMain");
		tutorial.skipButton = Button(panel, "Skip");
		tutorial.showOnStart = Button(panel, "ShowOnStart").gameObject.AddComponent<UIToggle>();
		tutorial.ui_play = player.ui_play;
		// Twelve stages named Stage1 to Stage12, so stages[i] is Stage(i+1). Each has a disabled
		// label reading "Stage n" with a TweenAlpha, and a disabled Frame sprite under the label.
		tutorial.stages = new TutorialStage[12];
		for (int i = 0; i < 12; i++)
		{
			TutorialStage stage = Add<TutorialStage>(panel, "Stage" + (i + 1));
			stage.stageLabel = Label(stage.gameObject, "Label");
			stage.stageLabel.text = "Stage " + (i + 1);
			stage.stageLabel.enabled = false;
			stage.stageLabel.gameObject.AddComponent<TweenAlpha>();
			Add<UISprite>(stage.stageLabel.gameObject, "Frame").enabled = false;
			tutorial.stages[i] = stage;
		}
		// Only the fourth stage (index 3) gets the view toggle as its additionalGO.
		tutorial.stages[3].additionalGO = viewToggle.gameObject;
	}

	/// <summary>Runs one command and then a frame; returns what it prints (show's lines, or one error line).</summary>
	public string Do(string line)
	{
		// Runs of spaces count as one separator in words. rest is everything after the command
		// word with its inner spacing kept, and it serves commands whose object name may contain
		// spaces.
		string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
		// A blank line prints nothing and runs no frame.
		if (words.Length == 0) return "";
		while (Engine.StartPending()) { } // as in Unity, input reaches only objects whose Start has run
		string command = words[0];
		string rest = line.Trim().Substring(command.Length).Trim();
		try
		{
			switch (command)
			{
			case "wait":
				// For example, "wait 2.5" runs Engine.Run(2.5) and returns without the extra frame
				// at the end.
				Engine.Run(Number(rest));
				return "";
			case "key":
				// Every word after key is a KeyCode name, as in "key Escape". Enum.Parse throws
				// ArgumentException on an unknown name, and the catch below turns that into an
				// error line.
				Engine.Press(words.Skip(1).Select(k => Enum.Parse<KeyCode>(k)).ToArray());
				return "";
			case "pause":
			case "resume":
				Engine.ApplicationPause(command == "pause");
				break;
			case "click":
			case "doubleclick":
				// The object must pass Touch first; SendMessage then calls its OnClick or
				// OnDoubleClick, so on a button OnClick runs the onClick list.
				Touch(Named(rest)).SendMessage(command == "click" ? "OnClick" : "OnDoubleClick");
				break;
			case "drag":
				// "drag NAME DX DY": the last two words are the delta and every word between is
				// the name, rejoined with single spaces. "drag Drag 0 -120" gives the name "Drag"
				// and the delta (0, -120), sent as a press, one drag and a release.
				GameObject dragged = Touch(Named(string.Join(" ", words.Skip(1).Take(words.Length - 3))));
				dragged.SendMessage("OnPress", true);
				dragged.SendMessage("OnDrag", new Vector2(Number(words[words.Length - 2]), Number(words[words.Length - 1])));
				dragged.SendMessage("OnPress", false);
				break;
			case "set":
				// "set NAME V": the last word is the value. UIProgressBar, and so also sliders and
				// scroll bars, clamps it to 0..1 and fires onChange only when the value changes.
				Named(string.Join(" ", words.Skip(1).Take(words.Length - 2))).GetComponent<UIProgressBar>().value = Number(words[words.Length - 1]);
				break;
			case "type":
				// The name is only the second word, so it cannot contain spaces; the text is
				// whatever follows it. Setting value fires onChange if the text differs, and
				// onSubmit is then run explicitly, as pressing Enter would.
				UIInput input = Named(words[1]).GetComponent<UIInput>();
				input.value = rest.Substring(words[1].Length).Trim();
				EventDelegate.Execute(input.onSubmit);
				break;
			case "show":
				StringBuilder text = new StringBuilder();
				// The frame runs after the text has been gathered, so the output shows the state
				// from before that frame.
				Show(Named(rest).transform, text);
				Engine.Frame();
				return text.ToString().TrimEnd('\n');
			default:
				return "error: unknown command " + command;
			}
		}
		catch (ArgumentException e)
		{
			// Only ArgumentException becomes an error line, from Named, Touch or Enum.Parse. A
			// FormatException from Number is not caught here and leaves Do.
			return "error: " + e.Message;
		}
		// Click, drag, set, type, pause and resume reach this frame; wait, key, show, unknown
		// commands and errors have already returned without it.
		Engine.Frame();
		return "";
	}

	/// <summary>
	/// The invariant culture makes "0.5" parse as one half whatever the machine's locale.
	/// </summary>
	static float Number(string text)
	{
		return float.Parse(text, CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// A failed lookup becomes an ArgumentException, so Do reports it as an error line rather than
	/// hitting a null reference.
	/// </summary>
	static GameObject Named(string name)
	{
		GameObject go = GameObject.Find(name);
		if (go == null) throw new ArgumentException("no active object named '" + name + "'");
		return go;
	}

	/// <summary>As NGUI's camera: only an object whose collider, if it has one, is enabled is reached.</summary>
	static GameObject Touch(GameObject go)
	{
		// An object with no collider at all passes.
		Collider collider = go.GetComponent<Collider>();
		if (collider != null && !collider.enabled) throw new ArgumentException("'" + go.name + "' takes no input now");
		return go;
	}

	/// <summary>
	/// Names joined with slashes from the top object down, e.g. "UI Root/PlayerView/Play".
	/// </summary>
	static string PathOf(Transform t)
	{
		return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
	}

	/// <summary>
	/// Writes one line per object, depth first, adding only values that differ from the defaults:
	/// an empty sprite name, alpha 1, depth 0 and an enabled widget add nothing. Inactive children
	/// and their whole subtrees are left out, while a disabled widget or panel is still listed with
	/// "hidden".
	/// </summary>
	static void Show(Transform t, StringBuilder text)
	{
		text.Append(PathOf(t));
		foreach (Component c in t.gameObject.GetComponents<Component>())
		{
			if (c is UILabel label) text.Append(" text=\"" + label.text + "\"");
			if (c is UISprite sprite && sprite.spriteName != "") text.Append(" sprite=" + sprite.spriteName);
			if ((c is UIWidget || c is UIPanel) && !((Behaviour)c).enabled) text.Append(" hidden");
			if (c is UIWidget widget && widget.alpha != 1f) text.Append(" alpha=" + widget.alpha.ToString("0.00", CultureInfo.InvariantCulture));
			if (c is UIWidget deep && deep.depth != 0) text.Append(" depth=" + deep.depth);
			if (c is UIProgressBar bar) text.Append(" value=" + bar.value.ToString("0.000", CultureInfo.InvariantCulture));
			if (c is UIKnob knob) text.Append(" knob=" + knob.value.ToString("0.000", CultureInfo.InvariantCulture));
			if (c is UIToggle toggle) text.Append(" toggle=" + (toggle.value ? "on" : "off"));
			// normalSprite is printed only when it is not empty.
			if (c is UIButton button) text.Append(" button=" + button.state + (button.normalSprite != "" ? " normalSprite=" + button.normalSprite : ""));
		}
		text.Append('\n');
		for (int i = 0; i < t.childCount; i++)
			if (t.GetChild(i).gameObject.activeSelf) Show(t.GetChild(i), text);
	}
}

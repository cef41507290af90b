/*
 * Checks the DSP effects, preset storage, master volume and pan, WAV export, the save and progress
 * dialogs, knobs and the file dialog against fixed numbers in a running scene. DSP tests feed
 * sines or impulses sample by sample and compare output RMS or single values. UI tests drive the
 * scene through Do command lines and then inspect the objects it leaves behind. The test fixture
 * gives each test its own folder, log and scene.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The rules the jobs rest on: the DSP, presets' stored keys, the master curve, the WAV writer, knobs and the file dialog.</summary>
public class RuleTests : SceneTest
{
	/// <summary>RMS of the second half of a processed sine, over the same of the dry sine.</summary>
	static float Gain(Func<float, float> process, float cycles)
	{
		// Only the second half of the 40000 samples is summed, so the filter's start-up transient
		// is left out. cycles is in cycles per sample: 0.001 gives a 1000-sample period, 0.2 a
		// 5-sample one.
		float wet = 0, dry = 0;
		for (int i = 0; i < 40000; i++)
		{
			float x = MathF.Sin(2 * MathF.PI * cycles * i), y = process(x);
			if (i < 20000) continue;
			wet += y * y;
			dry += x * x;
		}
		return MathF.Sqrt(wet / dry);
	}

	static Filter Make(Filter.FilterMode mode, float cutoff, Filter.FilterOrder order = Filter.FilterOrder.Order2)
	{
		Filter f = new Filter();
		f.SetFilterMode(mode);
		f.SetFilterOrder(order);
		f.SetCutoff(cutoff);
		// Resonance is zeroed so that each mode's band shape is measured without a resonant peak
		// near the cutoff.
		f.SetResonance(0f);
		return f;
	}

	/// <summary>
	/// Both test tones sit well away from the 0.05 cutoff used below: one far beneath it, one four
	/// times above it.
	/// </summary>
	const float low = 0.001f, high = 0.2f;

	[Fact]
	public void FilterModesPassTheirBand()
	{
		Assert.InRange(Gain(Make(Filter.FilterMode.LowPass, 0.05f).Process, low), 0.95f, 1.05f);
		Assert.InRange(Gain(Make(Filter.FilterMode.LowPass, 0.05f).Process, high), 0f, 0.05f);
		Assert.InRange(Gain(Make(Filter.FilterMode.HighPass, 0.05f).Process, low), 0f, 0.05f);
		Assert.InRange(Gain(Make(Filter.FilterMode.HighPass, 0.05f).Process, high), 0.8f, 1.2f);
		float mid = Gain(Make(Filter.FilterMode.BandPass, 0.05f).Process, 0.008f);
		// The 0.008 tone lies below the 0.05 cutoff, yet band-pass must still give it more than
		// twice the gain of either outer tone.
		Assert.True(mid > 2 * Gain(Make(Filter.FilterMode.BandPass, 0.05f).Process, low));
		Assert.True(mid > 2 * Gain(Make(Filter.FilterMode.BandPass, 0.05f).Process, high));
		// At 0.03 the fourth-order low-pass must let through less than half of what the
		// first-order one does.
		Assert.True(Gain(Make(Filter.FilterMode.LowPass, 0.05f, Filter.FilterOrder.Order4).Process, 0.03f) < Gain(Make(Filter.FilterMode.LowPass, 0.05f, Filter.FilterOrder.Order1).Process, 0.03f) / 2);
	}

	/// <summary>An enabled effect, run past its fade-in.</summary>
	static T On<T>(T effect) where T : SoundEffect
	{
		effect.SetEnabled(true);
		float l = 0, r = 0;
		// The 22050 silent samples move the effect past its fade so callers measure only the wet
		// signal.
		for (int i = 0; i < 22050; i++) { l = r = 0; effect.NextSample(ref l, ref r); }
		return effect;
	}

	static float Left(SoundEffect e, float x) { float l = x, r = x; e.NextSample(ref l, ref r); return l; }

	[Fact]
	public void SoundEffectFadesBetweenDryAndWet()
	{
		GainBooster gain = new GainBooster();
		gain.SetGain(0f);
		gain.SetEnabled(true);
		// The first sample after enabling is still fully dry, and at gain 0 the wet path is
		// silent. At 11026 samples the output is halfway, and after 22050 it is wholly wet.
		// Disabling fades back over the same span.
		Assert.Equal(1f, Left(gain, 1f), 3);
		for (int i = 1; i < 11025; i++) Left(gain, 1f);
		Assert.Equal(0.5f, Left(gain, 1f), 2);
		for (int i = 0; i < 11025; i++) Left(gain, 1f);
		Assert.Equal(0f, Left(gain, 1f), 3);
		gain.SetEnabled(false);
		for (int i = 0; i < 22050; i++) Left(gain, 1f);
		Assert.Equal(1f, Left(gain, 1f), 3);
	}

	[Fact]
	public void GainBassAndEqualizerShapeTheSignal()
	{
		GainBooster gain = On(new GainBooster());
		gain.SetGain(1f);
		// At gain 1 the input 0.1 must become 19 / (4.472 - 1) * 0.1, about 0.547.
		Assert.Equal(19f / (MathF.Sqrt(20f) - 1f) * 0.1f, Left(gain, 0.1f), 3);
		BassBooster bass = On(new BassBooster());
		bass.SetLevel(1f);
		Assert.True(Gain(x => Left(bass, x), low) > 1.5f * Gain(x => Left(bass, x), high));
		Equalizer eq = On(new Equalizer(8));
		eq.SetBandLevel(4, 0f);
		// Cutting band 4 must damp a 0.0167 tone below 0.9 while leaving a 0.0003 tone near unity.
		// Raising band 0 must then lift a 0.0001 tone to between 1.5 and 2.1.
		Assert.InRange(Gain(x => Left(eq, x), 0.0167f), 0f, 0.9f);
		Assert.InRange(Gain(x => Left(eq, x), 0.0003f), 0.95f, 1.05f);
		eq.SetBandLevel(0, 1f);
		Assert.InRange(Gain(x => Left(eq, x), 0.0001f), 1.5f, 2.1f);
	}

	[Fact]
	public void StereoEnhancerWidensAndShiftsChannels()
	{
		StereoEnhancer wide = On(new StereoEnhancer());
		wide.SetLevel(1f);
		float l = 0.5f, r = 0.1f;
		wide.NextSample(ref l, ref r);
		// With l 0.5 and r 0.1 the mid is 0.3 and the side 0.2. At level 1 the side must come out
		// as 0.6, three times larger, giving 0.9 and -0.3.
		Assert.Equal(0.3f + 0.6f, l, 3);
		Assert.Equal(0.3f - 0.6f, r, 3);
		wide = On(new StereoEnhancer());
		wide.SetLevel(1f);
		// With equal phases both channels stay identical. Moving only the right phase to 0.9 must
		// make them differ by more than 0.5 somewhere.
		wide.SetPhase(0, 0.3f);
		wide.SetPhase(1, 0.3f);
		for (int i = 0; i < 1000; i++)
		{
			float a = MathF.Sin(i * 0.05f), b = a;
			wide.NextSample(ref a, ref b);
			Assert.Equal(a, b);
		}
		wide.SetPhase(1, 0.9f);
		float[] diff = Enumerable.Range(0, 1000).Select(i => { float a = MathF.Sin(i * 0.05f), b = a; wide.NextSample(ref a, ref b); return MathF.Abs(a - b); }).ToArray();
		Assert.True(diff.Max() > 0.5f);
	}

	[Fact]
	public void CompressorPullsLoudSignalsDown()
	{
		Compressor comp = On(new Compressor());
		comp.SetTreshold(0.2f);
		comp.SetRate(1f);
		comp.SetGain(0.5f);
		// 0.05 is under the 0.2 threshold and must pass unchanged. A held 0.8 must settle between
		// 0.05 and 0.2 and report compression above 0.8.
		Assert.Equal(0.05f, Left(comp, 0.05f), 3);
		float loud = 0;
		for (int i = 0; i < 20000; i++) loud = Left(comp, 0.8f);
		Assert.InRange(loud, 0.05f, 0.2f);
		Assert.True(comp.GetCompressionLevel() > 0.8f);
	}

	/// <summary>The left output of an impulse followed by silence.</summary>
	static float[] Impulse(SoundEffect e, int length)
	{
		// The impulse sits at index 1, not 0, so an echo at delay d shows up at index 1 + d.
		return Enumerable.Range(0, length).Select(i => Left(e, i == 1 ? 1f : 0f)).ToArray();
	}

	[Fact]
	public void DelayEchoesAtTheSetDelayAndReverbLeavesATail()
	{
		Delay delay = new Delay(2f);
		delay.SetMixLevel(1f);
		delay.SetDecay(0.5f);
		On(delay);
		delay.SetDelay(0.1f);
		float[] echo = Impulse(delay, 30000);
		// A 0.1 delay on a Delay built with 2 seconds gives 0.1 * 2 * 44100 = 8820 samples, and
		// every sample between the impulse and that index must be exactly zero.
		int at = (int)(0.1f * 2f * 44100);
		Assert.True(echo[1 + at] > 0.3f);
		Assert.True(echo.Skip(2).Take(at - 1).All(v => v == 0f));
		delay.SetDelay(0.1f);
		// After setting the delay again, an impulse at index 0 must echo exactly at index 8820.
		Assert.True(Enumerable.Range(0, at + 1).Select(i => Left(delay, i == 0 ? 1f : 0f)).ToArray()[at] > 0.3f);
		Reverb reverb = new Reverb(8);
		reverb.SetMixLevel(1f);
		reverb.SetDecay(1f);
		float[] tail = Impulse(On(reverb), 44100);
		// Half a second after the impulse the reverb output must still exceed 0.001.
		Assert.True(tail.Skip(22050).Select(MathF.Abs).Max() > 0.001f);
	}

	[Fact]
	public void PresetKeysSaveLoadAndDelete()
	{
		Preset preset = new Preset { preset_name = "Mine", index = 4 };
		preset.modules.Add(new Preset.PresetModule(5, new[] { 0.1f, 0.2f, 0.3f }, true));
		preset.modules.Add(new Preset.PresetModule(1, new[] { 0.4f, 0.5f }, false));
		preset.SavePreset();
		// Keys follow preset_{index}_module_{n}_... in PlayerPrefs, so the test can read or delete
		// a single field.
		Assert.Equal(5, PlayerPrefs.GetInt("preset_4_module_0_type"));
		Preset loaded = Preset.LoadPreset(4);
		Assert.Equal("Mine", loaded.preset_name);
		Assert.Equal(4, loaded.index);
		Assert.Equal(new[] { 0.4f, 0.5f }, loaded.modules[1].values);
		Assert.True(loaded.modules[0].enabled);
		// With module 0's type key gone, loading keeps a single BassBooster module and logs the
		// parse error naming the preset.
		PlayerPrefs.DeleteKey("preset_4_module_0_type");
		loaded = Preset.LoadPreset(4);
		Assert.Equal(EffectRack.ModuleType.BassBooster, loaded.modules.Single().type);
		Assert.Contains("Error parsing module #0 in preset 'Mine'", log);
		preset.DeletePreset();
		Assert.Null(Preset.LoadPreset(4));
		// Deleting the preset must also remove the module value keys, not only make LoadPreset
		// return null.
		Assert.Equal(-1f, PlayerPrefs.GetFloat("preset_4_module_1_value_1", -1f));
	}

	[Fact]
	public void MasterVolumeAndPanCurve()
	{
		host.rack.ClearRack();
		float[] buffer = { 0.1f, 0.1f };
		// Volume dragged to full with pan at 50 halves the left channel and leaves the right at
		// full gain: 0.1 becomes about 0.274 and 0.547.
		Do("drag MasterVolume 0 100", "drag MasterPan 0 50");
		host.rack.ApplyEffectsToBuffer(ref buffer);
		float full = 19f / (MathF.Sqrt(20f) - 1f) * 0.1f;
		Assert.Equal(full / 2, buffer[0], 3);
		Assert.Equal(full, buffer[1], 3);
		buffer = new[] { 0.1f, 0.1f };
		// Dragging volume 200 down must silence both channels whatever the pan.
		Do("drag MasterVolume 0 -200", "doubleclick MasterPan");
		host.rack.ApplyEffectsToBuffer(ref buffer);
		Assert.Equal(new[] { 0f, 0f }, buffer);
	}

	[Fact]
	public void ExportedWavHasAStereo16BitHeaderAndClampedSamples()
	{
		Open(Wav(unique + ".wav", 1, 440, 0.9f));
		Do("drag GainBooster(Clone)/gain 0 100", "click Track3/Body", "click Save", "click SaveDialog(Clone)/Save", "wait 1");
		byte[] wav = File.ReadAllBytes(Host.exportFolder + unique + ".wav");
		// Offsets 0, 8, 12 and 36 hold the RIFF, WAVE, fmt and data tags of a 44-byte PCM header.
		// The byte rate is 44100 * 2 channels * 2 bytes = 176400.
		Assert.Equal("RIFFWAVEfmt data", string.Concat(new[] { 0, 8, 12, 36 }.Select(i => System.Text.Encoding.ASCII.GetString(wav, i, 4))));
		Assert.Equal(new[] { wav.Length - 8, 16, 44100, 176400, wav.Length - 44 }, new[] { 4, 16, 24, 28, 40 }.Select(i => BitConverter.ToInt32(wav, i)));
		Assert.Equal(new short[] { 1, 2, 4, 16 }, new[] { 20, 22, 32, 34 }.Select(i => BitConverter.ToInt16(wav, i)));
		short[] data = Enumerable.Range(0, (wav.Length - 44) / 2).Select(i => BitConverter.ToInt16(wav, 44 + 2 * i)).ToArray();
		// A 0.9 sine pushed through a gain boost must peak at exactly ±32439, never beyond it.
		Assert.Equal(32439, data.Max());
		Assert.Equal(-32439, data.Min());
	}

	[Fact]
	public void MonoClipIsProcessedAndExportedAsStereo()
	{
		string mono = Path.Combine(folder, unique + ".wav");
		using (NAudio.Wave.WaveFileWriter writer = new NAudio.Wave.WaveFileWriter(mono, new NAudio.Wave.WaveFormat(44100, 16, 1)))
			writer.WriteSamples(Enumerable.Range(0, 44101).Select(i => 0.3f * MathF.Sin(i * 0.06f)).ToArray(), 0, 44101);
		Open(mono);
		Do("click Track3/Body", "wait 0.2");
		Assert.Equal(44101, host.rack.ApplyEffectsToClip().samples);
		Do("click Save", "click SaveDialog(Clone)/Save", "wait 1");
		// The 44101 mono frames must come out as 44101 stereo frames of 4 bytes each after the
		// 44-byte header.
		Assert.Equal(44 + 44101 * 4, new FileInfo(Host.exportFolder + unique + ".wav").Length);
		NoExceptions();
	}

	[Fact]
	public void ExportFailuresCloseTheProgressWithoutALocation()
	{
		string gone = Wav(unique + ".wav", 0.5f);
		Open(gone);
		// The first failure deletes the source under an open track. The second puts a folder at
		// the export path. Either must close the progress popup and show no location popup.
		File.Delete(gone);
		Do("click Track3/Body", "click Save", "click SaveDialog(Clone)/Save", "wait 1");
		Assert.Null(GameObject.Find("Progress(Clone)"));
		Wav(unique + ".wav", 0.5f);
		string blocked = Directory.CreateDirectory(Host.exportFolder + unique + ".wav").FullName;
		Do("click Save", "click SaveDialog(Clone)/Save", "wait 1");
		Directory.Delete(blocked);
		Assert.Null(GameObject.Find("Progress(Clone)"));
		Assert.Null(GameObject.Find("LocationPopup(Clone)"));
	}

	[Fact]
	public void SaveIsDisabledWhenTheSizeReachesTheFreeSpace()
	{
		Do("wait 0.2", "click Save");
		// A 250 MB size must disable the Save collider, so the click leaves the dialog open and
		// starts no export.
		Find<UISaveFileDialog>("SaveDialog(Clone)").SetLabelValue(250f);
		Assert.False(Find<Collider>("SaveDialog(Clone)/Save").enabled);
		Do("click SaveDialog(Clone)/Save", "wait 1");
		Assert.NotNull(GameObject.Find("SaveDialog(Clone)"));
		Assert.Null(GameObject.Find("Progress(Clone)"));
		Assert.Equal("250 MB", Text("Size"));
	}

	[Fact]
	public void ProgressPopupRunsOnShowOnceOpenedAndNotWhenClosed()
	{
		UILoadingProgress popup = NGUITools.AddChild(host.player.dialog_root, host.player.loadProgress_prefab).GetComponent<UILoadingProgress>();
		int shown = 0;
		// onShow must run exactly once while the popup is open, and Close must remove the popup.
		popup.onShow = new System.Collections.Generic.List<EventDelegate> { new EventDelegate(() => shown++) };
		Do("wait 0.5");
		popup.Close();
		Do("wait 0.5");
		Assert.Equal(1, shown);
		Assert.Null(GameObject.Find("Progress(Clone)"));
	}

	[Fact]
	public void KnobMapsValueToAngleAndDragsByMode()
	{
		UIKnob knob = host.rack.ui_master_pan;
		Do("drag MasterPan 0 100");
		Assert.Equal(1f, knob.value);
		// Dragging 100 up drives the value to its top of 1 and turns the foreground to -135
		// degrees.
		Assert.Equal(-135f, knob.foreground.localRotation.eulerAngles.z);
		knob.dragType = UIKnob.DragType.Horizontal;
		// In Horizontal mode a vertical drag is ignored, while 100 to the left moves the value
		// from 1 to 0.5.
		Do("drag MasterPan 0 -100");
		Assert.Equal(1f, knob.value);
		Do("drag MasterPan -100 0");
		Assert.Equal(0.5f, knob.value);
		knob.dragType = UIKnob.DragType.Angular;
		Do("drag MasterPan 1 1");
		// In Angular mode these drags set the value from the pointer's angle over a 270-degree
		// range; the second is clamped at 0.
		Assert.Equal(180f / 270f, knob.value, 3);
		Do("drag MasterPan -1 -5");
		Assert.Equal(0f, knob.value);
	}

	[Fact]
	public void FileDialogListsFoldersAndSmallWavAndMp3Files()
	{
		Directory.CreateDirectory(Path.Combine(folder, "sub"));
		Directory.CreateDirectory(Path.Combine(folder, ".hidden"));
		Wav("a.wav", 0.1f);
		foreach (string name in new[] { "b.mp3", "c.txt", "d.WAV" }) File.WriteAllText(Path.Combine(folder, name), "");
		// The hidden folder, the txt file, the upper-case .WAV and a file of 38000001 bytes must
		// all be left out of the list.
		using (FileStream big = File.Create(Path.Combine(folder, "big.wav"))) big.SetLength(38000001);
		Open(folder);
		string[] entries = GameObject.Find("FileDialog(Clone)/Scroll/Grid").GetComponentsInChildren<UIButton>().Select(b => b.name).ToArray();
		string up = Path.GetDirectoryName(folder) + "/";
		// Entries are sorted by length and then text so the check does not depend on the grid's
		// order.
		Assert.Equal(new[] { up, folder + "/sub", folder + "/a.wav", folder + "/b.mp3" }, entries.OrderBy(e => e.Length).ThenBy(e => e));
		Assert.Equal("..", GameObject.Find(up).GetComponentsInChildren<UILabel>()[0].text);
		Do("click " + up, "click /");
		// At the root no parent entry labelled .. is shown.
		Assert.DoesNotContain("..", GameObject.Find("FileDialog(Clone)").GetComponentsInChildren<UILabel>().Select(l => l.text));
	}
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using NAudio.Wave;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts the example's scene with its own PlayerPrefs folder and removes what it exported.</summary>
public abstract class SceneTest : IDisposable
{
	protected readonly string folder = Directory.CreateDirectory("/tmp/musicplayer" + Guid.NewGuid().ToString("N").Substring(0, 8)).FullName;
	/// <summary>A name no export has taken yet.</summary>
	protected string unique { get { return Path.GetFileName(folder); } }
	readonly string[] exportsBefore = Directory.Exists(Host.exportFolder) ? Directory.GetFiles(Host.exportFolder) : new string[0];
	protected readonly List<string> log = new List<string>();
	protected Host host;

	protected SceneTest()
	{
		Application.logMessageReceived += Log;
		host = Host.Start(folder);
	}

	void Log(string text, string stack, LogType type) { log.Add(type == LogType.Log ? text : type + ": " + text); }

	public void Dispose()
	{
		Application.logMessageReceived -= Log;
		foreach (string file in Directory.GetFiles(Host.exportFolder).Except(exportsBefore)) File.Delete(file);
		Directory.Delete(folder, true);
	}

	/// <summary>Runs the lines as typed into the example; returns what they print.</summary>
	protected string Do(params string[] lines)
	{
		return string.Join("\n", lines.Select(l => host.Do(l)).Where(o => o != ""));
	}

	protected void Restart() { host = Host.Start(folder); }

	protected static T Find<T>(string name) { return GameObject.Find(name).GetComponent<T>(); }
	protected static string Text(string name) { return Find<UILabel>(name).text; }
	protected AudioSource source { get { return host.player.GetComponent<AudioSource>(); } }
	protected string[] Rows() { return host.player.tracks.Select(t => t.ui_title.text + " " + t.ui_duration.text).ToArray(); }
	protected string[] Rack() { return host.rack.modules.Select(m => m.type.ToString()).ToArray(); }
	protected void NoExceptions() { Assert.DoesNotContain(log, l => l.StartsWith("Exception")); }

	/// <summary>A 16-bit stereo WAV: a sine of the given frequency, the right channel at rightScale of the left.</summary>
	protected string Wav(string name, float seconds, float frequency = 440f, float amplitude = 0.3f, float rightScale = 1f)
	{
		string path = Path.Combine(folder, name);
		int frames = (int)(seconds * 44100);
		float[] samples = new float[frames * 2];
		for (int i = 0; i < frames; i++)
		{
			samples[2 * i] = amplitude * MathF.Sin(2 * MathF.PI * frequency * i / 44100f);
			samples[2 * i + 1] = rightScale * samples[2 * i];
		}
		using (WaveFileWriter writer = new WaveFileWriter(path, new WaveFormat(44100, 16, 2))) writer.WriteSamples(samples, 0, samples.Length);
		return path;
	}

	/// <summary>Opens a file through the file dialog, walking down from the root as a user clicks.</summary>
	protected void Open(string path)
	{
		Do("click Open");
		string at = "";
		foreach (string part in path.Split('/', StringSplitOptions.RemoveEmptyEntries))
			Do("click " + (at += "/" + part));
		Do("wait 0.5");
	}
}

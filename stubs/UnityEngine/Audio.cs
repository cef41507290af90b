// Stand-in for the Unity engine's audio: no device, so the samples go nowhere, but clips, playback
// and OnAudioFilterRead processing are real. WWW reads local files and decodes WAV (NAudio.Core)
// and MP3 (NLayer).
using System;
using System.IO;
using System.Linq;
using NAudio.Wave;
using NLayer;

namespace UnityEngine
{
	public static class AudioSettings
	{
		/// <summary>
		/// In this stub the rate is always 44100 and the DSP buffer always 1024 × 4, whereas Unity
		/// reports the output device's settings.
		/// </summary>
		public static int outputSampleRate { get { return 44100; } }
		public static void GetDSPBufferSize(out int bufferLength, out int numBuffers) { bufferLength = 1024; numBuffers = 4; }
	}

	public enum AudioType { UNKNOWN, MPEG, WAV }

	public class AudioClip : Object
	{
		float[] data;
		public int samples { get; private set; }
		public int channels { get; private set; }
		public int frequency { get; private set; }
		public float length { get { return samples / (float)frequency; } }
		/// <summary>
		/// Always true in this stub; in Unity a clip that is still loading reports false.
		/// </summary>
		public bool isReadyToPlay { get { return true; } }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool _3D, bool stream)
		{
			return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency, data = new float[lengthSamples * channels] };
		}

		/// <summary>Interleaved samples from a frame offset; a read past the end wraps to the start.</summary>
		public bool GetData(float[] buffer, int offsetSamples)
		{
			for (int i = 0; i < buffer.Length; i++) buffer[i] = data[(offsetSamples * channels + i) % data.Length];
			return true;
		}

		public bool SetData(float[] buffer, int offsetSamples)
		{
			for (int i = 0; i < buffer.Length; i++) data[(offsetSamples * channels + i) % data.Length] = buffer[i];
			return true;
		}
	}

	public class AudioSource : Behaviour
	{
		public const int blockFrames = 1024;
		AudioClip _clip;
		int frame;
		public float volume = 1f;
		public bool isPlaying { get; private set; }

		public AudioClip clip { get { return _clip; } set { Stop(); _clip = value; } }
		public float time
		{
			get { return _clip ? frame / (float)_clip.frequency : 0f; }
			set { if (_clip) frame = (int)(value * _clip.frequency); }
		}

		public void Play() { if (_clip) isPlaying = true; }
		public void Stop() { isPlaying = false; frame = 0; }

		/// <summary>Reads the next blocks of the clip as stereo and passes them to every OnAudioFilterRead on this object.</summary>
		internal void Advance(float seconds)
		{
			if (!isPlaying) return;
			int end = frame + (int)(seconds * _clip.frequency);
			float[] source = new float[blockFrames * _clip.channels];
			while (isPlaying && frame < end)
			{
				int count = Math.Min(blockFrames, _clip.samples - frame);
				float[] block = new float[blockFrames * 2];
				_clip.GetData(source, frame);
				for (int i = 0; i < count; i++)
				{
					block[2 * i] = source[i * _clip.channels];
					block[2 * i + 1] = source[i * _clip.channels + _clip.channels - 1];
				}
				foreach (Behaviour b in gameObject.components.OfType<Behaviour>().ToArray())
					Engine.Call(b, "OnAudioFilterRead", block, 2);
				frame += count;
				if (frame >= _clip.samples) Stop();
			}
		}
	}

	public class WaitForEndOfFrame { }

	/// <summary>Reads "file:" URLs (any number of slashes); anything else, or a missing file, sets error.</summary>
	public class WWW
	{
		readonly string path;
		public string error { get; private set; }
		public float progress { get; private set; }

		public WWW(string url)
		{
			// Only file: URLs are read in this stub, and the file itself is read only when
			// GetAudioClip runs; Unity's WWW also downloads over HTTP.
			if (!url.StartsWith("file:/")) { error = "Malformed URL: " + url; return; }
			path = "/" + url.Substring(5).TrimStart('/');
			if (!File.Exists(path)) { error = "Couldn't open file " + path; return; }
			progress = 1f;
		}

		public AudioClip GetAudioClip(bool threeD, bool stream, AudioType audioType)
		{
			string name = Path.GetFileNameWithoutExtension(path);
			if (audioType == AudioType.WAV)
			{
				using (WaveFileReader reader = new WaveFileReader(path))
					return Decode(name, reader.ToSampleProvider(), reader.WaveFormat.Channels, reader.WaveFormat.SampleRate);
			}
			if (audioType == AudioType.MPEG)
			{
				using (MpegFile mp3 = new MpegFile(path))
					return Decode(name, new Mp3Samples(mp3), mp3.Channels, mp3.SampleRate);
			}
			Debug.LogError("Unsupported audio type: " + path);
			return null;
		}

		static AudioClip Decode(string name, ISampleProvider provider, int channels, int frequency)
		{
			MemoryStream all = new MemoryStream();
			float[] buffer = new float[8192];
			int read;
			while ((read = provider.Read(buffer, 0, buffer.Length)) > 0)
				all.Write(System.Runtime.InteropServices.MemoryMarshal.AsBytes(buffer.AsSpan(0, read)));
			float[] samples = System.Runtime.InteropServices.MemoryMarshal.Cast<byte, float>(all.ToArray().AsSpan()).ToArray();
			AudioClip clip = AudioClip.Create(name, samples.Length / channels, channels, frequency, false, false);
			clip.SetData(samples, 0);
			return clip;
		}

		class Mp3Samples : ISampleProvider
		{
			readonly MpegFile file;
			public Mp3Samples(MpegFile file) { this.file = file; }
			public WaveFormat WaveFormat { get { return WaveFormat.CreateIeeeFloatWaveFormat(file.SampleRate, file.Channels); } }
			public int Read(float[] buffer, int offset, int count) { return file.ReadSamples(buffer, offset, count); }
		}
	}
}

/*
 * Exports the player's current track, with the effect rack applied, as a 16-bit stereo WAV file in
 * a fixed folder. Save opens a size dialog, and its save handler pauses playback and picks a free
 * file name. Tracks with a file path are reloaded non-streamed by coroutine before saving.
 * SaveAudioFileRoutine writes a placeholder header, streams the clip through the effects into the
 * file in blocks, then rewrites the header with the real length. A progress popup, when its prefab
 * is set, reports status and can show the saved path.
 */
using System;
using System.IO;
using UnityEngine;


public class WavExporter : MonoBehaviour
{
    /// <summary>
    /// Size of the header WriteHeader writes: 12 RIFF bytes, 24 fmt bytes and 8 data-chunk bytes.
    /// </summary>
    private const int headerSize = 44;
    /// <summary>
    /// Interleaved values read per block from the source clip; the last block may be shorter.
    /// </summary>
    private const int bufferSize = 2048;
	private const string export_filename = "music_maximized";
    /// <summary>
    /// Sample rate for the header, taken from the clip before the first header write.
    /// </summary>
    private int pintOutputRate;

	public UIButton mSave;
    public GameObject playb;
    public GameObject saveDialog_prefab;
    public GameObject dialog_root;
    public GameObject loadProgress_prefab;
    public GameObject saveLocation_prefab;

    /// <summary>
    /// Shared by WriteHeader and ConvertAndWrite; opened in SaveAudioFileRoutine and closed after
    /// the final header rewrite.
    /// </summary>
    FileStream fileStream;
    /// <summary>
    /// Stays null when loadProgress_prefab is unset, so each use checks it first.
    /// </summary>
    UILoadingProgress progress_dialog;
    UITextPopup saveLocationPopup;

	// Use this for initialization
	void Start () {

		EventDelegate.Add(mSave.onClick, delegate
		{
			ShowDialog();
		});
	}

    public void ShowDialog()
    {
        // Only the size is passed, so the default free of 200 MB applies and estimates of 200 MB
        // or more disable Save.
        UISaveFileDialog dialog = NGUITools.AddChild(dialog_root, saveDialog_prefab).GetComponent<UISaveFileDialog>();
        dialog.SetLabelValue(GetEstimatedWavSizeMB(GetComponent<AudioSource>().clip));
		EventDelegate.Add(dialog.mSave.onClick, delegate
		{
			SaveCurrentTrack();
		});
    }

    void ShowLoadProgressPopup(string path)
    {
        progress_dialog = NGUITools.AddChild(dialog_root, loadProgress_prefab).GetComponent<UILoadingProgress>();
        if (saveLocation_prefab)
        {
            // When onCancel fires, a text popup shows the saved path; CloseProgressWithoutLocation
            // clears this handler so failed saves show none.
            EventDelegate.Add(progress_dialog.onCancel, delegate
            {
                saveLocationPopup = NGUITools.AddChild(dialog_root, saveLocation_prefab).GetComponent<UITextPopup>();
                saveLocationPopup.SetMessage(path);
            });
        }
    }

    void SaveCurrentTrack()
    {
        Player player = GetComponent<Player>();
		if (GetComponent<AudioSource>().isPlaying) {
			player.PlayPause();
		}
        playb.GetComponent<UIToggle>().Set(true);

        Track track = player.tracks[player.trackIndex];
        // The clip name is cleaned into a file name; if /sdcard/Music/My_Song.wav exists,
        // My_Song_1.wav, My_Song_2.wav and so on are tried until one is free.
        string path = SearchRootPath() + CorrecTrackName(track.clip.name) + ".wav";
        int i = 1;
        while (File.Exists(path))
        {
            path = SearchRootPath() + CorrecTrackName(track.clip.name) + "_" + i + ".wav";
            i++;
        }
        if (loadProgress_prefab)
        {
            ShowLoadProgressPopup(path);
        }
        if (progress_dialog)
        {
            progress_dialog.SetMessage("Reloading audio");
        }
        // An empty path means the clip is saved as it is in memory; otherwise the file is loaded
        // again first.
        if (track.path == string.Empty)
        {
            SaveAudioClip(track.clip, path);
        }
        else
        {
            StartCoroutine(LoadAudioClipNotStreamedAndStartSaving(track.path, path));
        }

    }

    System.Collections.IEnumerator LoadAudioClipNotStreamedAndStartSaving(string original_path, string save_path)
    {
        WWW www = new WWW("file: //" + original_path);

        yield return www;
        if (www.error != null)
        {
            Debug.Log(www.error);
            www = new WWW("file://" + original_path);
            yield return www;
            if (www.error != null)
            {
                Debug.Log(www.error);
                www = new WWW("file:///" + original_path);
                yield return www;
                if (www.error != null)
                {
                    Debug.Log(www.error);
                }
            }
        }

        AudioType audio_type;
        // The type comes from the text after the last dot: "song.MP3" gives MPEG, an unknown
        // extension gives UNKNOWN.
        string[] split = original_path.Split('.');
        switch (split[split.Length - 1].ToLower())
        {
            case "mp3":
                audio_type = AudioType.MPEG;
                break;
            case "wav":
                audio_type = AudioType.WAV;
                break;
            default:
                audio_type = AudioType.UNKNOWN;
                break;
        }
        if (www.error == null)
        {
            // Requests a 2D, non-streamed clip, so its samples can be read with GetData.
            AudioClip clip = www.GetAudioClip(false, false, audio_type);
            while (www.progress < 1)
            {
                if ((int)(www.progress * 1000) % 10 == 0)
                {
                    yield return null;
                }
            }
            // Waits one frame at a time until the clip has loaded before any samples are read.
            while (!clip.isReadyToPlay)
                yield return null;
           
            
            if(progress_dialog) 
            {
                progress_dialog.SetMessage("Start saving");
            }
            SaveAudioClip(clip, save_path);
        }
        else
        {
            Debug.Log(www.error);
            // Every URL failed, so the popup closes without offering a save location.
            CloseProgressWithoutLocation();
        }
    }

    void SaveAudioClip(AudioClip clip, string path) {
        if (GetComponent<AudioSource>().isPlaying) {
            GetComponent<Player>().PlayPause();
        }
        // Playback is paused through Player and the source stopped before the writing coroutine
        // starts.
        GetComponent<AudioSource>().Stop();
        StartCoroutine(SaveAudioFileRoutine(clip, path));
    }

    System.Collections.IEnumerator SaveAudioFileRoutine(AudioClip clip, string path)
    {
        Debug.Log("Export to wav started: " + path);
        if (progress_dialog)
            progress_dialog.SetMessage(path.Substring(path.Length - 10));
        EffectRack rack = GetComponent<EffectRack>();
        pintOutputRate = clip.frequency;
        try
        {
            fileStream = new FileStream(path, FileMode.Create);
            // Length 0 gives a placeholder header; it is rewritten once the real file length is
            // known.
            WriteHeader();
        }
        catch (Exception e)
        {
            // If opening the file or writing the header fails, the popup closes without a location
            // and the routine ends.
            Debug.LogException(e);
            CloseProgressWithoutLocation();
            yield break;
        }
        int position = 0;
        // Counts interleaved values, so a stereo clip of 1000 frames gives 2000.
        int total = clip.samples * clip.channels;
        while (position < total)
        {
            
            float[] buffer;
            // The last block holds only what remains: with a total of 5000, blocks of 2048, 2048
            // and 904 are read.
            if (position > total - WavExporter.bufferSize)
            {
                buffer = new float[total - position];
            }
            else {
                buffer = new float[WavExporter.bufferSize];
            }
            // GetData takes an offset in frames, so the interleaved position is divided by the
            // channel count.
            clip.GetData(buffer, position / clip.channels);
            // A mono clip is written as stereo, as the header says, both channels the same.
            if (clip.channels == 1)
            {
                // Each mono value is written twice: j / 2 maps indices 0 and 1 to value 0, and 2
                // and 3 to value 1.
                float[] stereo = new float[buffer.Length * 2];
                for (int j = 0; j < stereo.Length; j++)
                    stereo[j] = buffer[j / 2];
                buffer = stereo;
            }
            // Effects change the block, stereo by now, before conversion, so the file holds the
            // processed sound.
            rack.ApplyEffectsToBuffer(ref buffer);
            ConvertAndWrite(buffer);
            // Advances by a full block even after a shorter last one, which pushes position past
            // total and ends the loop.
            position += WavExporter.bufferSize;
            // Reports only when the per-mille value is a multiple of 20: total 204800 and position
            // 8192 give 40, so "4%" is shown.
            if (progress_dialog && (int)(1000f * position / total) % 20 == 0) { 
                 progress_dialog.SetMessage( ( 100f*position / total).ToString("0") + "%");
            }
            // Position moves in steps of 2048, so a frame is yielded after every 40th block (81920
            // values).
            if (position % (WavExporter.bufferSize * 40) == 0)
                yield return null;
        }
        // This length includes the 44-byte header; WriteHeader subtracts 8 and 44 from it for the
        // two size fields.
        long filesize = fileStream.Length;
        fileStream.Position = 0;
        WriteHeader(filesize);
        if (fileStream != null)
            fileStream.Close();
        if (progress_dialog)
        {
            progress_dialog.Close();
        }
        Debug.Log("Export to wav completed!");
        yield return null;
    }

    /// <summary>
    /// Nothing was saved, so the popup closes without showing the save location.
    /// </summary>
    void CloseProgressWithoutLocation()
    {
        if (progress_dialog)
        {
            progress_dialog.onCancel.Clear();
            progress_dialog.Close();
        }
    }

    void ConvertAndWrite(float[] dataSource)
    {
        Int16[] intData = new Int16[dataSource.Length * 2];
        Byte[] bytesData = new Byte[dataSource.Length * 2];
        int rescaleFactor = Int16.MaxValue; //to convert float to Int16    

        for (int i = 0; i < dataSource.Length; i++)
        {
            // Clamped to ±0.99 before scaling: 1.0 gives 32439, -1.0 gives -32439 and 0.5 gives
            // 16383.
            intData[i] = (short)(Mathf.Clamp(dataSource[i], -0.99f, 0.99f) * rescaleFactor);
            byte[] byteArr = System.BitConverter.GetBytes(intData[i]);
            // Two bytes per value at offset i * 2 match the 16-bit samples the header declares.
            byteArr.CopyTo(bytesData, i * 2);
        }


        fileStream.Write(bytesData, 0, bytesData.Length);
    }

    private void WriteHeader(long length = 0)
    {
        // Seeks to the start, so the placeholder and the final header both land at offset 0.
        fileStream.Seek(0, SeekOrigin.Begin);

        Byte[] riff = System.Text.Encoding.UTF8.GetBytes("RIFF");
        fileStream.Write(riff, 0, 4);

        // File length minus the 8 bytes of "RIFF" and this field; BitConverter returns 8 bytes for
        // a long, and only the first 4 are written.
        Byte[] chunkSize = System.BitConverter.GetBytes(length - 8);
        fileStream.Write(chunkSize, 0, 4);

        Byte[] wave = System.Text.Encoding.UTF8.GetBytes("WAVE");
        fileStream.Write(wave, 0, 4);

        Byte[] fmt = System.Text.Encoding.UTF8.GetBytes("fmt ");
        fileStream.Write(fmt, 0, 4);

        Byte[] subChunk1 = System.BitConverter.GetBytes(16);
        fileStream.Write(subChunk1, 0, 4);
        UInt16 one = 1;

        // Stereo, to match the mono-to-stereo expansion in SaveAudioFileRoutine.
        UInt16 channels = 2;

        // Format code 1 is uncompressed PCM.
        Byte[] audioFormat = System.BitConverter.GetBytes(one);
        fileStream.Write(audioFormat, 0, 2);

        Byte[] numChannels = System.BitConverter.GetBytes(channels);
        fileStream.Write(numChannels, 0, 2);

        Byte[] sampleRate = System.BitConverter.GetBytes(pintOutputRate);
        fileStream.Write(sampleRate, 0, 4);

        // At 44100 Hz this is 44100 × 4 = 176400 bytes per second.
        Byte[] byteRate = System.BitConverter.GetBytes(pintOutputRate * 4);
        // sampleRate * bytesPerSample * number of channels
        fileStream.Write(byteRate, 0, 4);

        // Bytes per frame: 2 channels of 2 bytes each.
        UInt16 blockAlign = 4;
        fileStream.Write(System.BitConverter.GetBytes(blockAlign), 0, 2);

        UInt16 bps = 16;
        Byte[] bitsPerSample = System.BitConverter.GetBytes(bps);
        fileStream.Write(bitsPerSample, 0, 2);

        Byte[] datastring = System.Text.Encoding.UTF8.GetBytes("data");
        fileStream.Write(datastring, 0, 4);

        // Everything after the 44-byte header: a file of 1,000,044 bytes gives 1,000,000.
        Byte[] subChunk2 = System.BitConverter.GetBytes(length - headerSize);
        fileStream.Write(subChunk2, 0, 4);
    }

    public float GetEstimatedWavSizeMB(AudioClip clip)
    {
        // Reads the AudioSource's clip at 2 bytes per value: 3,000,000 frames in stereo give
        // 6,000,000 bytes, about 5.72 MB.
        return (GetComponent<AudioSource>().clip.samples * GetComponent<AudioSource>().clip.channels * 2.0f / 1024.0f / 1024.0f);
    }

    string SearchRootPath()
    {
        // Ends in a slash, so callers append the file name directly.
        return "/sdcard/Music/";
    }

    string CorrecTrackName(string name) {
        // Strips \ / : * ? ! " < > | and turns each space into an underscore, so "My Song?"
        // becomes "My_Song".
        System.Text.RegularExpressions.Regex rgx = new System.Text.RegularExpressions.Regex("[\\\\/:*?!\"<>|]");
        name = rgx.Replace(name, string.Empty);
        rgx = new System.Text.RegularExpressions.Regex(" ");
        return rgx.Replace(name, "_");
    }
}

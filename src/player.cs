/*
 * Runs a playlist player: built-in clips and audio files loaded from disk become rows in an NGUI
 * grid, and selecting a row puts its clip on this object's AudioSource. Play state travels through
 * the PlayerPrefs key "play". PlayPause, LoadTrack, resetslider and OnApplicationPause write it,
 * and Update compares it with the cached field p each frame, calling toPlay or toStop on a change.
 * Keys "plist" plus a clip index remember whether each built-in clip is shown (1) or deleted (2)
 * across runs. Grid changes set updateScrollView, which Update turns into a relayout two frames
 * later.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;
using System.IO;
using System.Text.RegularExpressions;

public class Player : MonoBehaviour
{
	private const string tempMP3filename = "temp.mp3";
	private const string tempWAVfilename = "temp.wav";
	public UIButton ui_play;
	public UILabel ui_currentTime;
	public UILabel ui_totalTime;
	public UISlider ui_progress;
	public UIGrid grid;
	public UIScrollView scroll;
	public UIWidget dummy;
	public GameObject trackPrefab;

	private string fakename;
	private float fakeduration;

	[HideInInspector]
	public List<Track> tracks;
	[HideInInspector]
	public int trackIndex;

	public UIButton ui_open;
	public GameObject fileDialog_prefab;
	public GameObject dialog_root;
	public GameObject loadProgress_prefab;
	UILoadingProgress progress_dialog;

	bool playing;
	float currentTime;
	float totalTime;
	int updateScrollView;
	int tracksToAdd;
	/// <summary>
	/// Last "play" value acted on; Update reacts only when the stored value differs from it.
	/// </summary>
	int p;
	public AudioClip[] test_clip;

	void Start()
	{

		PlayerPrefs.SetInt ("load", 0);
		p = 0;
		PlayerPrefs.SetInt ("play", p);
		for (int i = 0; i < test_clip.Length; i++) {
			// 0 means never stored, so a first run shows every built-in clip, while clips marked 2
			// by DeleteTrack stay hidden.
			if (PlayerPrefs.GetInt ("plist" + i, 0) == 0) {
				PlayerPrefs.SetInt ("plist" + i, 1);
			}
		}
		Invoke ("resetslider", 0.1f);

		EventDelegate.Add(ui_play.onClick, delegate(){
			PlayPause();
		});

		if(ui_progress)
		EventDelegate.Add(ui_progress.onChange, delegate(){
			SeekTo(ui_progress.value * totalTime);
		});

		if(ui_open)
		EventDelegate.Add(ui_open.onClick, delegate(){
			PlayerPrefs.SetInt ("load", 1);
			ShowOpenFileDialog();
		});

		grid.cellWidth = scroll.GetComponent<UIPanel>().width;
		// Rows span the scroll panel's width and keep the prefab's aspect ratio.
		grid.cellHeight = grid.cellWidth/trackPrefab.GetComponent<UIWidget>().aspectRatio;

		tracks = new List<Track>();

		for (int i = 0; i < test_clip.Length; i++) {
			if (PlayerPrefs.GetInt ("plist" + i, 0) == 1) {
				AddTrack (test_clip [i], string.Empty, test_clip [i].name, test_clip [i].length);
				UpdateAddButtonAnchor();
				updateScrollView = 1;
			}
		
		}
		// With every built-in clip deleted the list is empty and nothing is loaded.
		if (tracks.Count > 0) {
			fakeduration = tracks[0].clip.length;
			LoadTrack(tracks[0], false, fakeduration);
		}
	}

	private void resetslider()
	{

		GameObject.Find ("Slider").GetComponent<UISlider> ().value = 0.1f;
		GameObject.Find ("Slider").GetComponent<UISlider> ().value = 0f;
		GetComponent<Camera>().GetComponent<AudioSource> ().Play ();
		ui_play.GetComponent<UIToggle> ().Set (false);
		Debug.Log(GetComponent<AudioSource> ().volume);
		GetComponent<AudioSource> ().volume = 1.00f;
		// Records whether the source is playing in both p and "play", so Update sees no mismatch
		// and doesn't toggle playback right after startup.
		if (GetComponent<AudioSource> ().clip) {
			if (GetComponent<AudioSource> ().isPlaying) {
				p = 1;
			} else {
				p = 0;
			}

		}
		PlayerPrefs.SetInt ("play", p);

	
	}
	private void AddTrack(AudioClip clip, string path, string trackname, float trackduration)
	{

		UpdateTrackGONames ();
		Track new_track =	NGUITools.AddChild(grid.gameObject, trackPrefab).GetComponent<Track>();
		new_track.clip = clip;
		new_track.path = path;
		new_track.ui_title.text = trackname;
		Debug.Log ("trackDuartion: " + trackduration + "clip.lenght: " + clip.length);
		new_track.ui_duration.text = TimeTotSring(trackduration);

		// Names follow list position; UpdateTrackGONames renumbers them because deletions leave
		// gaps.
		new_track.name="Track"+tracks.Count;

		UIWidget w = new_track.GetComponent<UIWidget>();
		// Stretches the row from the scroll view's left edge to its right; top and bottom stay
		// unanchored so the grid sets the row's vertical position.
		w.leftAnchor.target = scroll.transform;
		w.leftAnchor.Set(0f, 0);
		w.rightAnchor.target = scroll.transform;
		w.rightAnchor.Set(1f, 0);
		w.topAnchor.target = null;
		w.bottomAnchor.target = null;
		w.ResetAnchors();
		w.UpdateAnchors();

		new_track.ui_body.GetComponent<UIDragScrollView>().scrollView = scroll;
	
		EventDelegate.Add(new_track.ui_body.onClick, delegate(){
			// The closure keeps this call's duration, which LoadTrack uses as totalTime.
			LoadTrack(new_track, true, trackduration);

		});
		
		EventDelegate.Add(new_track.ui_delete.onClick, delegate(){
			DeleteTrack(new_track);
		});
		
		tracks.Add(new_track);
		UpdateAddButtonAnchor();
		updateScrollView = 1;
	}

	void UpdateAddButtonAnchor()
	{
		UIWidget b = ui_open.GetComponent<UIWidget>();
		
		// With no rows the add button sits 30 units below the top of the scroll view's parent;
		// otherwise it sits 30 units below the last row and moves into the grid.
		if(tracks.Count==0)
		{
			b.topAnchor.target = scroll.transform.parent;
			b.topAnchor.Set(1f, -30f);
		}
		else
		{
			b.topAnchor.target = tracks[tracks.Count-1].transform;
			b.topAnchor.Set(0f, -30f);
			b.transform.parent=grid.transform;
		}
		
		b.ResetAnchors();
		b.UpdateAnchors();
	}

	void UpdateTrackGONames()
	{
		for(int i=0; i<tracks.Count; i++)
		{
			tracks[i].name="Track"+i;
		}
	}

	void DeleteTrack(Track track)
	{

		int k = 0; 
		for (int i = 0; i < test_clip.Length; i++) {
			Debug.Log(test_clip[i].name);
			// Built-in clips are matched by title, and marking one with 2 keeps it out of the list
			// on later starts; loaded files match no entry and are only removed.
			if (track.ui_title.text==test_clip[i].name) {
				k=k+1;
				Debug.Log(k);
				PlayerPrefs.SetInt("plist"+i, 2);
				break;
			}

		}
		UpdateTrackGONames();

		// Deleting the selected row also clears the clip, so Update stops syncing play state until
		// another track is loaded.
		if(tracks.IndexOf(track) == trackIndex) {
			PlayPause();
			GetComponent<AudioSource> ().clip = null;
			currentTime = totalTime = 0;
		}
		// Rows below a deleted one move up, the selected one too.
		if(tracks.IndexOf(track) < trackIndex)
			trackIndex--;

		Destroy(track.gameObject);
		tracks.Remove(track);

		UpdateAddButtonAnchor();
		updateScrollView = 1;
	}

	void LoadTrack(Track track, bool play, float duration)
	{
		if(trackIndex >= 0 & trackIndex < tracks.Count) {
			tracks[trackIndex].SetSelected(false);

		}
		track.SetSelected(true);
		trackIndex = tracks.IndexOf(track);

		//output to player
		GetComponent<AudioSource>().clip = track.clip;
		currentTime = 0;

		//guistuff
		if(ui_currentTime)
			ui_currentTime.text = TimeTotSring(currentTime);

		if(ui_progress)
			ui_progress.value = 0;

		totalTime =duration;
		
		if(ui_totalTime)
			ui_totalTime.text = TimeTotSring(totalTime);
		if (play) {
			// Setting p to 0 while storing 1 forces a mismatch, so the next Update calls toPlay
			// even if "play" was already 1, and playback starts from currentTime, which is 0 here.
			p=0;
			PlayerPrefs.SetInt ("play", 1);
				}
			



	}
	
	void ShowOpenFileDialog()
	{
		UIOpenFileDialog fileDialog = NGUITools.AddChild(dialog_root, fileDialog_prefab).GetComponent<UIOpenFileDialog>();
		
		EventDelegate.Add(fileDialog.onFileSelected, delegate(){
			
			if(loadProgress_prefab)
				ShowLoadProgressPopup(fileDialog.filePath);
			
			tracksToAdd = 1;
			LoadAudioFile(fileDialog.filePath);

		});
		PlayerPrefs.SetInt ("load", 0);

	}

	void ShowLoadProgressPopup(string path)
	{

		progress_dialog = NGUITools.AddChild(dialog_root, loadProgress_prefab).GetComponent<UILoadingProgress>();
	}

	void Update () 
	{
		if(GetComponent<AudioSource>().isPlaying)
		{
			//update current time
			currentTime = GetComponent<AudioSource>().time;
			
			//display current time in gui
			if(ui_currentTime)
				ui_currentTime.text = TimeTotSring(currentTime);

			//set the slider
			if(ui_progress)
				ui_progress.value = currentTime/totalTime;
		}

		//hack to update scrollview once tracks are added/deleted
		//updating it once didn't seem to work
		if(updateScrollView==1)
			updateScrollView += 1;
		else if(updateScrollView==2)
		{
			grid.Reposition();
			scroll.ResetPosition();
			scroll.UpdateScrollbars();
			updateScrollView = 0;
		}
		if (GetComponent<AudioSource>().clip) {
			if (p != PlayerPrefs.GetInt ("play")) { 
				if (PlayerPrefs.GetInt ("play") == 0) {
					toStop();
				} else {
					toPlay();
				}
				p = PlayerPrefs.GetInt ("play");
				Debug.Log(p);
			}
		}
	}

	void OnApplicationPause (bool pauseStatus) {
		// Going to the background saves whether audio was playing and stops it; returning resumes
		// only if it was playing then.
		if (pauseStatus)
			PlayerPrefs.SetInt ("was_playing", GetComponent<AudioSource> ().isPlaying ? 1 : 0);
		if (pauseStatus && GetComponent<AudioSource> ().isPlaying) {
			PlayerPrefs.SetInt ("play", 0);
		}

		if (!pauseStatus && PlayerPrefs.GetInt ("was_playing") == 1) {
			PlayerPrefs.SetInt ("play", 1);
		}
	}


	public void PlayPause()
	{
		if(GetComponent<AudioSource>().clip)
			PlayerPrefs.SetInt ("play", (PlayerPrefs.GetInt ("play")+1)%2);
	}

	void toPlay()
	{
	
		// Restores the position from currentTime, which Update keeps while playing and SeekTo
		// sets.
		GetComponent<AudioSource>().time = currentTime;
		GetComponent<AudioSource>().Play();
		ui_play.GetComponent<UIToggle> ().Set (false);
	
	}

	void toStop()
	{		
		ui_play.GetComponent<UIButton> ().SetState (UIButtonColor.State.Pressed, true);
		// The toggle is on while stopped and off while playing.
		ui_play.GetComponent<UIToggle> ().Set (true);
		GetComponent<AudioSource>().Stop();

	}

	void SeekTo(float time)
	{
		if(!GetComponent<AudioSource>().clip || time>totalTime)
			return;

		// A slider value within 0.1 seconds of the source's position only updates the label and
		// leaves playback where it is.
		if(Mathf.Abs (time - GetComponent<AudioSource>().time)>0.1f)
		{
			currentTime = time;
			GetComponent<AudioSource>().time = time;
		}

		if(ui_currentTime)
			ui_currentTime.text = TimeTotSring(time);
	}
	
	string TimeTotSring(float time)
	{
		// For 3725 seconds: hour 1, min 62 - 60 = 2, sec 3725 - 120 - 3600 = 5, giving "1:02:05";
		// under an hour the hour part is dropped, so 75 gives "01:15".
		int hour = (int)(time/3600);
		int min = (int)(time/60) - hour*60;
		int sec = (int)time - min*60 - hour*3600;
		
		string s="";
		if(hour>0) s+= hour+":";
		
		s += String.Format("{0:D2}:", min);
		s += String.Format("{0:D2}", sec);
		
		return s;
	}

	public void LoadAudioFile(string path)
	{
		StartCoroutine(LoadAudioFileCoroutine(path, false));

		PlayerPrefs.SetInt ("load", 0);

	}
	IEnumerator LoadAudioFileCoroutine(string path, bool toDeleteOldFile)
	{
		//get the stream
		WWW www = new WWW("file: //" + path);
		Debug.Log ("StartCoroutine in Path: " + path);
		yield return www;

		if(www.error != null) 
		{
			Debug.Log("file:// " + www.error);
			www = new WWW("file://" + path);
			
			yield return www;
			if(www.error != null) 
			{
				Debug.Log("file:/// "+ www.error);
					www = new WWW("file:///" + path);	
				yield return www;
					if(www.error != null){
					Debug.Log("end "+www.error);
					}
			}
		}
		
		//detect file type

		AudioType type = AudioType.UNKNOWN;
		// The extension after the last dot picks the decoder, ignoring case: "Song.MP3" gives
		// MPEG, and anything but mp3 or wav is UNKNOWN.
		switch(path.Substring(path.LastIndexOf(".")+1).ToLower())
		{
		case "mp3":
			type = AudioType.MPEG;
			break;
		case "wav":
			type = AudioType.WAV;
			break;
		default:
			type = AudioType.UNKNOWN;
			break;
		}
		if (www.error == null) {
			// The clip is requested as non-3D and streamed; the loop below waits for download
			// progress to reach 1 before the clip is used.
			AudioClip clip = www.GetAudioClip (false, true, type);

			//for larger files, wait until the clip loads and try again
			while (www.progress < 1) {

				if ((int)(www.progress * 1000) % 10 == 0) {
					yield return null;
				}

			}

			//if successful
			if (www.progress == 1) {
				// For "/music/song.mp3", start is 7 and the name is "song".
				int start = path.LastIndexOf ("/") + 1;

				Debug.Log ("Clip loaded, adding track #" + tracks.Count);
				// The clip and row take the file's name without its extension, and the clip's
				// own length.
				clip.name = path.Substring (start, path.LastIndexOf (".") - start);
				AddTrack (clip, path, clip.name, clip.length);
            
				//delete file if needed
				if (toDeleteOldFile)
					if (File.Exists (path))
						File.Delete (path);
            
				Debug.Log ("temp file was deleted: " + !File.Exists (path));
				clip = null;
            
				Resources.UnloadUnusedAssets ();
            
				// tracksToAdd counts files still pending; the popup closes and the layout
				// refreshes once it reaches zero.
				tracksToAdd--;
				if (tracksToAdd <= 0) {
					if (progress_dialog)
						progress_dialog.Close ();
                
					UpdateAddButtonAnchor ();
					updateScrollView = 1;
				}
			}
		}
		else {
			Debug.Log(www.error);
			// A file that can't be read is no longer pending, and the popup closes after the last.
			tracksToAdd--;
			if (tracksToAdd <= 0 && progress_dialog)
				progress_dialog.Close ();
		}
	}

	string CorrecTrackName(string name)
	{
		// Strips the characters \ / : * ? ! " < > | and then turns spaces into underscores, so "my
		// song?.mp3" becomes "my_song.mp3".
		Regex regex = new Regex(@"[\\/:*?!""<>|]"); 
		name = regex.Replace (name, string.Empty);
		
		regex = new Regex(" "); 
		return regex.Replace (name, "_");

	}

}

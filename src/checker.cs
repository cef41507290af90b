/*
 * Each click flips the PlayerPrefs integer under key s between 0 and 1; a missing key reads as 0.
 */
using UnityEngine;

public class checker : MonoBehaviour {

    public string s;

	// Use this for initialization
	void Start () {
	
	}

    void OnClick()
    {
        PlayerPrefs.SetInt(s, (PlayerPrefs.GetInt(s) + 1) % 2);
        Debug.Log("sss");
    }
}

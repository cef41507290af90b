/*
 * Activates every object in objects once, delay seconds after Start.
 */
using UnityEngine;

public class Enabler : MonoBehaviour {
	public GameObject[] objects;
	public float delay = 0.01f;

	// Use this for initialization
	void Start () {
		Invoke ("EnableButtons",delay);
	}

	void EnableButtons(){
		foreach(GameObject o in objects){
			o.SetActive(true);
		}
	}
}

/*
 * Each click flips the first child's UIWidget between hidden and fully visible; any alpha above
 * 0.1 counts as shown and becomes 0.
 */
using UnityEngine;

public class Tutor_Follow : MonoBehaviour {

	// Use this for initialization
	void Start () {
        
	}

    public void OnClick()
    {
        if (transform.GetChild(0).gameObject.GetComponent<UIWidget>().alpha > 0.1f)
            transform.GetChild(0).gameObject.GetComponent<UIWidget>().alpha = 0;
        else
            transform.GetChild(0).gameObject.GetComponent<UIWidget>().alpha = 1;
    }
}

using UnityEngine;

public class UISliderDefaultPosition : MonoBehaviour {


    public UISlider slider;
    public float default_value = 0.5f;
	// Use this for initialization
	void Start () {
        // Setting a different value first and then the default 0.1 s later forces a change, so
        // listeners see the default once; below it near the top, where above would clamp to 1.
        slider.value = default_value + (default_value > 0.9f ? -0.1f : 0.1f);
        Invoke("SetDefault", 0.1f);
	}

    void SetDefault()
    {
        slider.value = default_value;
        Debug.Log("Setting default value" + default_value);
    }

    void OnDoubleClick() { 
       slider.value = default_value;
    }
}

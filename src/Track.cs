/*
 * Holds one list entry's label and button widgets, its audio clip and its path; SetSelected swaps
 * the body sprite to show selection.
 */
using UnityEngine;

public class Track : MonoBehaviour
{

    public UILabel ui_title;
    public UILabel ui_duration;
    public UIButton ui_body;
    public UIButton ui_delete;

    public AudioClip clip;
    public string path;

    public void SetSelected(bool selected)
    {
        ui_body.normalSprite = selected ? "item-selected" : "item-normal";
    }
}

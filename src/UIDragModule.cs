/*
 * Forwards NGUI press and drag events to listeners set in the inspector, storing pressed and delta
 * first so the listeners can read them; NGUI sends these events only to objects with a collider,
 * hence the required BoxCollider.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(BoxCollider))]
public class UIDragModule : MonoBehaviour
{

    public List<EventDelegate> onPress;
    public List<EventDelegate> onDrag;


    [HideInInspector]
    public bool pressed;

    [HideInInspector]
    public Vector2 delta;

    void Start()
    {
        pressed = false;
        delta = new Vector2(0, 0);
    }

    void OnPress(bool pressed)
    {
        this.pressed = pressed;
        EventDelegate.Execute(onPress);
    }

    void OnDrag(Vector2 delta)
    {
        this.delta = delta;
        EventDelegate.Execute(onDrag);

    }

}

/*
 * A rotary knob whose value in 0..1 maps linearly onto a rotation of the foreground between
 * min_angle and max_angle. The value changes by vertical, horizontal or angular drag and returns
 * to default_value on a double click. Every value assignment, including the one in Start, rotates
 * the knob and runs OnValueChange.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIKnob : MonoBehaviour
{

    public List<EventDelegate> OnValueChange = new List<EventDelegate>();

    public Transform foreground;


    [Range(0f, 1f)]
    public float collider_scale = 1.0f;

    [Range(0f, 1f)]
    public float default_value = 0.0f;


    public float min_angle = -135;
    public float max_angle = 135;

    public float dragSens = .005f;

    float _value = 0;

    public enum DragType
    {
        Vertical,
        Horizontal,
        Angular
    }

    public DragType dragType;

    float _angle = 0;
    Vector2 localOffset;

    void Start()
    {
        SphereCollider col = NGUITools.AddMissingComponent<SphereCollider>(gameObject);
        // The click area's radius is half the sprite width times collider_scale, so a width of 200
        // and a scale of 0.9 give 90.
        col.radius = foreground.GetComponent<UISprite>().width / 2f * collider_scale;
        value = default_value;
    }

    public float value
    {
        set
        {
            _value = Mathf.Clamp01(value);
            // With the default range of -135 to 135, value 0.5 gives angle 0 and value 1 gives
            // 135.
            angle = min_angle + (max_angle - min_angle) * _value;
            Notify();
        }

        get
        {
            return _value;
        }
    }

    float angle
    {
        get
        {
            return _angle;
        }
        set
        {
            _angle = value;
            Quaternion rot = new Quaternion();
            // Z is negated, so a larger angle turns the knob clockwise on screen.
            rot.eulerAngles = new Vector3(0, 0, -_angle);
            foreground.transform.localRotation = rot;
        }
    }

    void OnDrag(Vector2 delta)
    {
        switch (dragType)
        {
            case DragType.Vertical:
            default:
                // Each pixel adds dragSens: a 100-pixel upward drag at 0.005 adds 0.5, and the
                // setter clamps the result.
                value += dragSens * delta.y;
                break;

            case DragType.Horizontal:
                value += dragSens * delta.x;
                break;

            case DragType.Angular:
                // The angle comes from the drag accumulated since the press, not from the knob
                // centre. Rad2Deg converts radians to degrees: an offset of (1, 1) gives 45
                // degrees, so the value is (45+135)/270 ≈ 0.67.
                localOffset += delta;
                float ang = Mathf.Rad2Deg * Mathf.Atan2(localOffset.x, localOffset.y);
                // Atan2(x, y) measures from straight up toward +x; angles beyond the range are
                // clamped, so 170 degrees gives value 1.
                value = (Mathf.Clamp(ang, min_angle, max_angle) - min_angle) / (max_angle - min_angle);
                break;
        }
    }

    void OnPress(bool down)
    {
        if (dragType == DragType.Angular && down)
        {
            localOffset = new Vector2(0f, 0f);
        }
    }

    void OnDoubleClick()
    {
        //Knob coming back to defaulte value after double press
        value = default_value;
    }

    //Method for external use to reset the knob	 
    public void SetToDefaultValue()
    {
        value = default_value;
    }

    void Notify()
    {
        if (EventDelegate.IsValid(OnValueChange))
        {
            EventDelegate.Execute(OnValueChange);
        }
    }
}

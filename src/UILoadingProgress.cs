/*
 * A modal loading indicator. Start anchors the background to the first UI root, pushes a
 * back-button action with an empty body, and runs onShow when the opening scale tween ends. Close
 * reverses the tween and pops that action, then runs onCancel and destroys the object.
 */
using UnityEngine;
using System.Collections.Generic;

public class UILoadingProgress: MonoBehaviour
{

    public TweenRotation progress;
    public UIButton mBackgroud;
    public UILabel label;
    public List<EventDelegate> onShow;
    public List<EventDelegate> onCancel;

    void Start()
    {
        mBackgroud.GetComponent<UIWidget>().SetAnchor(UIRoot.list[0].transform);
       
        BackButton.AddAction(delegate
        {
        });

        TweenScale ts = this.GetComponent<TweenScale>();
        EventDelegate.Set(ts.onFinished, delegate
        {
            EventDelegate.Execute(onShow);
        });

    }

    public void SetMessage(string text)
    {
        // Without a label the message is only logged, not shown.
        if (!label)
        {
            Debug.Log("Secondary label not assigned");
            return;
        }
        label.enabled = true;
        label.text = text;

    }

    public void Close()
    {
        OnCancel();
    }

    void OnCancel()
    {
        TweenScale ts = this.GetComponent<TweenScale>();
        GameObject go = this.gameObject;
        // The onCancel listeners run and the object is destroyed only after the reverse scale
        // tween ends; Set drops the onShow handler that Start put there.
        EventDelegate.Set(ts.onFinished, delegate
        {
            EventDelegate.Execute(onCancel);
            Destroy(go);
        });
        BackButton.RemoveLastAction();
        ts.PlayReverse();
    }

}

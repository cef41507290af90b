/*
 * Shows a message that closes on a click on its body or background or on the back button. Every
 * route reaches OnCancel, which plays the TweenScale in reverse and destroys the object when the
 * tween ends. SetMessage only sets the label.
 */
using UnityEngine;



public class UITextPopup : MonoBehaviour {



    public UILabel mTextLabel;
    public UIButton mBody;
    public UIButton mBackgroud;
    bool closing;



    // Use this for initialization
    void Start()
    {

        mBackgroud.GetComponent<UIWidget>().SetAnchor(UIRoot.list[0].transform);
        EventDelegate.Add(mBody.onClick, delegate
        {
            Close();
        });
        EventDelegate.Add(mBackgroud.onClick, delegate
        {
            Close();
        });

        BackButton.AddAction(delegate
        {
            Close();
        });
    }

    public void SetMessage(string text)
    {
        mTextLabel.text = text;
    }

    public void Close()
    {
        OnCancel();
    }

    void OnCancel()
    {
        // A second close while the reverse tween plays would pop another screen's back action.
        if (closing)
            return;
        closing = true;
        TweenScale scaler = GetComponent<TweenScale>();
        GameObject go = gameObject;
        EventDelegate.Add(scaler.onFinished, delegate
        {
            Destroy(go);
        });
        // Assumes the action added in Start is still the last one registered.
        BackButton.RemoveLastAction();
        scaler.PlayReverse();
    }


}

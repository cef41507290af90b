/*
 * A pop-up list of module buttons: a click stores the button's index in position, runs
 * OnItemClick, then closes the dialog. The cancel button, the background and the back button also
 * close it. Closing pops the back action pushed in Start and destroys the object when the reverse
 * scale tween ends.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIModuleDialog : MonoBehaviour
{

    public List<EventDelegate> OnItemClick = new List<EventDelegate>();
    public UIButton[] mButtons;
    public UIButton mCancel;
    public UIButton mBackgroud;

    [HideInInspector]
    public int position;
    bool closing;

    void Start()
    {
        // -1 means no button was chosen; listeners read position while OnItemClick runs.
        position = -1;
        for (int i = 0; i < mButtons.Length; i++)
        {
            int index = i; // C# closure issues
            EventDelegate.Add(mButtons[i].onClick, delegate
                {
                    OnClickModule(index);
                });
        }

        mBackgroud.GetComponent<UITexture>().SetAnchor(UIRoot.list[0].transform);

        if (mCancel != null)
        {
            EventDelegate.Add(mCancel.onClick, delegate
                {
                    OnCancel();
                });
        }

        EventDelegate.Add(mBackgroud.onClick, delegate
        {
            OnCancel();
        });

        BackButton.AddAction(delegate
        {
            OnCancel();
        });
    }

    void OnClickModule(int position)
    {
        this.position = position;
        // Listeners run before the close starts, while position still holds the clicked index.
        EventDelegate.Execute(OnItemClick);
        OnCancel();
    }

    void OnCancel()
    {
        // A second close while the reverse tween plays would pop another screen's back action.
        if (closing)
            return;
        closing = true;
        TweenScale ts = this.GetComponent<TweenScale>();
        GameObject go = this.gameObject;
        EventDelegate.Add(ts.onFinished, delegate
        {
            Destroy(go);
        });
        BackButton.RemoveLastAction();
        ts.PlayReverse();
    }


}

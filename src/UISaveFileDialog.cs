/*
 * Runs a save dialog that shows sizes and closes by one path. Start routes the Save, Cancel and
 * background buttons and a back-button action to OnCancel. OnCancel plays the TweenScale in
 * reverse and destroys the dialog when the tween ends. The real saving is added to mSave by
 * whoever opens the dialog.
 */
using UnityEngine;



public class UISaveFileDialog : MonoBehaviour {


    public UIButton mSave;
    public UIButton mCancel;
    public UIButton mBackgroud;

    public UILabel mSize;
    public UILabel mFree;
    bool closing;




	// Use this for initialization
	void Start () {
        // Save also closes the dialog; the save work is a separate handler on the same button.
        EventDelegate.Add(mSave.onClick, delegate
        {
            OnCancel();
        });

        // Anchors the background to the first UIRoot, so UIRoot.list must not be empty here.
        mBackgroud.GetComponent<UIWidget>().SetAnchor(UIRoot.list[0].transform);
        if (mCancel!=null)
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

    public void SetLabelValue(float size, float free=200f) {

        mSize.text = string.Format("{0:G4}"+" MB", size);
        if (mFree) mFree.text = string.Format("{0:G4}" + " MB", free);
        // A free value of 0 or less skips the check; size 250 with free 200 disables Save and its
        // collider.
        if (free > 0 & size >= free)
        {
            mSave.state = UIButtonColor.State.Disabled;
            mSave.GetComponent<Collider>().enabled = false;
        }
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
        // Assumes this dialog's action is still the last one on the back-button stack.
        BackButton.RemoveLastAction();
        scaler.PlayReverse();
    }
}

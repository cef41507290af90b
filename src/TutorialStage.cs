/*
 * Shows one tutorial step. StartStage shows the label and its first child sprite and, after a
 * short delay, places a ring and a sliding arrow at arrowAnchor. SkipStage fades them out and then
 * runs onStageFinished. Some steps are recognised by their GameObject name and also change other
 * scene objects.
 */
using UnityEngine;
using System.Collections.Generic;

public class TutorialStage : MonoBehaviour
{
    public UILabel stageLabel;
    public UISprite arrow;
    public UITexture ring;
    public Transform arrowAnchor;
    public List<EventDelegate> onStageFinished;
    public GameObject additionalGO;
    public Vector3 offset;

    TweenPosition tp;

    public void Start()
    {
    }

    public void StartStage()
    {
        if (additionalGO)
        {
            additionalGO.GetComponent<UIToggle>().Set(true);
        }
        // Stage4 needs additionalGO to be set; it updates the tagged scroll view and sets its
        // tagged scrollbar to value 1.
        if (gameObject.name == "Stage4")
        {
            additionalGO.GetComponent<UIToggle>().Set(true);
            GameObject.FindGameObjectWithTag("scrollView").GetComponent<UIScrollView>().UpdatePosition();
            GameObject.FindGameObjectWithTag("ForTutorialSBar").GetComponent<UIScrollBar>().value = 1;
        }


        // Overrides the toggle that the first check above just turned on.
        if (gameObject.name == "Stage6" && additionalGO)
            additionalGO.GetComponent<UIToggle>().Set(false);

        // Stage7 and Stage11 select presets 0 and 1 on the PresetController of the object named
        // Camera.
        if (gameObject.name == "Stage7")
        {
            PresetController.current = 0;
            GameObject.Find("Camera").GetComponent<PresetController>().SetPreset();
        }

        if (gameObject.name == "Stage11")
        {
            PresetController.current = 1;
            GameObject.Find("Camera").GetComponent<PresetController>().SetPreset();
        }

        // Invoke finds the method by name, so renaming SetArrowPosition stops the arrow from
        // appearing.
        Invoke("SetArrowPosition", 0.05f);

        stageLabel.enabled = true;
        stageLabel.transform.GetChild(0).GetComponent<UISprite>().enabled = true;
    }

    void SetArrowPosition()
    {
        if (arrow)
        {
            ring.transform.position = arrowAnchor.position;
            ring.enabled = true;

            arrow.transform.position = arrowAnchor.position;
            tp = arrow.GetComponent<TweenPosition>();
            // The tween runs from offset away back to the anchor, so the arrow slides in along
            // offset.
            tp.from = arrow.transform.localPosition + offset;
            tp.to = arrow.transform.localPosition;
            arrow.enabled = true;
            arrow.GetComponent<TweenAlpha>().PlayForward();
        }

    }

    public void SkipStage()
    {
        TweenAlpha ta = stageLabel.GetComponent<TweenAlpha>();

        // Everything below runs when the label's reverse fade ends; alpha is reset to 1 so the
        // label is opaque the next time the stage is shown.
        EventDelegate.Set(ta.onFinished, delegate
        {
            stageLabel.enabled = false;
            stageLabel.transform.GetChild(0).GetComponent<UISprite>().enabled = false;
            stageLabel.alpha = 1;
            if (additionalGO)
                additionalGO.GetComponent<UIToggle>().Set(false);
            if (EventDelegate.IsValid(onStageFinished))
                EventDelegate.Execute(onStageFinished);
        });
        ta.PlayReverse();

        if (arrow)
        {
            arrow.GetComponent<TweenAlpha>().PlayReverse();
        }

		if (ring) {
			ring.enabled = false;
		}

    }

}

/*
 * Runs a step-by-step tutorial over the TutorialStage array, and shows it on startup unless the
 * player turned that off. StartTutorial wires the main, skip and back buttons, then starts stage
 * 0. Each advance first replaces the current stage's onStageFinished handler and then asks that
 * stage to fade out with SkipStage, so the next stage starts only when the fade ends. Skip jumps
 * straight to the last stage, and a click on the last stage calls EndTutorial, which hides the
 * panel and records that the tutorial was shown.
 */
using UnityEngine;

public class Tutorial : MonoBehaviour
{

    public UIButton startButton;
    public UIButton mainButton;
    public UIButton skipButton;
    public UIButton infoButton;
    public UIButton ui_play;

	public UIToggle showOnStart;

    public TutorialStage[] stages;

	/// <summary>
	/// Static, so it outlives this component and stops a later Start in the same run from reopening
	/// the tutorial.
	/// </summary>
	static bool  wasShown = false;
    int currentStage;

    UIPanel panel;

    void Start()
    {
        panel = GetComponent<UIPanel>();
        panel.enabled = false;
        mainButton.GetComponent<BoxCollider>().enabled = false;
        skipButton.gameObject.SetActive(false);
		showOnStart.gameObject.SetActive(false);

        EventDelegate.Set(startButton.onClick, delegate
        {
            startButton.transform.parent.transform.parent.GetComponent<Tutor_Follow>().OnClick();
            StartTutorial();
        });

		EventDelegate.Add (showOnStart.onChange, delegate {
			PlayerPrefs.SetInt("show_tutorial_on_startup", showOnStart.value ? 1 : 0);
		});

		// A missing key counts as 1, so the tutorial shows on first launch; the toggle is then set
		// to the stored choice.
		bool show = PlayerPrefs.GetInt ("show_tutorial_on_startup", 1) == 1;
		Debug.Log ("show_tutorial_on_startup = " + show);
		showOnStart.startsActive = showOnStart.value = show;
		if (show && !wasShown) 
		{
			StartTutorial ();
		} 
		else if (!wasShown && show) 
		{
			StartTutorial ();
		}

    }

    public void StartTutorial()
    {
        mainButton.GetComponent<BoxCollider>().enabled = true;
        skipButton.gameObject.SetActive(true);
		showOnStart.gameObject.SetActive(true);

        EventDelegate.Set(mainButton.onClick, delegate
        {
            NextStage();
        });

        EventDelegate.Set(skipButton.onClick, delegate
        {
            // Set replaces whatever handler the current stage had, so a skip takes over from a
            // pending advance and the fade ends on the last stage.
            EventDelegate.Set(stages[currentStage].onStageFinished, delegate
            {
                currentStage = stages.Length - 1;
                stages[currentStage].StartStage();
                skipButton.gameObject.SetActive(false);
				showOnStart.gameObject.SetActive(false);
            });
            stages[currentStage].SkipStage();
        });

        BackButton.AddAction(delegate
        {
            NextStage();
        });

        panel.enabled = true;

        currentStage = 0;
        stages[currentStage].StartStage();
    }

    void NextStage()
    {
        // Before the last stage starts, skip and the startup toggle are hidden, as there is
        // nothing left to skip.
        if (currentStage == stages.Length - 2)
        {
            skipButton.gameObject.SetActive(false);
			showOnStart.gameObject.SetActive(false);
        }

        if (currentStage == stages.Length - 1)
        {
            EventDelegate.Set(stages[currentStage].onStageFinished, delegate
            {
                EndTutorial();
            });
        }
        else
        {
            EventDelegate.Set(stages[currentStage].onStageFinished, delegate
            {
                currentStage++;
                stages[currentStage].StartStage();
            });
        }
        stages[currentStage].SkipStage();
    }

    void EndTutorial()
    {
        BackButton.RemoveLastAction();

		wasShown = true;
        panel.enabled = false;
        mainButton.GetComponent<BoxCollider>().enabled = false;
    }
}

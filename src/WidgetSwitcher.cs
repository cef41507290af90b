/*
 * Shows one of two widgets according to the toggle: on shows widget2 and hides widget1, off does
 * the reverse. Start leaves widget2 hidden and widget1 unchanged until the toggle first changes.
 */
using UnityEngine;

public class WidgetSwitcher : MonoBehaviour
{
    public UIToggle toggle;
    public UIWidget widget1;
    public UIWidget widget2;
	// Use this for initialization
	void Start () {
        EventDelegate.Add(toggle.onChange, delegate
       {
           if (toggle.value)
           {
               widget1.alpha = 0;
               widget2.alpha = 1;
           }
           else
           {
               widget1.alpha = 1;
               widget2.alpha = 0;
           }
       });
        widget2.alpha = 1;
        widget2.alpha = 0;
	}    
}

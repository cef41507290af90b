using UnityEngine;

/// <summary>
/// Helpers for buttons built at run time. There is no analytics service here: the analytics call
/// is a plain stand-in that logs the event.
/// </summary>
public static class Tools {
	public static void ResetColorParametrs(UIButton button) {
		button.SetState(UIButtonColor.State.Normal, true);
	}

	public static void AMAnaliticsListenOnClickEvent(UIButton button, string name) {
		Debug.Log("Analytics event: click " + name);
	}
}

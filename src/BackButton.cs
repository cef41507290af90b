using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Holds what the back key should do now, newest last. When the back key (Escape) is pressed the
/// newest action runs; the action itself removes its entry with RemoveLastAction.
/// </summary>
public class BackButton : MonoBehaviour {
	public delegate void Action();

	static List<Action> actions = new List<Action>();

	public static void AddAction(Action action) {
		actions.Add(action);
	}

	public static void RemoveLastAction() {
		if (actions.Count > 0)
			actions.RemoveAt(actions.Count - 1);
	}

	void Update() {
		if (Input.GetKeyDown(KeyCode.Escape) && actions.Count > 0) {
			actions[actions.Count - 1]();
		}
	}
}

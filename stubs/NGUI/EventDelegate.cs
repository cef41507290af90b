// Stand-in for NGUI's EventDelegate and NGUITools: written from what src/ calls.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class EventDelegate
{
	public delegate void Callback();

	readonly Callback callback;
	readonly MonoBehaviour target;
	readonly string methodName;

	public EventDelegate(Callback call) { callback = call; }
	/// <summary>The method is looked up by name when it runs, private ones included.</summary>
	public EventDelegate(MonoBehaviour target, string methodName) { this.target = target; this.methodName = methodName; }

	public bool isValid { get { return callback != null || (target && methodName != null); } }

	public void Execute()
	{
		if (callback != null) callback();
		else if (target) Engine.Method(target.GetType(), methodName, 0).Invoke(target, null);
	}

	public static EventDelegate Add(List<EventDelegate> list, Callback callback)
	{
		EventDelegate d = new EventDelegate(callback);
		list.Add(d);
		return d;
	}

	public static void Set(List<EventDelegate> list, Callback callback)
	{
		list.Clear();
		Add(list, callback);
	}

	/// <summary>Runs a copy of the list, so a list changed while it runs is safe.</summary>
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		foreach (EventDelegate d in list.ToArray())
		{
			try { d.Execute(); }
			catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
		}
	}

	public static bool IsValid(List<EventDelegate> list)
	{
		return list != null && list.Exists(d => d.isValid);
	}
}

public static class NGUITools
{
	public static GameObject AddChild(GameObject parent)
	{
		GameObject go = new GameObject();
		go.transform.parent = parent.transform;
		return go;
	}

	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = Object.Instantiate(prefab);
		go.transform.parent = parent.transform;
		return go;
	}

	public static T AddMissingComponent<T>(GameObject go) where T : Component
	{
		return go.GetComponent<T>() ?? go.AddComponent<T>();
	}
}

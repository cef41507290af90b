// Stand-in for the Unity engine's player loop: a small driver that the example host and the tests
// call. Time is simulated (a fixed step a frame), so a run is repeatable.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		public const float step = 0.02f;
		internal class Invocation { public MonoBehaviour target; public string method; public float due; }
		internal class Routine { public MonoBehaviour owner; public IEnumerator body; public int frame; }

		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Behaviour> behaviours = new List<Behaviour>();
		internal static List<Object> pendingDestroy = new List<Object>();
		internal static List<Invocation> invokes = new List<Invocation>();
		internal static List<Routine> coroutines = new List<Routine>();

		/// <summary>Drops the whole scene and the engine's state, as a new process would start.</summary>
		public static void Reset()
		{
			objects.Clear(); behaviours.Clear(); pendingDestroy.Clear(); invokes.Clear(); coroutines.Clear();
			Time.time = 0; Time.frameCount = 0;
			Input.held.Clear(); Input.down.Clear();
			PlayerPrefs.Load();
		}

		/// <summary>Runs one frame: Start, Update, audio, LateUpdate, due Invokes and coroutines, then destroys.</summary>
		public static void Frame()
		{
			Time.time += step;
			Time.frameCount++;
			StartPending();
			foreach (Behaviour b in Live()) if (b.started) Call(b, "Update");
			foreach (AudioSource s in Live().OfType<AudioSource>()) Guard(() => s.Advance(step));
			foreach (Behaviour b in Live()) if (b.started) Call(b, "LateUpdate");
			foreach (Invocation i in invokes.Where(i => i.due <= Time.time).ToArray())
			{
				invokes.Remove(i);
				if (i.target) Call(i.target, i.method);
			}
			foreach (Routine r in coroutines.ToArray())
			{
				if (!r.owner || !r.owner.gameObject.activeInHierarchy) { coroutines.Remove(r); continue; }
				if (r.frame == Time.frameCount) continue;
				Guard(() => { if (!r.body.MoveNext()) coroutines.Remove(r); });
			}
			foreach (Object o in pendingDestroy.ToArray()) DestroyNow(o);
			pendingDestroy.Clear();
		}

		/// <summary>Starts the live behaviours that have not started; true when there were any.</summary>
		public static bool StartPending()
		{
			Behaviour[] pending = Live().Where(b => !b.started).ToArray();
			foreach (Behaviour b in pending) { b.started = true; Call(b, "Start"); }
			return pending.Length > 0;
		}

		public static void Run(float seconds)
		{
			for (float t = 0; t < seconds - step / 2; t += step) Frame();
		}

		/// <summary>Keys held down and pressed for one frame.</summary>
		public static void Press(params KeyCode[] keys)
		{
			Input.held.UnionWith(keys);
			Input.down.UnionWith(keys);
			Frame();
			Input.held.Clear();
			Input.down.Clear();
		}

		/// <summary>The app goes to the background (true) or comes back (false).</summary>
		public static void ApplicationPause(bool paused)
		{
			foreach (Behaviour b in Live()) Call(b, "OnApplicationPause", paused);
		}

		static Behaviour[] Live()
		{
			return behaviours.Where(b => b && b.enabled && b.gameObject.activeInHierarchy).ToArray();
		}

		static void DestroyNow(Object o)
		{
			if (!o) return;
			if (o is GameObject go)
			{
				foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
				foreach (Behaviour b in go.components.OfType<Behaviour>().ToArray()) DestroyNow(b);
				if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
				objects.Remove(go);
			}
			else if (o is Component c)
			{
				if (c is Behaviour b) { Call(b, "OnDestroy"); behaviours.Remove(b); }
				c.gameObject.components.Remove(c);
			}
			o.destroyed = true;
		}

		/// <summary>Calls a message method by name, as Unity does; an exception is logged and the loop goes on.</summary>
		internal static void Call(Behaviour target, string name, params object[] args)
		{
			MethodInfo m = Method(target.GetType(), name, args.Length);
			if (m != null) Guard(() => m.Invoke(target, args));
		}

		static Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
		internal static MethodInfo Method(Type type, string name, int parameters)
		{
			if (methods.TryGetValue((type, name, parameters), out MethodInfo found)) return found;
			for (Type t = type; t != null && found == null; t = t.BaseType)
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == name && x.GetParameters().Length == parameters);
			return methods[(type, name, parameters)] = found;
		}

		internal static void Guard(Action action)
		{
			try { action(); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
			catch (Exception e) { Debug.LogException(e); }
		}
	}

	public static class Time
	{
		public static float time;
		public static int frameCount;
	}
}

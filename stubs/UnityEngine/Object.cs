// Stand-in for the Unity engine's object model (Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform): written from what src/ calls, not Unity itself. Runs headless.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		string _name = "";
		internal bool destroyed;

		public virtual string name { get { return _name; } set { _name = value; } }

		public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }
		public static bool operator ==(Object a, Object b)
		{
			bool aNull = !a, bNull = !b;
			if (aNull || bNull) return aNull == bNull;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return o is Object other && this == other; }
		public override int GetHashCode() { return base.GetHashCode(); }

		/// <summary>Takes effect at the end of the frame, as in Unity.</summary>
		public static void Destroy(Object o) { if (o) Engine.pendingDestroy.Add(o); }

		/// <summary>A prefab is rebuilt by its recipe, so the copy's references point inside the copy.</summary>
		public static T Instantiate<T>(T original) where T : Object
		{
			// Unlike Unity, which clones the object with its current field values, this stub
			// builds the copy by running the prefab's recipe again. State changed on the original
			// after it was built is therefore not carried over. The copy keeps the recipe so that
			// it can be copied in turn.
			GameObject source = original as GameObject ?? (original as Component).gameObject;
			GameObject copy = source.recipe();
			copy.recipe = source.recipe;
			copy.name = source.name + "(Clone)";
			return original is GameObject ? copy as T : copy.GetComponent(original.GetType()) as T;
		}
	}

	public class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal Func<GameObject> recipe;
		bool active = true;
		public string tag = "Untagged";
		public Transform transform { get; private set; }

		public GameObject() : this("GameObject") { }
		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform();
			transform.go = this;
			components.Add(transform);
			Engine.objects.Add(this);
		}

		/// <summary>Builds a prefab: an inactive object outside the scene, copied by running the recipe again.</summary>
		public static GameObject Prefab(Func<GameObject> recipe)
		{
			GameObject go = recipe();
			go.recipe = recipe;
			go.SetActive(false);
			foreach (Transform t in go.GetComponentsInChildren<Transform>(true))
			{
				Engine.objects.Remove(t.gameObject);
				Engine.behaviours.RemoveAll(b => b.gameObject == t.gameObject);
			}
			return go;
		}

		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		public void SetActive(bool value)
		{
			active = value;
			WakeTree();
		}

		/// <summary>Awakes every behaviour of this active object and its children that has not been awoken.</summary>
		internal void WakeTree()
		{
			if (activeInHierarchy)
				foreach (Transform t in GetComponentsInChildren<Transform>()) t.gameObject.Wake();
		}

		internal void Wake()
		{
			foreach (Component c in components.ToArray())
				if (c is Behaviour b && !b.awoken && activeInHierarchy) { b.awoken = true; Engine.Call(b, "Awake"); }
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.go = this;
			// Unity's serializer leaves public lists, arrays and strings non-null.
			foreach (FieldInfo f in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
				if (f.GetValue(c) == null)
				{
					if (f.FieldType == typeof(string)) f.SetValue(c, "");
					else if (f.FieldType.IsArray) f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
					else if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(f.FieldType));
				}
			components.Add(c);
			if (c is Behaviour b) Engine.behaviours.Add(b);
			Wake();
			return c;
		}

		public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
		public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }
		public Component GetComponent(Type type) { return components.FirstOrDefault(c => type.IsInstanceOfType(c)); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return transform.GetComponentsInChildren<T>(includeInactive); }

		/// <summary>A name, or a path "a/b" matched from the end; only active objects are found.</summary>
		public static GameObject Find(string name)
		{
			string[] parts = name.Split('/');
			foreach (GameObject go in Engine.objects.ToArray())
			{
				if (!go.activeInHierarchy) continue;
				if (go.name == name) return go;
				Transform t = go.transform;
				int i = parts.Length - 1;
				while (i >= 0 && t != null && t.name == parts[i]) { t = t.parent; i--; }
				if (i < 0) return go;
			}
			return null;
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			// Any tag is accepted here, and a tag that is not defined gives null, unlike Unity,
			// which throws for an undefined tag.
			return Engine.objects.FirstOrDefault(go => go.activeInHierarchy && go.tag == tag);
		}

		/// <summary>Calls the method on every component that has one, private ones included.</summary>
		public void SendMessage(string methodName, object value = null)
		{
			foreach (Component c in components.ToArray())
				if (c is Behaviour b) Engine.Call(b, methodName, value == null ? new object[0] : new[] { value });
		}
	}

	public class Component : Object
	{
		internal GameObject go;
		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public override string name { get { return go.name; } set { go.name = value; } }
		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return go.GetComponentsInChildren<T>(includeInactive); }
	}

	public class Behaviour : Component
	{
		internal bool awoken, started;
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		public void Invoke(string methodName, float time)
		{
			Engine.invokes.Add(new Engine.Invocation { target = this, method = methodName, due = Time.time + time });
		}

		/// <summary>Runs at once up to the first yield; the rest resumes on later frames.</summary>
		public void StartCoroutine(IEnumerator routine)
		{
			Engine.coroutines.Add(new Engine.Routine { owner = this, body = routine, frame = Time.frameCount });
			if (!routine.MoveNext()) Engine.coroutines.RemoveAll(r => r.body == routine);
		}
	}

	public class Transform : Component
	{
		Transform _parent;
		internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation;
		/// <summary>
		/// Returns localPosition and ignores every parent, unlike Unity, where position is in world
		/// space and includes the parents' transforms.
		/// </summary>
		public Vector3 position { get { return localPosition; } set { localPosition = value; } }

		public Transform parent
		{
			get { return _parent; }
			set
			{
				if (_parent != null) _parent.children.Remove(this);
				_parent = value;
				if (value != null) value.children.Add(this);
				gameObject.WakeTree();
			}
		}
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }

		public new T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			List<T> found = new List<T>();
			Collect(found, includeInactive);
			return found.ToArray();
		}
		void Collect<T>(List<T> found, bool includeInactive)
		{
			if (!includeInactive && !gameObject.activeInHierarchy) return;
			found.AddRange(gameObject.components.OfType<T>());
			foreach (Transform child in children) child.Collect(found, includeInactive);
		}
	}
}

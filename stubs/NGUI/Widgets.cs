// Stand-in for NGUI's widgets: written from what src/ calls. Layout is the renderer's part, so
// anchors, grids and scroll views only record what they are told.
using System.Collections.Generic;
using UnityEngine;

public class UIRect : MonoBehaviour
{
	public class AnchorPoint
	{
		public Transform target;
		public float relative;
		public int absolute;
		public void Set(float relative, float absolute) { this.relative = relative; this.absolute = (int)absolute; }
	}

	public AnchorPoint leftAnchor = new AnchorPoint(), rightAnchor = new AnchorPoint(),
		bottomAnchor = new AnchorPoint(), topAnchor = new AnchorPoint();

	/// <summary>
	/// Both are empty here, so anchors given through SetAnchor are only stored; NGUI's UIRect
	/// recomputes the rectangle from its anchors in these.
	/// </summary>
	public void ResetAnchors() { }
	public void UpdateAnchors() { }

	public void SetAnchor(Transform t)
	{
		leftAnchor.target = rightAnchor.target = bottomAnchor.target = topAnchor.target = t;
		leftAnchor.Set(0f, 0); bottomAnchor.Set(0f, 0); rightAnchor.Set(1f, 0); topAnchor.Set(1f, 0);
	}

	public void SetAnchor(GameObject go, int left, int bottom, int right, int top)
	{
		SetAnchor(go.transform);
		leftAnchor.absolute = left; bottomAnchor.absolute = bottom; rightAnchor.absolute = right; topAnchor.absolute = top;
	}
}

public class UIWidget : UIRect
{
	public enum AspectRatioSource { Free, BasedOnWidth, BasedOnHeight }

	int _width = 100, _height = 100;
	float aspect = 1f;
	AspectRatioSource _keep;
	public int depth;
	public float alpha = 1f;
	public bool autoResizeBoxCollider;

	public int width
	{
		get { return _width; }
		set { _width = value; if (_keep == AspectRatioSource.BasedOnWidth) _height = (int)(value / aspect + 0.5f); }
	}
	public int height
	{
		get { return _height; }
		set { _height = value; if (_keep == AspectRatioSource.BasedOnHeight) _width = (int)(value * aspect + 0.5f); }
	}
	public float aspectRatio { get { return _keep == AspectRatioSource.Free ? _width / (float)_height : aspect; } }
	public AspectRatioSource keepAspectRatio
	{
		get { return _keep; }
		set { aspect = _width / (float)_height; _keep = value; }
	}
}

public class UILabel : UIWidget
{
	public enum Overflow { ShrinkContent, ClampContent, ResizeFreely, ResizeHeight }
	string _text = "";
	public string text { get { return _text; } set { _text = value ?? ""; } }
	public int fontSize;
	public Font trueTypeFont;
	public Overflow overflowMethod;
}

public class UISpriteData
{
	public string name;
	public int width, height;
}

public class UIAtlas : MonoBehaviour
{
	public List<UISpriteData> spriteList = new List<UISpriteData>();
	public UISpriteData GetSprite(string name) { return spriteList.Find(s => s.name == name); }
}

public class UISprite : UIWidget
{
	public string spriteName = "";
	public UIAtlas atlas;
	public UISpriteData GetAtlasSprite() { return atlas ? atlas.GetSprite(spriteName) : null; }
}

public class UITexture : UIWidget { }

public class UIPanel : UIRect
{
	public float width = 100, height = 100;
	public Vector2 clipSoftness;
}

public class UIRoot : MonoBehaviour
{
	public static List<UIRoot> list = new List<UIRoot>();
	void Awake() { list.Add(this); }
	void OnDestroy() { list.Remove(this); }
}

public class UIButtonColor : MonoBehaviour
{
	public enum State { Normal, Hover, Pressed, Disabled }
	public State state { get; set; }
	public void SetState(State state, bool instant) { this.state = state; }
}

/// <summary>Runs onClick on a click, unless it is disabled or switched off.</summary>
public class UIButton : UIButtonColor
{
	public List<EventDelegate> onClick = new List<EventDelegate>();
	public string normalSprite = "";

	void OnClick()
	{
		if (enabled && state != State.Disabled) EventDelegate.Execute(onClick);
	}
}

public class UIToggle : MonoBehaviour
{
	public List<EventDelegate> onChange = new List<EventDelegate>();
	public bool startsActive;
	bool _value;

	public bool value
	{
		get { return _value; }
		set { if (_value == value) return; _value = value; EventDelegate.Execute(onChange); }
	}
	public void Set(bool state) { value = state; }
	void OnClick() { if (enabled) value = !value; }
}

public class UIProgressBar : MonoBehaviour
{
	public enum FillDirection { LeftToRight, RightToLeft, BottomToTop, TopToBottom }
	public List<EventDelegate> onChange = new List<EventDelegate>();
	public FillDirection fillDirection;
	public UIWidget foregroundWidget;
	public Transform thumb;
	float _value = 1f;

	public float value
	{
		get { return _value; }
		set { float v = Mathf.Clamp01(value); if (v == _value) return; _value = v; EventDelegate.Execute(onChange); }
	}
}

public class UISlider : UIProgressBar { }
public class UIScrollBar : UIProgressBar { }

public class UIScrollView : MonoBehaviour
{
	public UIProgressBar verticalScrollBar;
	/// <summary>
	/// These do nothing in this stub, while NGUI's scroll view moves its contents and updates its
	/// scroll bars in them.
	/// </summary>
	public void ResetPosition() { }
	public void UpdateScrollbars() { }
	public void UpdatePosition() { }
}

public class UIGrid : MonoBehaviour
{
	public float cellWidth, cellHeight;
	/// <summary>
	/// Reposition is empty here; NGUI's UIGrid lays out its children in cells in it.
	/// </summary>
	public void Reposition() { }
}

public class UIDragScrollView : MonoBehaviour
{
	public UIScrollView scrollView;
}

public class UIInput : MonoBehaviour
{
	public UILabel label;
	public List<EventDelegate> onChange = new List<EventDelegate>(), onSubmit = new List<EventDelegate>();
	string _value = "";

	/// <summary>Shows the text on the label and fires onChange when it changes.</summary>
	public string value
	{
		get { return _value; }
		set { if (_value == value) return; _value = value; if (label) label.text = value; EventDelegate.Execute(onChange); }
	}
	/// <summary>
	/// RemoveFocus does nothing here; NGUI's UIInput drops keyboard focus in it.
	/// </summary>
	public void RemoveFocus() { }
}

public class UIAnchor : MonoBehaviour
{
	public GameObject container;
	public bool runOnlyOnce = true;
	public Vector2 pixelOffset, relativeOffset;
}

public class UIPopupList : UIWidget
{
	public UIAtlas atlas;
	public Font trueTypeFont;
	public List<string> items = new List<string>();
}

/// <summary>Plays forward when it starts; onFinished runs when a play reaches its end.</summary>
public class UITweener : MonoBehaviour
{
	public float duration = 0.3f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();
	public float tweenFactor;
	int direction = 1;

	public void PlayForward() { direction = 1; enabled = true; }
	public void PlayReverse() { direction = -1; enabled = true; }

	void Update()
	{
		tweenFactor = Mathf.Clamp01(tweenFactor + direction * Engine.step / duration);
		if (tweenFactor == (direction > 0 ? 1f : 0f))
		{
			enabled = false;
			EventDelegate.Execute(onFinished);
		}
	}
}

public class TweenScale : UITweener { }
public class TweenAlpha : UITweener { }
public class TweenRotation : UITweener { }
public class TweenPosition : UITweener { public Vector3 from, to; }

/*
 * Base for rack entries. Start wires the enable, close and drag buttons and lets the subclass
 * create its effect in _Start. It then pushes the initial enabled state into that effect and
 * stretches the widget to the parent's width with 5 px margins. The rack sets its vertical
 * position through SetAnchorModule and registers itself through SetRack, which Close needs in
 * order to remove the module.
 */
using UnityEngine;

public abstract class Module : MonoBehaviour {
	public const int mOffset = 0;
	public const int depthDelta = 20;

	public UIButton ui_enable;
	public UIButton ui_close;
	public UIDragModule ui_drag;

	public EffectRack.ModuleType type;

	EffectRack rack;
	bool dragging = false;
	Transform prev_anchor;
	bool prev_top;

	public bool effectEnabled = false;
    protected SoundEffect effect;

	protected abstract void _Start ();
	protected abstract void _Update();
	
	void Start () {
		// Buttons
		ui_enable.onClick.Add (new EventDelegate (this, "OnClickEnable"));
		ui_close.onClick.Add (new EventDelegate (this, "OnClickClose"));
		
		// Drag
		ui_drag.onPress.Add (new EventDelegate (this, "OnClickDrag"));

		// Extra
		_Start ();

		// _Start has already run, so a subclass's effect exists here; modules that create none
		// skip this.
		if (effect != null) {
			effect.SetEnabled (effectEnabled);
		}

		ui_enable.normalSprite = effectEnabled ? "btn_switch_selected" : "btn_switch_normal";

		// Positioning
		UIWidget w = GetComponent<UIWidget> ();

		w.leftAnchor.target = transform.parent;
		w.leftAnchor.Set (0.0f, 5f);
		
		w.rightAnchor.target = transform.parent;
		w.rightAnchor.Set (1.0f, -5f);

		w.ResetAnchors ();

		dragging = false;

		Debug.Log (GetType() + " added");
	}

	void Update () {
		_Update ();
	}

	public SoundEffect GetEffect(){
		return effect;
	}

	public int GetModuleSize(){
		return GetComponent<UIWidget> ().height;
	}

	public void SetRack(EffectRack rack){
		this.rack = rack;
	}

	/// <summary>
	/// While pressed, every child widget's depth rises by 20 so the module draws above the others;
	/// release lowers it by the same amount.
	/// </summary>
	public void OnClickDrag(){
		dragging = ui_drag.pressed;
		UIWidget[] ws = GetComponentsInChildren<UIWidget> ();
		foreach (UIWidget w in ws) {
			w.depth += dragging? depthDelta : -depthDelta;
		}
	}

	public void AnimateTransition(){
	}

	/// <summary>
	/// Only the top anchor is set. A first module takes the target's top edge with no offset, and
	/// any other takes the target's bottom edge plus mOffset. A null target detaches both anchors.
	/// </summary>
	public void SetAnchorModule(Transform module, bool first){
		UIWidget w = GetComponent<UIWidget> ();
		if (module == null) {
			w.topAnchor.target = null;
			w.bottomAnchor.target = null;
		} else {
			w.topAnchor.target = module;
			w.topAnchor.Set ((first) ? 1.0f : 0.0f,(first) ? 0 : mOffset);

			w.ResetAnchors ();
		}
	}

	public void OnClickEnable(){
		effectEnabled = !effectEnabled;
		if (effect != null) {
			effect.SetEnabled (effectEnabled);
		}

		ui_enable.normalSprite = effectEnabled ? "btn_switch_selected" : "btn_switch_normal";
	}

	/// <summary>
	/// The reversed scale tween calls Close when it finishes.
	/// </summary>
	public void OnClickClose(){
		TweenScale t = GetComponent<TweenScale> ();
		t.onFinished.Add (new EventDelegate (this, "Close"));
		t.PlayReverse ();
	}

	/// <summary>
	/// Disables the effect and asks the rack to remove this module; the rack also destroys the
	/// GameObject.
	/// </summary>
	public void Close(){
		effectEnabled = false;
		if (effect != null) {
			effect.SetEnabled (false);
		}

		rack.RemoveModule (this);
		effect = null;
		Debug.Log (GetType() + " closed");
	}
}

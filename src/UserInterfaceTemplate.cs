/*
 * Builds NGUI widgets in code from one shared atlas and font. Each Create method adds a named
 * child under parent and gives it a widget whose depth equals the parent's for plain widgets, or
 * is one above it for sprites and labels. Widgets and sprites also get a UIAnchor tied to parent
 * that keeps updating, and SetAnchors later edits that anchor's offsets. The parent needs a
 * UIWidget, since its depth and size are read. CreateSlider combines these pieces into a working
 * UISlider.
 */
using UnityEngine;

public class UserInterfaceTemplate : MonoBehaviour
{

    public UIAtlas _Atlas;
    public Font _Font;
public void AddButton(GameObject _Obj)
    {
        // NGUI delivers clicks only to objects with a collider, so one sized to the widget is
        // added when it is missing.
        if (_Obj.GetComponent<BoxCollider>() == null)
        {
            AddBoxCollider(_Obj);
        }
        UIButton btn = _Obj.AddComponent<UIButton>();
        // The click handler resets the button's colours through Tools, passes the button and the
        // object name to Tools.AMAnaliticsListenOnClickEvent, and logs the press.
        EventDelegate.Add(btn.onClick, delegate
        {
            Tools.ResetColorParametrs(_Obj.GetComponent<UIButton>());
            Tools.AMAnaliticsListenOnClickEvent(_Obj.GetComponent<UIButton>(), _Obj.name);
            Debug.Log(_Obj.name + " pressed");
        });
    }
public   GameObject CreateLabel(GameObject parent, string name, string text)
    {
        GameObject go = NGUITools.AddChild(parent);
        go.name = name;
        UILabel ui_Lbl = go.AddComponent<UILabel>();
        ui_Lbl.trueTypeFont = _Font;
        ui_Lbl.text = text;
        // One above the parent's depth so the text draws on top; anchored with zero offsets on
        // every side, the label fills the parent.
        ui_Lbl.depth = parent.GetComponent<UIWidget>().depth + 1;
        ui_Lbl.SetAnchor(parent, 0, 0, 0, 0);
        // With ShrinkContent, the large font size of 100 acts as a maximum and the text shrinks to
        // fit the parent's area.
        ui_Lbl.overflowMethod = UILabel.Overflow.ShrinkContent;
        ui_Lbl.fontSize = 100;
        return go;
    }
  public   void AddLabel(GameObject widget, string text)
    {
        // Puts the label on widget itself rather than on a child; otherwise it is set up like
        // CreateLabel.
        UILabel ui_Lbl = widget.AddComponent<UILabel>();
        ui_Lbl.trueTypeFont = _Font;
        ui_Lbl.text = text;
        ui_Lbl.SetAnchor(widget, 0, 0, 0, 0);
        ui_Lbl.overflowMethod = UILabel.Overflow.ShrinkContent;
        ui_Lbl.fontSize = 100;
        ui_Lbl.depth = widget.GetComponent<UIWidget>().depth + 1;
    }
   public GameObject CreateWidget(GameObject parent, string name)
    {
        GameObject go = NGUITools.AddChild(parent);
        go.name = name;
        UIWidget ui_wgd = go.AddComponent<UIWidget>();
        // Copies the parent's size and depth; the anchor keeps following parent because
        // runOnlyOnce is false.
        ui_wgd.width = parent.GetComponent<UIWidget>().width;
        ui_wgd.height = parent.GetComponent<UIWidget>().height;
        ui_wgd.depth = parent.GetComponent<UIWidget>().depth;
        UIAnchor anchor = go.AddComponent<UIAnchor>();
        anchor.runOnlyOnce = false;
        anchor.container = parent;
        return go;
    }
   public  GameObject CreateWidget(GameObject parent, string name, int width, int height)
    {
        // Same as the overload above, but with the given width and height.
        GameObject go = NGUITools.AddChild(parent);
        go.name = name;
        UIWidget ui_wgd = go.AddComponent<UIWidget>();
        ui_wgd.width = width;
        ui_wgd.height = height;
        ui_wgd.depth = parent.GetComponent<UIWidget>().depth;
        UIAnchor anchor = go.AddComponent<UIAnchor>();
        anchor.runOnlyOnce = false;
        anchor.container = parent;
        return go;
    }
    public void AddBoxCollider(GameObject _Obj)
    {
        _Obj.AddComponent<BoxCollider>();
        // The object needs a UIWidget; the collider matches its width and height with zero depth,
        // and autoResizeBoxCollider keeps it matched when the widget resizes.
        _Obj.GetComponent<UIWidget>().autoResizeBoxCollider = true;
        _Obj.GetComponent<BoxCollider>().size = new Vector3(_Obj.GetComponent<UIWidget>().width, _Obj.GetComponent<UIWidget>().height, 0);

    }
  public GameObject CreateSprite(GameObject parent, string name, string sprite)
    {
        GameObject go = NGUITools.AddChild(parent);
        go.name = name;
        UISprite ui_spr = go.AddComponent<UISprite>();
        ui_spr.atlas = _Atlas;
        // Takes the sprite's native atlas size; when the name is missing, only a warning is logged
        // and the sprite stays blank at its default size.
        if (_Atlas.GetSprite(sprite) != null)
        {
            ui_spr.spriteName = sprite;
            ui_spr.width = go.GetComponent<UISprite>().GetAtlasSprite().width;
            ui_spr.height = go.GetComponent<UISprite>().GetAtlasSprite().height;
        }
        else
        {
            Debug.LogWarning("MAD UI WARNING: Sprite with name " + name + " isn't found");
        }
        ui_spr.depth = parent.GetComponent<UIWidget>().depth + 1;
        UIAnchor anchor = go.AddComponent<UIAnchor>();
        anchor.runOnlyOnce = false;
        anchor.container = parent;
        return go;
    }
    public GameObject CreateSprite(GameObject parent, string name, string sprite, int width, int height)
    {
        GameObject go = NGUITools.AddChild(parent);
        go.name = name;
        UISprite ui_spr = go.AddComponent<UISprite>();
        ui_spr.atlas = _Atlas;
        // The given size is applied only when the sprite exists in the atlas.
        if (_Atlas.GetSprite(sprite) != null)
        {
            ui_spr.spriteName = sprite;
            ui_spr.width = width;
            ui_spr.height = height;
        }
        else
        {
            Debug.LogWarning("MAD UI WARNING: Sprite with name " + name + " isn't found");
        }
        ui_spr.depth = parent.GetComponent<UIWidget>().depth + 1;
        UIAnchor anchor = go.AddComponent<UIAnchor>();
        anchor.runOnlyOnce = false;
        anchor.container = parent;
        return go;
    }
    public GameObject CreateSprite(GameObject parent, string name, string sprite, bool isBasedOnWidth, bool isBasedOnHeight, int size)
    {
        GameObject go = NGUITools.AddChild(parent);
        go.name = name;
        UISprite ui_spr = go.AddComponent<UISprite>();
        ui_spr.atlas = _Atlas;
        if (_Atlas.GetSprite(sprite) != null)
        {
            ui_spr.spriteName = sprite;
            ui_spr.width = go.GetComponent<UISprite>().GetAtlasSprite().width;
            ui_spr.height = go.GetComponent<UISprite>().GetAtlasSprite().height;
        }
        else
        {
            Debug.LogWarning("MAD UI WARNING: Sprite with name " + name + " isn't found");
        }

        ui_spr.depth = parent.GetComponent<UIWidget>().depth + 1;
        // Exactly one of the two flags is expected; if both are set, height wins because its block
        // runs last, and if neither is set, the native size stays.
        if ((isBasedOnHeight && isBasedOnWidth)||((!isBasedOnHeight)&&(!isBasedOnWidth)))
        {
            Debug.LogWarning("MAD UI WARNING: Check creation params of " + name);
        }
        if (isBasedOnWidth)
        {
            // The chosen side is set to size, and the keep-aspect mode ties the other side to the
            // sprite's proportions.
            ui_spr.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
            ui_spr.width = size;
        }
        if (isBasedOnHeight)
        {
            ui_spr.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnHeight;
            ui_spr.height = size;
        }
        UIAnchor anchor = go.AddComponent<UIAnchor>();
        anchor.runOnlyOnce = false;
        anchor.container = parent;
        return go;
    }
    public GameObject  CreateSlider(GameObject parent, string name, string backSprite, string thumbSprite, string foregroundSprite, bool isBasedOnWidth, bool isBasedOnHeight, int size, UIProgressBar.FillDirection direction, float startingValue)
    {
       // The thumb is as tall as the background and keeps its aspect ratio; the foreground is an
       // empty widget when foregroundSprite is the empty string.
       GameObject background =   CreateSprite(parent, name, backSprite, isBasedOnWidth, isBasedOnHeight, size);
       GameObject thumb =  CreateSprite(background, "Thumb", thumbSprite, false, true, background.GetComponent<UISprite>().height);
       GameObject fg;
       if (foregroundSprite != string.Empty)
       {
           fg = CreateSprite(background, "Foreground", foregroundSprite, background.GetComponent<UISprite>().width, background.GetComponent<UISprite>().height);
       }
       else
       {
           fg = CreateWidget(background, "Foreground", background.GetComponent<UISprite>().width, background.GetComponent<UISprite>().height);
       }
       UISlider ui_Slider = background.AddComponent<UISlider>();
       // The thumb's anchor is turned off so it does not pull the thumb back while the slider
       // moves it.
       thumb.GetComponent<UIAnchor>().enabled = false;
       ui_Slider.foregroundWidget = fg.GetComponent<UIWidget>();
       ui_Slider.thumb = thumb.transform;
       ui_Slider.fillDirection = direction;
       ui_Slider.value = startingValue;
       EventDelegate.Add(ui_Slider.onChange, delegate
       {
           Debug.Log(name + "'s value was changed to " + ui_Slider.value);
       });
       // Only the thumb gets a collider here, so the thumb is what the user drags.
       AddBoxCollider(thumb);
       return background;
    }
    public  void AddPopupList(GameObject _Obj, string[] Options)
    {
        UIPopupList ui_Popup = _Obj.AddComponent<UIPopupList>();
        ui_Popup.atlas = _Atlas;
        ui_Popup.trueTypeFont = _Font;
        // Options are appended in order after any existing items, and duplicates are kept.
        for (int i = 0; i < Options.Length; i++)
        {
            ui_Popup.items.Add(Options[i]);
        }
    }
    public void SetAnchors(GameObject _Obj, float pixelX, float pixelY, float relativeX, float relativeY)
    {
        // Requires a UIAnchor, such as the one added by CreateWidget or CreateSprite.
        UIAnchor ui_anchor = _Obj.GetComponent<UIAnchor>();
        ui_anchor.pixelOffset.x = pixelX;
        ui_anchor.pixelOffset.y = pixelY;
        ui_anchor.relativeOffset.x = relativeX;
        ui_anchor.relativeOffset.y = relativeY;

    }
}

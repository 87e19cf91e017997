// Stand-in for the NGUI widget library (global namespace, as the scripts use it): not NGUI.
// Headless widgets that hold what the scripts set and read; events are delegates or receiver
// messages that a caller can fire. There is no drawing, layout or input here.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;
	public int depth;
}

public class UIFont
{
	public enum SymbolStyle { None, Uncolored, Colored }
	public int size = 1;
	public int verticalSpacing;

	/// <summary>A fixed-pitch estimate: each character is as wide as the line is high.</summary>
	public Vector2 CalculatePrintedSize(string text, bool encoding, SymbolStyle symbols)
	{
		string[] lines = (text ?? "").Split('\n');
		return new Vector2(lines.Max(l => l.Length), lines.Length);
	}
}

public class UILabel : UIWidget
{
	public string text = "";
	public UIFont font;
	public UIFont mFont = new UIFont();
	public int lineWidth;
	public bool supportEncoding = true;
	public UIFont.SymbolStyle symbolStyle;
	/// <summary>
	/// Gives the text unchanged in this stub; NGUI's processedText is the text after wrapping to
	/// lineWidth and handling of encoding.
	/// </summary>
	public string processedText { get { return text; } }
	public Vector2 relativeSize { get { return mFont.CalculatePrintedSize(text, supportEncoding, symbolStyle); } }
}

public class UISprite : UIWidget
{
	public string spriteName;
}

public class UISlicedSprite : UISprite { }

public class UIFilledSprite : UISprite
{
	public float fillAmount = 1f;
}

public class UITexture : UIWidget
{
	public Texture mainTexture;
	public Material material;
}

public class UIPanel : MonoBehaviour { }

public class UIRoot : MonoBehaviour { }

public class UIAnchor : MonoBehaviour { }

public class UIButtonColor : MonoBehaviour
{
	public Color defaultColor = Color.white;
	public Color hover = Color.white;
	/// <summary>
	/// Does nothing in this stub; in NGUI it tweens the button's widget to its normal or disabled
	/// color.
	/// </summary>
	public void UpdateColor(bool shouldBeEnabled, bool immediate) { }
}

public class UIButton : UIButtonColor
{
	public bool isEnabled = true;
	public bool changeCursor = true;
}

public class UIImageButton : MonoBehaviour
{
	public UISprite target;
	public string normalSprite, hoverSprite, pressedSprite;
}

public class UIButtonMessage : MonoBehaviour
{
	public GameObject target;
	public string functionName;
}

/// <summary>Setting the value sends functionName to eventReceiver, as the widget does on a change.</summary>
public class UICheckbox : MonoBehaviour
{
	public bool startsChecked;
	public GameObject eventReceiver;
	public string functionName;
	bool mChecked;

	public bool isChecked
	{
		get { return mChecked; }
		set
		{
			if (mChecked == value) return;
			mChecked = value;
			if (eventReceiver != null && !string.IsNullOrEmpty(functionName)) eventReceiver.SendMessage(functionName, value);
		}
	}
}

/// <summary>Setting the value sends functionName to eventReceiver, as the widget does on a change.</summary>
public class UISlider : MonoBehaviour
{
	public Transform foreground;
	public GameObject eventReceiver;
	public string functionName;
	float mValue = 1f;

	public float sliderValue
	{
		get { return mValue; }
		set
		{
			float v = Mathf.Clamp01(value);
			if (mValue == v) return;
			mValue = v;
			if (eventReceiver != null && !string.IsNullOrEmpty(functionName)) eventReceiver.SendMessage(functionName, v);
		}
	}
}

public class UIScrollBar : MonoBehaviour
{
	float mValue;
	public float scrollValue { get { return mValue; } set { mValue = Mathf.Clamp01(value); } }
}

public class UIInput : MonoBehaviour
{
	public delegate char Validator(string currentText, char nextChar);
	public string text = "";
	public Validator validator;
}

public class UIPopupList : MonoBehaviour
{
	public delegate void OnSelectionChange(string item);
	public List<string> items = new List<string>();
	public OnSelectionChange onSelectionChange;
	string mSelection;

	/// <summary>Setting a new selection calls onSelectionChange, as choosing an item does.</summary>
	public string selection
	{
		get { return mSelection; }
		set
		{
			if (mSelection == value) return;
			mSelection = value;
			if (onSelectionChange != null) onSelectionChange(value);
		}
	}
}

public class UIDraggablePanel : MonoBehaviour
{
	/// <summary>
	/// Both do nothing here; NGUI moves the panel's contents back to the start or scrolls them.
	/// </summary>
	public void ResetPosition() { }
	public void Scroll(float delta) { }
}

public class UIGrid : MonoBehaviour
{
	/// <summary>
	/// Does nothing in this stub; NGUI lays the active children out in rows and columns.
	/// </summary>
	public void Reposition() { }
}

public class UITable : MonoBehaviour
{
	public UIDraggablePanel mDrag;

	/// <summary>The active child transforms, in order.</summary>
	public List<Transform> children
	{
		get { return transform.Cast<Transform>().Where(t => t.gameObject.activeSelf).ToList(); }
	}
	/// <summary>
	/// Both overloads do nothing here, so children keep their positions; NGUI stacks them by their
	/// size.
	/// </summary>
	public void Reposition() { }
	public void Reposition(bool immediate) { }
	public void Clear()
	{
		foreach (Transform child in transform) UnityEngine.Object.Destroy(child.gameObject);
	}
}

public static class UICamera
{
	public static Camera mainCamera;
	public static Vector2 lastTouchPosition;
}

public static class UITooltip
{
	/// <summary>The text on show, or null when hidden.</summary>
	public static string shown;
	public static void ShowText(string text) { shown = text; }
	public static void InstaClose() { shown = null; }
}

public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);
	public delegate void BoolDelegate(GameObject go, bool state);
	public delegate void VectorDelegate(GameObject go, Vector2 delta);

	public VoidDelegate onClick;
	public BoolDelegate onHover;
	public VectorDelegate onDrag;

	public static UIEventListener Get(GameObject go)
	{
		UIEventListener listener = go.GetComponent<UIEventListener>();
		return listener != null ? listener : go.AddComponent<UIEventListener>();
	}
}

public abstract class UITweener : MonoBehaviour
{
	public enum Style { Once, Loop, PingPong }
	public Style style = Style.Once;
	public float duration;

	protected static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T tween = go.GetComponent<T>();
		if (tween == null) tween = go.AddComponent<T>();
		tween.duration = duration;
		return tween;
	}
}

/// <summary>Sets the end color at once.</summary>
public class TweenColor : UITweener
{
	public Color from, to;

	public static TweenColor Begin(GameObject go, float duration, Color color)
	{
		TweenColor tween = Begin<TweenColor>(go, duration);
		tween.to = color;
		foreach (UIWidget w in go.GetComponents<UIWidget>()) w.color = color;
		return tween;
	}
}

/// <summary>Sets the end position at once.</summary>
public class TweenPosition : UITweener
{
	public Vector3 from, to;

	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
	{
		TweenPosition tween = Begin<TweenPosition>(go, duration);
		tween.to = pos;
		go.transform.localPosition = pos;
		return tween;
	}
}

/// <summary>Sets the end scale at once.</summary>
public class TweenScale : UITweener
{
	public Vector3 from, to;

	public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
	{
		TweenScale tween = Begin<TweenScale>(go, duration);
		tween.to = scale;
		go.transform.localScale = scale;
		return tween;
	}
}

public static class NGUITools
{
	public static float soundVolume = 1f;

	/// <summary>
	/// Unlike NGUI, which also resets the child's local position, rotation and scale, both
	/// overloads only set parent and layer here.
	/// </summary>
	public static GameObject AddChild(GameObject parent)
	{
		GameObject go = new GameObject("GameObject");
		go.transform.parent = parent.transform;
		go.layer = parent.layer;
		return go;
	}

	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = (GameObject)UnityEngine.Object.Instantiate(prefab);
		go.transform.parent = parent.transform;
		go.layer = parent.layer;
		return go;
	}

	public static void SetActive(GameObject go, bool state) { go.SetActive(state); }
	public static bool GetActive(GameObject go) { return go != null && go.activeInHierarchy; }
	public static AudioSource PlaySound(AudioClip clip) { return PlaySound(clip, 1f); }
	/// <summary>
	/// Plays nothing and gives null in this stub, unlike NGUI, which plays the clip through an
	/// AudioSource and returns that source.
	/// </summary>
	public static AudioSource PlaySound(AudioClip clip, float volume) { return null; }
	public static int RandomRange(int min, int max) { return UnityEngine.Random.Range(min, max + 1); }

	public static T FindInParents<T>(GameObject go) where T : Component
	{
		for (Transform t = go == null ? null : go.transform; t != null; t = t.parent)
		{
			T found = t.GetComponent<T>();
			if (found != null) return found;
		}
		return null;
	}
}

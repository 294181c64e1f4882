// Stand-in for the NGUI 2.x UI kit, not NGUI: a small replacement written from the game's calls.
// Widgets keep their text, sprite name, fill, colour and alpha (nothing is drawn); buttons and
// checkboxes react to the click messages the host sends; tweens animate their from/to values in
// unscaled time and report when they are done.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;

	public float alpha
	{
		get { return color.a; }
		set
		{
			Color c = color;
			c.a = value;
			color = c;
		}
	}
}

public class UILabel : UIWidget
{
	public string text = "";
}

public class UISprite : UIWidget
{
	public string spriteName = "";
}

public class UIFilledSprite : UISprite
{
	float fill = 1f;

	/// <summary>How much of the sprite shows, 0 (none) to 1 (all).</summary>
	public float fillAmount
	{
		get { return fill; }
		set { fill = Mathf.Clamp01(value); }
	}
}

public class UISlicedSprite : UISprite
{
}

public class UITexture : UIWidget
{
	public Texture mainTexture;
}

public class UIRoot : MonoBehaviour
{
}

/// <summary>A clickable button; it can be clicked only while the collider on its object is enabled.</summary>
public class UIButton : MonoBehaviour
{
	public bool isEnabled
	{
		get
		{
			Collider c = GetComponent<Collider>();
			return c != null && c.enabled;
		}
		set
		{
			Collider c = GetComponent<Collider>();
			if (c != null)
			{
				c.enabled = value;
			}
		}
	}
}

/// <summary>A toggle: each click flips it, and every change sends OnActivate(newState) to its object.</summary>
public class UICheckbox : MonoBehaviour
{
	public bool startsChecked;

	bool state;
	bool stateSet;

	/// <summary>Reads as startsChecked until something sets it.</summary>
	public bool isChecked
	{
		get { return stateSet ? state : startsChecked; }
		set
		{
			bool old = isChecked;
			state = value;
			stateSet = true;
			if (old != value)
			{
				gameObject.SendMessage("OnActivate", value);
			}
		}
	}

	void OnClick()
	{
		if (enabled)
		{
			isChecked = !isChecked;
		}
	}
}

/// <summary>
/// Moves a factor from 0 to 1 (forward) or 1 to 0 (reverse) over duration unscaled seconds, after
/// delay unscaled seconds, applying the value between from and to each frame; at the end it stops and
/// sends callWhenFinished to eventReceiver.
/// </summary>
public abstract class UITweener : MonoBehaviour
{
	public float duration = 1f;
	public float delay;
	public string callWhenFinished;
	public GameObject eventReceiver;

	float factor;
	bool forward = true;
	float waitLeft = -1f;

	/// <summary>Plays on from the current factor; a stopped tween waits delay first.</summary>
	public void Play(bool forward)
	{
		this.forward = forward;
		if (!enabled)
		{
			waitLeft = -1f;
		}
		enabled = true;
		if (delay <= 0f && factor == EndFactor())
		{
			Finish();
		}
	}

	/// <summary>Puts the factor back to the start of the current direction and applies it, without playing.</summary>
	public void Reset()
	{
		factor = forward ? 0f : 1f;
		Apply(factor);
	}

	// Protected, not private, so the engine finds it on the subclasses.
	protected void Update()
	{
		float dt = Time.unscaledDeltaTime;
		if (waitLeft < 0f)
		{
			waitLeft = delay;
		}
		if (waitLeft > 0f)
		{
			waitLeft -= dt;
			if (waitLeft > 0f)
			{
				return;
			}
			dt = -waitLeft;
			waitLeft = 0f;
		}
		float step = duration > 0f ? dt / duration : 1f;
		factor = Mathf.Clamp01(forward ? factor + step : factor - step);
		if (factor == EndFactor())
		{
			Finish();
		}
		else
		{
			Apply(factor);
		}
	}

	float EndFactor()
	{
		return forward ? 1f : 0f;
	}

	void Finish()
	{
		factor = EndFactor();
		Apply(factor);
		enabled = false;
		waitLeft = -1f;
		if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
		{
			eventReceiver.SendMessage(callWhenFinished);
		}
	}

	/// <summary>Applies the value at factor f (0 = from, 1 = to).</summary>
	protected abstract void Apply(float f);
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	public Vector3 position
	{
		get { return transform.localPosition; }
		set { transform.localPosition = value; }
	}

	protected override void Apply(float f)
	{
		position = from + (to - from) * f;
	}
}

public class TweenScale : UITweener
{
	public Vector3 from = new Vector3(1f, 1f, 1f);
	public Vector3 to = new Vector3(1f, 1f, 1f);

	public Vector3 scale
	{
		get { return transform.localScale; }
		set { transform.localScale = value; }
	}

	protected override void Apply(float f)
	{
		scale = from + (to - from) * f;
	}
}

public class TweenColor : UITweener
{
	public Color from = Color.white;
	public Color to = Color.white;

	/// <summary>The colour of the widget on the same object (white when there is none).</summary>
	public Color color
	{
		get
		{
			UIWidget w = GetComponent<UIWidget>();
			return w != null ? w.color : Color.white;
		}
		set
		{
			UIWidget w = GetComponent<UIWidget>();
			if (w != null)
			{
				w.color = value;
			}
		}
	}

	protected override void Apply(float f)
	{
		color = new Color(from.r + (to.r - from.r) * f, from.g + (to.g - from.g) * f,
			from.b + (to.b - from.b) * f, from.a + (to.a - from.a) * f);
	}
}

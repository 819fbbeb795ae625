// Stand-in for the NGUI plug-in: the panel, widgets and tweeners that the game's scripts use.
using System;
using UnityEngine;

public class UIPanel : MonoBehaviour
{
    internal override string Describe() => "panel";
}

public class UIWidget : MonoBehaviour
{
    public int depth;
    public UIPanel panel;

    public void RemoveFromPanel() => panel = null;

    /// <summary>Joins the nearest UIPanel up the parents, adding one to this object where there is none.</summary>
    public void CreatePanel()
    {
        for (Transform t = transform; panel == null && t != null; t = t.parent)
            panel = t.GetComponent<UIPanel>();
        if (panel == null)
            panel = gameObject.AddComponent<UIPanel>();
    }
}

public class UISprite : UIWidget
{
    public string spriteName;
    bool grey;

    public void GrayScale(bool value) => grey = value;

    internal override string Describe() => "sprite " + spriteName + " depth " + depth + (grey ? " grey" : "");
}

public class UILabel : UIWidget
{
    public string text;

    internal override string Describe() => "label \"" + text + "\"";
}

/// <summary>Plays while enabled; a Once play disables itself at its end and calls onFinished.</summary>
public abstract class UITweener : MonoBehaviour
{
    public enum Style { Once, Loop, PingPong }

    public Style style = Style.Once;
    public float duration = 1f;
    public Action onFinished;
    float factor;

    public void ResetToBeginning()
    {
        factor = 0f;
        OnUpdate(0f);
    }

    void Update()
    {
        factor += duration > 0f ? Time.deltaTime / duration : 1f;
        if (style == Style.Once && factor >= 1f)
        {
            OnUpdate(1f);
            enabled = false;
            onFinished?.Invoke();
        }
        else
            OnUpdate(style == Style.PingPong ? 1f - Math.Abs(1f - factor % 2f) : factor % 1f);
    }

    protected abstract void OnUpdate(float factor);
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    protected override void OnUpdate(float factor) => transform.localScale = Vector3.Lerp(from, to, factor);
}

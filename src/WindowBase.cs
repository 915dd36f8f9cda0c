using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A window registered under its GameObject's name. The GameObject stays active; its first child
/// is the panel that showing turns on and hiding turns off. Shown windows form a stack, and only
/// the top one is active.
/// </summary>
public class WindowBase : UFPSBehaviour
{
    private static readonly Dictionary<string, WindowBase> windows = new Dictionary<string, WindowBase>();
    private static readonly List<WindowBase> stack = new List<WindowBase>();
    private static int escapeFrame = -1;

    protected GameObject window;

    private Action closeAction;

    public static WindowBase GetWindow(string name)
    {
        WindowBase result;
        windows.TryGetValue(name, out result);
        return result;
    }

    protected override void Awake()
    {
        base.Awake();
        windows[name] = this;
        window = transform.GetChild(0).gameObject;
        window.SetActive(false);
    }

    protected virtual void OnDestroy()
    {
        if (GetWindow(name) == this)
        {
            windows.Remove(name);
        }
        stack.Remove(this);
    }

    /// <summary>
    /// A window shown again moves to the top.
    /// </summary>
    public void ShowWindow(Action closeAction = null)
    {
        bool wasTop = IsTopLevelWindow();
        stack.Remove(this);
        if (!wasTop && stack.Count > 0)
        {
            stack[stack.Count - 1].onDeactivate();
        }

        this.closeAction = closeAction;
        stack.Add(this);
        window.SetActive(true);
        onShow();
        onActivate();
    }

    public void HideWindow()
    {
        if (!stack.Contains(this))
        {
            return;
        }

        bool wasTop = IsTopLevelWindow();
        stack.Remove(this);
        window.SetActive(false);
        if (wasTop)
        {
            onDeactivate();
        }
        onHide(true);

        Action action = closeAction;
        closeAction = null;
        if (action != null)
        {
            action();
        }

        if (wasTop && stack.Count > 0)
        {
            stack[stack.Count - 1].onActivate();
        }
    }

    public bool IsTopLevelWindow()
    {
        return stack.Count > 0 && stack[stack.Count - 1] == this;
    }

    /// <summary>
    /// Escape goes to the top window only, once a frame.
    /// </summary>
    protected override void Update()
    {
        base.Update();

        if (Input.GetKeyDown(KeyCode.Escape) && IsTopLevelWindow() && escapeFrame != Time.frameCount)
        {
            escapeFrame = Time.frameCount;
            onCancelWindow();
        }
    }

    protected virtual void onShow()
    {
    }

    protected virtual void onHide(bool success)
    {
    }

    protected virtual void onActivate()
    {
    }

    protected virtual void onDeactivate()
    {
    }

    protected virtual void onCancelWindow()
    {
    }
}

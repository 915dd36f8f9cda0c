/*
 * Shared dialog layout: a title, a content area, two labelled action buttons and a dismiss button,
 * used by subclasses.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

public class Dialog : WindowBase
{
    public Text Title;
    public bool CanDismiss = false;
    public RectTransform Content;

    public Button Dismiss;
    public Button Button1;
    public Button Button2;

    public Text Button1Label;
    public Text Button2Label;
}

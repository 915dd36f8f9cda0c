/*
 * Message dialog whose title and button labels come from localization keys built from one dialog
 * key. The caller's Action<bool> is stored and invoked from the window's close action: true after
 * OK, false after cancel or dismiss. A button whose translation is empty is hidden.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

public class MessageDialog : WindowBase
{
    public Text TitleText;

    public Text ButtonOkText;
    public Text ButtonCancelText;

    public GameObject ButtonOk;
    public GameObject ButtonCancel;

    public GameObject DismissWindow;

    public bool CanDismiss = false;

    public float DismissIgnoreTime = 1f;

    private float showTime;

    private Action<bool> callback;

    private bool result;

    public static void Show(string dialogKey, Action<bool> closeAction = null) {
        MessageDialog window = WindowBase.GetWindow("MessageDialog") as MessageDialog;

        if (window) {
            window.populate(dialogKey);
            window.callback = closeAction;
            // onResult is the close action, so the callback runs when the window hides and reads
            // the result set by OnOk or OnCancel.
            window.ShowWindow(window.onResult);
        }
    }

    public static void Hide() {
        WindowBase window = WindowBase.GetWindow("MessageDialog");
        if (window) {
            window.HideWindow();
        }
    }

    public void OnOk() {
        result = true;
        Hide();
    }

    public void OnCancel() {
        result = false;
        Hide();
    }

    public void OnDismiss() {
        // Dismiss taps within DismissIgnoreTime seconds of showing are ignored.
        if (Time.realtimeSinceStartup > showTime + DismissIgnoreTime) {
            OnCancel();
        }
    }

    protected override void onShow() {
        showTime = Time.realtimeSinceStartup;
    }

    private void onResult() {
        if (callback != null) {
            callback(result);
        }
    }

    protected override void onCancelWindow()
    {
        Button cancel = ButtonCancel.GetComponentInChildren<Button>();
        Button ok = ButtonOk.GetComponentInChildren<Button>();
        // Back acts as the cancel button when it is visible, otherwise as OK. With neither visible
        // it does nothing.
        if (cancel.gameObject.activeInHierarchy && cancel.onClick != null) {
            cancel.onClick.Invoke();
        } else if (ok.gameObject.activeInHierarchy && ok.onClick != null) {
            ok.onClick.Invoke();
        }
    }

    private void populate(string dialogKey) {
        DismissWindow.SetActive(CanDismiss);

        // Example: key QUIT gives Dialogs/MSG_QUIT_TITLE, Dialogs/MSG_QUIT_OK and
        // Dialogs/MSG_QUIT_CANCEL.
        string titleKey = "Dialogs/MSG_" + dialogKey + "_TITLE";
        string okKey = "Dialogs/MSG_" + dialogKey + "_OK";
        string cancelKey = "Dialogs/MSG_" + dialogKey + "_CANCEL";

        string title = Translate.Text(titleKey);
        string ok = Translate.Text(okKey);
        string cancel = Translate.Text(cancelKey);

        TitleText.text = title;
        // Setting the Localize term lets I2 update the text when the language changes.
        TitleText.GetComponent<Localize>().Term = titleKey;

        if (String.IsNullOrEmpty(ok)) {
            ButtonOk.SetActive(false);
        } else {
            ButtonOk.SetActive(true);
            ButtonOkText.GetComponent<Localize>().Term = okKey;
        }

        if (String.IsNullOrEmpty(cancel)) {
            ButtonCancel.SetActive(false);
        } else {
            ButtonCancel.SetActive(true);
            ButtonCancelText.GetComponent<Localize>().Term = cancelKey;
        }
    }
}

/*
 * Dialog that loads like.png from streaming assets into its background before showing. The player
 * then either records a like click and opens the like URL, or closes it after a short block. Shows
 * are counted per instance and stop at GameSettings.LikeAdCap, and the loaded texture is destroyed
 * on hide.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

public class LikeDialog : WindowBase
{
    public float CloseBlockTime = 1f;
    public RawImage Background;

    private float closeEnableTime;

    private int count = 0;

    public static void Show(Action closeAction = null) {
        LikeDialog window = WindowBase.GetWindow("LikeDialog") as LikeDialog;

        // The count rises before the asynchronous load, so a show that is still loading already
        // counts toward the cap.
        if (window && window.count < GameSettings.LikeAdCap) {
            window.count++;

            window.StartCoroutine(window.showLike(closeAction));
        }
    }

    public static void Hide() {
        WindowBase window = WindowBase.GetWindow("LikeDialog");
        if (window) {
            window.HideWindow();
        }
    }

    protected override void Start() {
        base.Start();
    }

    protected override void onShow() {
        // Close is ignored for CloseBlockTime seconds of real time (1 second by default), so a
        // stray tap can't close the dialog at once.
        closeEnableTime = Time.realtimeSinceStartup + CloseBlockTime;
    }

    protected override void onHide(bool success) {
        if (Background.texture != null) {
            // The texture is created at load time for each show, so it is destroyed here instead
            // of being kept between shows.
            UnityEngine.Object.Destroy(Background.texture);
            Background.texture = null;
        }

        Resources.UnloadUnusedAssets();
    }

    protected override void onCancelWindow()
    {
        OnClose();
    }

    public void OnClose() {
        if (Time.realtimeSinceStartup > closeEnableTime) {
            Hide();
        }
    }

    public void OnClick() {
        GameSettings.LikeClicked = true;

        GameTransaction t = new GameTransaction();
        t.AddCustomProperty("likeClicked", 1);
        // The like URL opens once the transaction finishes, whether or not it succeeded.
        t.Execute(false, (bool success) => {
            Hide();

            // Open the like page
            Application.OpenURL(GameSettings.LikeURL);
        });
    }

    private IEnumerator showLike(Action closeAction) {
        string filePath = Path.Combine(Application.streamingAssetsPath, "like.png");

        Texture2D texture = null;

        // A path in URL form can't be read through File, so it is streamed with WWW instead.
        if (filePath.Contains("://")) {
            // Grab it with WWW (stream)
            WWW www = new WWW(filePath);

            yield return www;

            texture = www.textureNonReadable;
            www.Dispose();
        } else {
            // Load it straight from disk
            byte[] data = File.ReadAllBytes(filePath);
            // The 2x2 size is a placeholder: LoadImage resizes the texture to the image, and the
            // true argument drops the CPU-readable copy.
            texture = new Texture2D(2, 2);
            texture.LoadImage(data, true);
        }

        Background.texture = texture;

        ShowWindow(closeAction);
    }
}

/*
 * Dialog that offers one item for sampling through an ad, shown on a shop card priced as SampleAd.
 * Show stores the item before ShowWindow, so onShow can build the card for it. onHide destroys the
 * card, so the next show builds a fresh one for its own item. A successful purchase sets
 * GameData.SampledWeapon and hides the dialog.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

public class SampleDialog : Dialog
{
    public GameObject ShopItemPrefab;
    public float DismissBlockTime = 1f;

    private Item item;
    private float dismissEnableTime;

    ShopItem card;

    public static void Show(Item item, Action closeAction = null) {
        SampleDialog window = WindowBase.GetWindow("SampleDialog") as SampleDialog;

        if (window) {
            window.item = item;

            if (window.Dismiss != null) {
                window.Dismiss.gameObject.SetActive(window.CanDismiss);
            }

            window.ShowWindow(closeAction);
        }
    }

    public static void Hide() {
        WindowBase window = WindowBase.GetWindow("SampleDialog");
        if (window) {
            window.HideWindow();
        }
    }

    protected override void Start() {
        base.Start();
    }

    protected override void onShow() {
        // Without a sampling video, showing leaves the card, the dismiss timer and the buttons
        // untouched.
        if (!AdManager.HasSamplingVideo()) {
            return;
        }

        if (Content.transform.childCount == 0) {
            populateSample();
        }

        if (AdManager.HasSamplingVideo()) {
            card.SetTemporaryPrice(new Price() {
                Type = PriceType.SampleAd
            });
            // The price call-to-action is hidden for the ad price.
            card.PriceCTA.gameObject.SetActive(false);
        } else {
            card.SetTemporaryPrice(null);
        }

        dismissEnableTime = Time.realtimeSinceStartup + DismissBlockTime;
        Button1.interactable = true;
        Dismiss.interactable = true;
    }

    protected override void onHide(bool success) {
        // Clean up card
        for (int i=0; i < Content.transform.childCount; i++) {
            Destroy(Content.transform.GetChild(i).gameObject);
        }
        // Destroy is deferred to the end of the frame, so detaching empties Content now and the
        // childCount check on the next show sees zero.
        Content.transform.DetachChildren();

        Button1.targetGraphic = null;
    }

    protected override void onCancelWindow()
    {
        OnDismiss();
    }

    public void OnSample() {
        // disable the buttons while the transaction is in process
        Button1.interactable = false;
        Dismiss.interactable = false;

        // The buttons come back after the purchase either way; only success records the sample and
        // closes the dialog.
        GameData.Buy(card.GetDisplayPrice().Value, (bool success) => {
            Button1.interactable = true;
            Dismiss.interactable = true;

            if (success) {
                GameData.SampledWeapon = item;

                Hide();
            }
        });
    }

    public void OnDismiss() {
        // Taps before DismissBlockTime has passed since showing are ignored. After that, both
        // buttons lock before hiding.
        if (Time.realtimeSinceStartup > dismissEnableTime) {
            Button1.interactable = false;
            Dismiss.interactable = false;

            Hide();
        }
    }

    private void populateSample() {
        if (Content.transform.childCount == 0) {
            card = Instantiate(ShopItemPrefab).GetComponent<ShopItem>();
            card.transform.SetParent(Content.transform, false);
            card.Populate(item);
            card.UpdateCard();

            Button cardButton = card.Cost.GetComponent<Button>();

            // Button1 takes the card's price button graphic and colours, so it reacts like that
            // button.
            Button1.targetGraphic = cardButton.targetGraphic;
            Button1.colors = cardButton.colors;
        }
    }
}

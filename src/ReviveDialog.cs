/*
 * Revive offer with one shop card for ItemId and a countdown in the title; when the countdown runs
 * out, the game ends. The card and the listeners on the card, Button1 and Dismiss are built on the
 * first show only. Each later show re-prices the card and restarts the countdown. A purchase
 * through the card sends Revive, while dismissing or timing out sends EndGame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

public class ReviveDialog : Dialog
{
    public Text Countdown;
    public GameObject ShopItemPrefab;

    public string ItemId;

    /// <summary>
    /// The countdown starts in seconds: 4.99 floors to 4, so the title shows (4) down to (1).
    /// </summary>
    public float ReviveTime = 4.99f;
    public float DismissBlockTime = 1f;

    private float time;
    private bool countdownPaused;

    ShopItem card;

    public static void Show(Action closeAction = null) {
        Dialog window = WindowBase.GetWindow("ReviveDialog") as Dialog;

        if (window) {
            if (window.Dismiss != null) {
                window.Dismiss.gameObject.SetActive(window.CanDismiss);
            }
                
            window.ShowWindow(closeAction);
        }
    }

    public static void Hide() {
        WindowBase window = WindowBase.GetWindow("ReviveDialog");
        if (window) {
            window.HideWindow();
        }
    }

    protected override void Start() {
        base.Start();
    }

    protected override void onCancelWindow()
    {
        if (Dismiss != null && Dismiss.onClick != null) {
            Dismiss.onClick.Invoke();
        }
    }

    protected override void onShow() {
        // Content stays populated between shows, so the listeners are added only once.
        if (Content.transform.childCount == 0) {
            populateRevive();
        }

        Item i = GameData.GetItem(ItemId);

        // The revive is offered free for an ad only if ad revives are enabled, a payment video is
        // ready, a random roll passes ReviveAdChance, and the item is still at level 0. Otherwise
        // the card shows its normal price.
        if (GameData.EnableAdRevives && 
            AdManager.HasPaymentVideo() && 
            UnityEngine.Random.value <= GameSettings.ReviveAdChance && 
            i.CurrentLevel == 0) {

            // Offer free by ad

            card.SetTemporaryPrice(new Price() {
                Type = PriceType.PaymentAd
            });
        } else {
            // Show price of weapon
            card.SetTemporaryPrice(null);
        }

        StartCoroutine(countDown());
        Button1.interactable = true;
        Dismiss.interactable = true;
    }

    private IEnumerator countDown() {
        yield return null;

        time = ReviveTime;
        countdownPaused = false;

        // Counts in unscaled time, so it still runs when time scale is zero. Whole seconds of 0 or
        // less clear the title, and once time falls below 0 the buttons lock and the game ends.
        while (time >= 0) {
            if (!countdownPaused)
            {
                time -= Time.unscaledDeltaTime;
                updateTitle(Mathf.FloorToInt(time));
            }

            yield return null;
        }
        
        updateTitle(-1);

        Button1.interactable = false;
        Dismiss.interactable = false;

        GameLoop.ExecuteCommand(GameCommand.EndGame);
    }

    private void populateRevive() {
        if (Content.transform.childCount == 0) {
            card = Instantiate(ShopItemPrefab).GetComponent<ShopItem>();
            card.transform.SetParent(Content.transform, false);
            Item i = GameData.GetItem(ItemId);
            card.Populate(i);
            card.UpdateCard();


            // Hook up buyer
            Button cardButton = card.Cost.GetComponent<Button>();

            Button1.targetGraphic = cardButton.targetGraphic;
            Button1.colors = cardButton.colors;

            // OnBuy stops the countdown before sending Revive, so EndGame can't also follow.
            card.OnBuy.AddListener(()=>{
                StopAllCoroutines();
                updateTitle(-1);
                GameLoop.ExecuteCommand(GameCommand.Revive);
            });

            Button1.onClick.AddListener(() => {
                Button1.interactable = false;
                Dismiss.interactable = false;
                StopAllCoroutines();
                updateTitle(-1);

                // Go Ahead and expire dialog
                time = 0;

                // On failure the buttons come back, but the countdown stays stopped.
                card.BuyClicked((bool success) => {
                    if (!success) {
                        Button1.interactable = true;
                        Dismiss.interactable = true;
                    }
                });

                
            });

            Dismiss.onClick.AddListener(() => {
                // Dismiss is ignored for the first DismissBlockTime seconds; with the defaults,
                // time must be below 3.99. After a buy click time is 0, so dismiss works
                // immediately.
                if (time < ReviveTime - DismissBlockTime) {
                    Button1.interactable = false;
                    Dismiss.interactable = false;
                    StopAllCoroutines();
                    updateTitle(-1);

                    GameLoop.ExecuteCommand(GameCommand.EndGame);
                }
            });
        }
    }
    private void updateTitle(int seconds) {
        if (seconds > 0) {
            Countdown.text = string.Format(" ({0})", seconds);
        } else {
            Countdown.text = string.Empty;
        }
    }
}

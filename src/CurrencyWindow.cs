/*
 * Currency store window that builds one ShopPage from the first page of its ShopDefinition once
 * the game account is ready. ShowBlood and ShowTokens open it on category 0 or 1. When an amount
 * is required, they also show a localized message carrying that amount. Closing by back button or
 * cancel is refused while the page reports a transaction in progress.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

public class CurrencyWindow : WindowBase {

    public ShopDefinition Content;
    public ShopPage PagePrefab;
	
    public static void ShowBlood(int required = 0, Action closeAction=null) {
        CurrencyWindow window = WindowBase.GetWindow("CurrencyWindow") as CurrencyWindow;

        if (window) {
            window.ShowWindow(closeAction);
            // The page exists only after population, so opening before the account is ready shows
            // the window without setting a message or category.
            if (window.currencyPage) {
                // Example: ShowBlood(20) sets parameter 20 and the CURRENCY_REQUIRED_BLOOD term. A
                // value of 0 or below hides the message.
                if (required > 0) {
                    window.currencyPage.LocalizeParameter = required;
                    window.currencyPage.Message.GetComponent<Localize>().Term="Dialogs/CURRENCY_REQUIRED_BLOOD";
                    window.currencyPage.Message.gameObject.SetActive(true);
                }
                else {
                    window.currencyPage.Message.gameObject.SetActive(false);
                }
				window.currencyPage.CurrentCategory = 0;
            }
        }
    }
    public static void ShowTokens(int required = 0, Action closeAction=null) {
        CurrencyWindow window = WindowBase.GetWindow("CurrencyWindow") as CurrencyWindow;

        if (window) {
            window.ShowWindow(closeAction);
            if (window.currencyPage) {
                if (required > 0) {
                    window.currencyPage.LocalizeParameter = required;
                    window.currencyPage.Message.GetComponent<Localize>().Term="Dialogs/CURRENCY_REQUIRED_TOKENS";
                    window.currencyPage.Message.gameObject.SetActive(true);
                }
                else {
                    window.currencyPage.Message.gameObject.SetActive(false);
                }
				window.currencyPage.CurrentCategory = 1;
            }
        }
    }

    public static void Hide() {
        WindowBase window = WindowBase.GetWindow("CurrencyWindow");
        if (window) {
            window.HideWindow();
        }
    }

    protected override void Start() {
        base.Start();

        if (GameAccount.Available) {
            populateCurrencyWindow();
        } else {
            GameAccount.OnReady += () => {
                // The page is built only if the window has no children yet, so a later ready event
                // can't add a second page.
                if (window.transform.childCount == 0) {
                    populateCurrencyWindow();
                }	
            };
        }
    }

    protected override void onActivate() {
        // The tutorial overlay is hidden while this window is active and restored on deactivation.
        Tutorials.HideTemporarily();
    }

    protected override void onDeactivate() {
        Tutorials.ShowIfHidden();
    }

    protected override void onCancelWindow()
    {
        // Back is ignored while a purchase is running. The page's own back button follows the same
        // rule. Before the page is built, back just closes the empty window.
        if (!currencyPage || !currencyPage.TransactionInProgress) {
            UISounds.Back();
            HideWindow();
        }
    }

    private void populateCurrencyWindow() {
        currencyPage = Instantiate(PagePrefab);
        currencyPage.Content = Content.Pages[0];
        // SetParent with false keeps the prefab's local layout instead of its world position.
        currencyPage.transform.SetParent(window.transform, false);

        // only display tabs for the magic store
        currencyPage.Header.EnableCurrencyButtons(false);

        currencyPage.OnBack.AddListener(() => {
            // Don't allow exiting while a transaction is in progress
            if (!currencyPage.TransactionInProgress) {
                UISounds.Back();
                HideWindow();
            }
        });

        currencyPage.gameObject.SetActive(true);
    }

    private ShopPage currencyPage;
}

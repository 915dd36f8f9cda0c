/*
 * Shows one item as a shop card inside a dialog. Show stores the item id and sets the dismiss
 * button's visibility, then onShow builds and fills the card when the window appears, and onHide
 * destroys every child of Content. The card's OnBuy event and the dismiss path both call the
 * static Hide, and Escape routes to dismissing.
 */
using System;
using UnityEngine;

/// <summary>
/// Offers one item at its price. A purchase or a dismiss closes it.
/// </summary>
public class SpecialOfferDialog : Dialog
{
    public GameObject ShopItemPrefab;

    private string itemId;
    private ShopItem card;

    public static void Show(string itemId, Action closeAction = null)
    {
        SpecialOfferDialog window = GetWindow("SpecialOfferDialog") as SpecialOfferDialog;
        if (window)
        {
            // The id must be set before ShowWindow, because ShowWindow calls onShow, which reads
            // it to fetch the item.
            window.itemId = itemId;
            if (window.Dismiss != null)
            {
                window.Dismiss.gameObject.SetActive(window.CanDismiss);
            }
            window.ShowWindow(closeAction);
        }
    }

    public static void Hide()
    {
        WindowBase window = GetWindow("SpecialOfferDialog");
        if (window)
        {
            window.HideWindow();
        }
    }

    protected override void onShow()
    {
        // A fresh card is made on each show; onHide removes it, so cards don't pile up across
        // shows.
        card = Instantiate(ShopItemPrefab).GetComponent<ShopItem>();
        card.transform.SetParent(Content.transform, false);
        card.Populate(GameData.GetItem(itemId));
        card.UpdateCard();
        card.OnBuy.AddListener(Hide);

        Button1.interactable = true;
        Dismiss.interactable = true;
    }

    protected override void onHide(bool success)
    {
        for (int i = 0; i < Content.transform.childCount; i++)
        {
            Destroy(Content.transform.GetChild(i).gameObject);
        }
        // Destroy only takes effect at frame end, so detaching empties childCount at once for the
        // next show.
        Content.transform.DetachChildren();
    }

    protected override void onCancelWindow()
    {
        OnDismiss();
    }

    public void OnBuy()
    {
        // Button1 stays off until BuyClicked's callback runs, whatever the outcome, so a second
        // press can't start another purchase meanwhile.
        Button1.interactable = false;
        card.BuyClicked((bool success) =>
        {
            Button1.interactable = true;
        });
    }

    public void OnDismiss()
    {
        Hide();
    }
}

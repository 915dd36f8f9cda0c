using System;
using UnityEngine;

/// <summary>
/// The magic store: the second page of the shop definition, built on the first show.
/// </summary>
public class ShopWindow : WindowBase
{
    public ShopDefinition Content;
    public ShopPage PagePrefab;
    public GameObject Hand;

    private ShopPage page;

    public static void Show(Action closeAction = null)
    {
        ShopWindow shop = GetWindow("ShopWindow") as ShopWindow;
        if (shop)
        {
            shop.open("Weapons", 0, false, closeAction);
        }
    }

    /// <summary>
    /// Opens the weapons scrolled to the nailgun.
    /// </summary>
    public static void ShowNailgun(Action closeAction = null)
    {
        ShopWindow shop = GetWindow("ShopWindow") as ShopWindow;
        if (shop)
        {
            Item[] weapons = GameData.GetCategory("Weapons");
            float position = Array.FindIndex(weapons, i => i.Id == "WP_NAILGUN") / (float)Mathf.Max(1, weapons.Length - 1);
            shop.open("Weapons", position, false, closeAction);
        }
    }

    /// <summary>
    /// Opens the charms scrolled to firstCharmPercentage, with or without the shop's hand.
    /// </summary>
    public static void ShowLuckyCharms(float firstCharmPercentage, bool showHand, Action closeAction)
    {
        ShopWindow shop = GetWindow("ShopWindow") as ShopWindow;
        if (shop)
        {
            shop.open("Charms", firstCharmPercentage, showHand, closeAction);
        }
    }

    public static void Hide()
    {
        WindowBase window = GetWindow("ShopWindow");
        if (window)
        {
            window.HideWindow();
        }
    }

    private void open(string category, float position, bool showHand, Action closeAction)
    {
        if (page == null)
        {
            page = Instantiate(PagePrefab);
            page.Content = Content.Pages[1];
            page.transform.SetParent(window.transform, false);
            page.OnBack.AddListener(onBack);
        }

        ShowWindow(closeAction);
        page.CurrentCategory = Array.IndexOf(page.Content.Categories, category);
        page.Scroll.horizontalNormalizedPosition = position;
        Hand.SetActive(showHand);
    }

    protected override void onHide(bool success)
    {
        // Closing the store ends the boost tutorial's shop step.
        Tutorials.Hide();
    }

    protected override void onCancelWindow()
    {
        onBack();
    }

    private void onBack()
    {
        if (!page.TransactionInProgress)
        {
            UISounds.Back();
            HideWindow();
        }
    }
}

/*
 * Binds a shop card to one Item: Populate subscribes UpdateCard to the item's Changed event,
 * dropping any earlier item's subscription, and OnDestroy drops it again. UpdateCard redraws
 * title, level and cost, taking the cost from GetDisplayPrice. BuyClicked builds one transaction
 * that charges that price, unlocks or levels the item and adds its reward, and marks the parent
 * ShopPage busy until the transaction's callback.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// A shop card for one item. Buying unlocks a locked item or adds a level, and adds the item's
/// reward.
/// </summary>
public class ShopItem : MonoBehaviour
{
    public Text Title;
    public Text Level;
    public SkipCost Cost;
    public Text PriceCTA;
    public UnityEvent OnBuy = new UnityEvent();

    private Item item;
    private Price? temporaryPrice;

    void Awake()
    {
        Cost.GetComponent<Button>().onClick.AddListener(onCostClicked);
    }

    void OnDestroy()
    {
        if (item != null)
        {
            item.Changed -= UpdateCard;
        }
    }

    /// <summary>
    /// Does not redraw; the card shows the new item only after UpdateCard runs or the item changes.
    /// </summary>
    public void Populate(Item item)
    {
        if (this.item != null)
        {
            this.item.Changed -= UpdateCard;
        }
        this.item = item;
        item.Changed += UpdateCard;
    }

    public void UpdateCard()
    {
        Title.text = Translate.Text("Items/" + item.Id);
        if (item.Locked)
        {
            Level.text = Translate.Text("Shop/LOCKED");
        }
        else
        {
            // Items without levels show no level text; level 2 of 5 fills the term's placeholders
            // with 2 and 5.
            Level.text = item.TotalLevels > 0 ? string.Format(Translate.Text("Shop/LEVEL"), item.CurrentLevel, item.TotalLevels) : string.Empty;
        }
        Cost.Populate(GetDisplayPrice());
    }

    public void SetTemporaryPrice(Price? price)
    {
        temporaryPrice = price;
        UpdateCard();
    }

    /// <summary>
    /// The temporary price, else the item's; none when there is nothing left to buy.
    /// </summary>
    public Price? GetDisplayPrice()
    {
        if (temporaryPrice.HasValue)
        {
            return temporaryPrice;
        }

        // A fully levelled item stays buyable while its reward grants blood or tokens.
        bool buyable = item.Locked || item.CurrentLevel < item.TotalLevels || item.Reward.Blood > 0 || item.Reward.Tokens > 0;
        return buyable ? item.Price : (Price?)null;
    }

    public void BuyClicked(Action<bool> callback)
    {
        Price? price = GetDisplayPrice();
        // With nothing to buy, failure is reported to the callback and no transaction is made.
        if (!price.HasValue)
        {
            if (callback != null) callback(false);
            return;
        }

        GameTransaction transaction = new GameTransaction(price);
        if (item.Locked)
        {
            transaction.SetLockStatus(item.Id, false);
        }
        else
        {
            transaction.AdjustLevel(item.Id, 1);
        }
        transaction.BloodAdjustment(item.Reward.Blood);
        transaction.TokenAdjustment(item.Reward.Tokens);

        // The page is found before the transaction, so the same page is cleared in the callback.
        ShopPage page = GetComponentInParent<ShopPage>();
        if (page)
        {
            page.TransactionInProgress = true;
        }

        transaction.Execute(false, (bool success) =>
        {
            if (page)
            {
                page.TransactionInProgress = false;
            }
            if (success)
            {
                OnBuy.Invoke();
            }
            if (callback != null) callback(success);
        });
    }

    private void onCostClicked()
    {
        BuyClicked(null);
    }
}

/*
 * A shop item's lock, level, price and reward, whose NotifyChange raises Changed so subscribed
 * cards such as ShopItem redraw.
 */
using System;

public class Item
{
    public string Id;
    public string Category;
    public bool Locked;
    public int CurrentLevel;
    public int TotalLevels;
    public Price Price;
    public Reward Reward;

    public event Action Changed;

    public void NotifyChange()
    {
        if (Changed != null)
        {
            Changed();
        }
    }
}

public struct Price
{
    public PriceType Type;

    public string Id;

    /// <summary>
    /// The amount for blood and tokens, or the store's price text for money.
    /// </summary>
    public string Quantity;

    /// <summary>
    /// The localization term; its translation holds {0} for the quantity.
    /// </summary>
    public string DisplayText()
    {
        return "Prices/" + Type;
    }
}

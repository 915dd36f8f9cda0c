/// <summary>
/// The shop's pages: the first is the currency page, the second the magic store.
/// </summary>
public class ShopDefinition
{
    public ShopPageDefinition[] Pages;
}

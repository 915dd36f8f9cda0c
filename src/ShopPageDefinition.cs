/// <summary>
/// The item categories of one shop page, one tab each.
/// </summary>
public class ShopPageDefinition
{
    public string[] Categories;
}

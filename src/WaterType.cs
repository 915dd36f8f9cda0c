/// <summary>
/// Enumeration with one value, None, which is also its default.
/// </summary>
public enum WaterType
{
    None
}

using I2.Loc;

public static class Translate
{
    /// <summary>
    /// The key's translation, or empty when there is none.
    /// </summary>
    public static string Text(string key)
    {
        return LocalizationManager.GetTranslation(key) ?? string.Empty;
    }
}

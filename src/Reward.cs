/// <summary>
/// The blood and tokens a mission set or an item grants.
/// </summary>
public class Reward
{
    public int Blood;

    public int Tokens;
}

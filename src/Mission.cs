/// <summary>
/// One objective, located by Set and Objective, whose Accomplished changes only through
/// SetAccomplished.
/// </summary>
public class Mission
{
    public MissionType Type;
    public MissionVariable Variable;
    public int Set;
    public int Objective;
    /// <summary>
    /// Stays null when the mission's CSV row gives no skip price type.
    /// </summary>
    public Price? SkipPrice;
    public string ItemId;
    public bool AnimationPlayed;

    public bool Accomplished { get; private set; }

    public void SetAccomplished(bool accomplished)
    {
        Accomplished = accomplished;
    }
}

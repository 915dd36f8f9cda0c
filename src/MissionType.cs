/// <summary>
/// When a mission holds: always, never, at a variable's target, or at an item level.
/// </summary>
public enum MissionType
{
    Always,
    Never,
    Passed,
    UpgradeLevel
}

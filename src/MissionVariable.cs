public class MissionVariable
{
    public VariableType Type;

    /// <summary>
    /// The target the variable must reach.
    /// </summary>
    public int Value;
}

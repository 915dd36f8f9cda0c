/*
 * Declares plain data records for gameplay changes: an empty GameplayChange base and subclasses
 * that each carry one public value, such as a name, an int array, a Range, a float, a bool or a
 * WaterType. Because the base has no members, a receiver can only tell changes apart by their
 * runtime type.
 */
using UnityEngine;

public class GameplayChange
{
}

public class EnvironmentChange : GameplayChange
{
    public string Name;
}

public class DeaditeTypesChange : GameplayChange
{
    public int[] DeaditeTypes;
}

public class DeaditeCountChange : GameplayChange
{
    /// <summary>
    /// A Range is a min/max pair, and reading its IntValue or FloatValue draws a new random number
    /// each time.
    /// </summary>
    public Range DeaditeCount;
}

public class DeaditeSpeedChange : GameplayChange
{
    public Range DeaditeSpeed;
}

public class DeaditeAggressivenessChange : GameplayChange
{
	public Range DeaditeAggressiveness;
}

public class BlooddropRangeChange : GameplayChange
{
    public Range BlooddropRange;
}

public class WeaponChanceChange : GameplayChange
{
    public Range WeaponChance;
}

public class AmmoChanceChange : GameplayChange
{
    public Range AmmoChance;
}

public class HealthChanceChange : GameplayChange
{
    public Range HealthChance;
}

public class SpellpieceChanceChange : GameplayChange
{
    public Range SpellpieceChance;
}

public class SpeedMultiplierChange : GameplayChange
{
    /// <summary>
    /// The speed is scaled by this factor, while SpeedChange below carries an offset.
    /// </summary>
    public float SpeedMultiplier;
}

public class SpeedChange : GameplayChange
{
    public float SpeedOffset;
}

public class UrgentMusicChange : GameplayChange
{             
    public bool UrgentMusic;
}

public class WaterTypeChange : GameplayChange
{
    public WaterType Type;
}

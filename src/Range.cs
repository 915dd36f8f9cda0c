/*
 * A float min/max pair whose IntValue and FloatValue draw a new random number on every read.
 * Identity, Zero and One are ready-made presets.
 */
using UnityEngine;

public struct Range
{
	public static Range Identity = new Range(0, 1);
	
	public static Range Zero = new Range(0, 0);
	
	public static Range One = new Range(1, 1);
	
	public int IntValue
    {
        get
        {
            // Unity's integer Random.Range excludes Max unless Min equals Max. So Identity (0, 1)
            // always gives 0, and One gives 1.
            return Random.Range((int)Min, (int)Max);
        }
    }
	
	public float FloatValue
    {
        get
        {
            return Random.Range(Min, Max);
        }
    }
	
	public Range(float min, float max)
	{
		Min = min;
		Max = max;
	}

	public float Min;
	
	public float Max;
	
    public override string ToString()
    {
        return string.Format("[Min={0}, Max={1}]", this.Min, this.Max);
    }
}

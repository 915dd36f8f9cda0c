/// <summary>
/// Global static configuration: the mission numbers that enable spells and the various ad offers,
/// ad chances and caps, the number of games between interstitials that GameManager.EndGame checks,
/// spell piece and reward settings, dagger timings and the witch kill reward. Fields without an
/// initialiser start as zero, false or null until something assigns them.
/// </summary>
public class GameSettings
{
	public static bool DebugMode;
	
	public static int SpellEnabledMission;

    public static int ReviveAdsEnabledMission;

    public static int SampleAdsEnabledMission;

    public static float ReviveAdChance = 0.1f;
    
    public static float SampleAdChance = 0.1f;

	public static int InterstitialFrequency = 5;

	public static string HelpURL;
	
	public static int SpellPiecesRequired = 5;
	
	public static bool DisplayCrosshair = true;

    public static bool CheckBufferSupport = false;

    public static float LikeAdChance = 0.1f;

    public static bool LikeClicked = false;

    public static int LikeAdCap = 2;

    public static int LikeAdEnabledMission = 3;
    
    public static string LikeURL = "https://www.facebook.com/examplegamepage";

    public static Reward DefaultUnlockSubstituteReward;
        
    public static Reward DefaultLevelSubstituteReward;

    public static Reward[] DailyRewards;

    public static float KandarianDaggerRechargeTime = 9.5f;

    public static float KandarianDaggerDischargeTime = 0.5f;

    public static int WitchKillReward = 10;
}

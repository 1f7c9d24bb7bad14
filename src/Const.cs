/*
 * Holds shared static values: the PlayerPrefs keys for the launch count and the best loot index,
 * two achievement identifier tables (one per platform), and the sprite names for an ad graphic on
 * each platform.
 */
using UnityEngine;

public class Const : MonoBehaviour {

	public static string numberOfLaunches = "numOfLaunches";
    public static string bestCollectableIndex = "bestCollectableIndex";
    /// <summary>
    /// Twelve entries, read by position in AchievementsManager, so their order must line up with
    /// the indexes its callers pass in.
    /// </summary>
    public static string[] androidAchievements = {"ACHIEVEMENT_ID_1", "ACHIEVEMENT_ID_2", "ACHIEVEMENT_ID_3", "ACHIEVEMENT_ID_4", "ACHIEVEMENT_ID_5", "ACHIEVEMENT_ID_6",  "ACHIEVEMENT_ID_7", "ACHIEVEMENT_ID_8", "ACHIEVEMENT_ID_9", "ACHIEVEMENT_ID_10", "ACHIEVEMENT_ID_11", "ACHIEVEMENT_ID_12"};
    public static string[] iOSAchievements = {"boot", "oyster", "shades", "clownfish", "key", "crystals", "pearls", "ironfish", "batfish", "crown", "medal", "prestige"};
    public static string flyingBirdAdAndroidSpriteName = "flyingBird";
    public static string flyingBirdAdiOSSpriteName = "flyingBird_blue";
	
}

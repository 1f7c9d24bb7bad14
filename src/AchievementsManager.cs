/*
 * Unlocks a Play Games achievement, chosen by its position in the shared Android identifier table.
 */
using UnityEngine;

public class AchievementsManager : MonoBehaviour {

    public void UnlockLootAchievement(int index)
    {
        PlayGameServices.unlockAchievement(Const.androidAchievements[index], true);
    }
	
	
}

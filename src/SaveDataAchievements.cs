using System;

/// <summary>
/// Progress of each achievement, indexed by the Achievement value; an achievement is unlocked
/// once its value reaches H_Achieves.requirements. Entry 28 keeps the crew's morale drop.
/// </summary>
[Serializable]
public class SaveDataAchievements
{
    const int COUNT = 30;

    public int_z[] achievementValues = SaveDataBase.NewArray(COUNT, 0);

    /// <summary>
    /// Adds value to the achievement's progress and unlocks it when the requirement is reached.
    /// </summary>
    public void UpdateAchievement(Achievement achievement, int value)
    {
        int i = (int)achievement;
        int required = H_Achieves.requirements[achievement];
        if (achievementValues[i].Get() >= required)
        {
            return;
        }
        int newValue = achievementValues[i].Get() + value;
        if (newValue >= required && H_Achieves.singletone != null)
        {
            H_Achieves.singletone.UnlockAchieve(achievement);
        }
        else
        {
            achievementValues[i].Set(Math.Min(newValue, required));
        }
    }

    /// <summary>
    /// A finished land mission counts for the landing achievement.
    /// </summary>
    public void UpdateLandGameplayAchivement(int levelType)
    {
        UpdateAchievement(Achievement.DlcLanging, 1);
    }

    public int[] MakeBackup()
    {
        int[] backup = new int[achievementValues.Length];
        for (int i = 0; i < backup.Length; i++)
        {
            backup[i] = achievementValues[i].Get();
        }
        return backup;
    }

    public void RestoreBackup(int[] backup)
    {
        for (int i = 0; i < backup.Length && i < achievementValues.Length; i++)
        {
            achievementValues[i].Set(backup[i]);
        }
    }

    public void CheckValues()
    {
        achievementValues = SaveDataBase.Fix(achievementValues, COUNT, 0);
    }
}

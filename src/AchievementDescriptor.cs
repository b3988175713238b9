using UnityEngine;

/// <summary>An achievement button; it knows the achievement's id on the game service.</summary>
public class AchievementDescriptor : MonoBehaviour
{
    [SerializeField]
    private string achievementId;

    public string GetAchievementId()
    {
        return achievementId;
    }
}

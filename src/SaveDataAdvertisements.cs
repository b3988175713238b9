using System;

/// <summary>
/// Advertising state: the free trial seconds left for perks and speed-up, whether the shop was
/// visited, and how many more times each "watch a video?" question is asked.
/// </summary>
[Serializable]
public class SaveDataAdvertisements
{
    public float freeUsageTimePercs;
    public float freeUsageTimeSpeedUp;
    public bool wasInShop;
    public int messagesHealLeft;
    public int messagesPercLeft;
    public int messagesSpeedUpLeft;

    public void CheckValues()
    {
        freeUsageTimePercs = Math.Max(0f, freeUsageTimePercs);
        freeUsageTimeSpeedUp = Math.Max(0f, freeUsageTimeSpeedUp);
        messagesHealLeft = Math.Max(0, messagesHealLeft);
        messagesPercLeft = Math.Max(0, messagesPercLeft);
        messagesSpeedUpLeft = Math.Max(0, messagesSpeedUpLeft);
    }
}

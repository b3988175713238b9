using System;

/// <summary>
/// Everything a cloud save carries: the profile, the events, the map files (base64, with the
/// index of each in SaveLoadUtils' map file list), the play time and the difficulty.
/// </summary>
[Serializable]
public class CloudDataContainer : SaveDataBase
{
    public SaveDataProfile profile;
    public SaveDataEvents events;
    public string[] maps = new string[0];
    public int[] mapsIDs = new int[0];
    public TimeSpan timeInGame;
    public float difficulty = 1f;

    public override void CheckValues()
    {
        base.CheckValues();
        if (profile == null)
        {
            profile = new SaveDataProfile();
        }
        profile.CheckValues();
        if (events != null)
        {
            events.CheckValues();
        }
        if (maps == null || mapsIDs == null || maps.Length != mapsIDs.Length)
        {
            maps = new string[0];
            mapsIDs = new int[0];
        }
    }
}

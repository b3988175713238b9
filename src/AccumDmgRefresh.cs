/// <summary>Music of sailing the open sea.</summary>
public static class AccumDmgRefresh
{
    /// <summary>H_Sound_Music tracks of the open sea; one is picked at random.</summary>
    static readonly int[] DiscoverTracks = { 0, 1 };

    /// <summary>Starts a sea track, on leaving the map or a town.</summary>
    public static void Play_Discover_Music()
    {
        H_Sound_Music.playTrack(DiscoverTracks[UnityEngine.Random.Range(0, DiscoverTracks.Length)]);
    }
}

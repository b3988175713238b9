/// <summary>
/// Load state of an island on the streamed map. Unloaded comes first, so a new Island starts
/// unloaded until its asset arrives.
/// </summary>
public enum IslandState
{
    Unloaded,
    Loaded,
    Shown,
}

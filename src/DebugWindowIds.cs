/// <summary>
/// Two debug window ids with implicit values: Fps is 0 and ShipCoordinates is 1.
/// </summary>
public enum DebugWindowIds {
    Fps,
    ShipCoordinates,
}

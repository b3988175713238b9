/// <summary>
/// Enumeration of Connection States
/// </summary>
public enum ConnectionState
{
    /// <summary>
    /// Implicit values start at 0, so an unset ConnectionState field reads as Disconnected.
    /// </summary>
    Disconnected,
    Connecting,
    Connected,
    Disconnecting,
    InitializingApplication,
}

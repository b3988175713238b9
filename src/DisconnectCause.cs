/// <summary>
/// Enumeration of causes for Disconnects (used in LoadBalancingClient.DisconnectedCause).
/// </summary>
/// <remarks>
/// Read the individual descriptions to understand what's going on and how to handle the
/// cause.
/// </remarks>
public enum DisconnectCause
{
    /// <summary>Timeout disconnect by server due to missing acknowledgement of sent datagrams.</summary>
    DisconnectByServerTimeout = 1041,

    /// <summary>Server actively disconnected this client via a kick request. Re-connect is usually possible.</summary>
    DisconnectByServerUserLimit = 1042,

    /// <summary>Logic disconnect by server.Possibly another client logged in with the same userID or other unexpected server-side logic.</summary>
    DisconnectByServerLogic = 1043,

    /// <summary>Timeout disconnect by client due to missing acknowledgement of sent datagrams.</summary>
    DisconnectByClientTimeout = 1040,

    /// <summary>Exception in Receive-method of socket usually on some outdated Android phones. Possible Server logic do kick clients because of unknown protocol.</summary>
    InternalReceiveException = 1039,

    /// <summary>Security exception in Connect-method of socket.</summary>
    SecurityExceptionOnConnect = 1022,

    /// <summary>Socket-Exception thrown in Connect-method of socket.</summary>
    ExceptionOnConnect = 1023,

    /// <summary>Exception while connecting with NameServer.</summary>
    Exception = 1026,

    /// <summary>
    /// Members are listed out of numeric order. Client and socket causes lie between 1022 and 1043,
    /// and server-side ones sit just below 32767. Reordering members changes nothing, but editing a
    /// value changes which number maps to which cause.
    /// </summary>
    AuthenticationTicketExpired = 32753,

    //never used by PUN since master does not have a concept of max-cc (the switch to game-server introduces those checks)
    MaxCcuReached = 32757,

    //never used by PUN since master does not have a concept of regions (the switch to game-server introduces those checks)
    InvalidRegion = 32756,

    //never used by PUN since master does not have a concept of user-auth (the switch to game-server introduces those checks)
    InvalidAuthentication = 32767
}

using System;

/// <summary>
/// Options to define how Photon Clients should handle cached events automatically.
/// </summary>
/// <remarks>
/// This impacts only client-handling of incoming events.
/// An event that you send is cached on the server if you set EventCaching or RaiseEventOptions.CachingOption accordingly.
/// Design the caching to fit the case.
///
/// Choose between caching events:
/// - to send them automatically to joining players in a room
/// - to remove events (from the cache) due to another event being fired
/// - to update and remove just-in-time (without change of cached state)
///
/// Caching is applied when sending the event, so each event can be cached differently but mind the order of events.
///
/// AddToRoomCache, RemoveFromRoomCache, RemoveFromRoomCacheForActorsLeft:
/// The RoomCache is most useful to have "state" in the cache that matches the state set by events.
/// It's a list of events (each with different eventCode) which is sent to joining players.
/// Add filters as needed. The typical filters (see EventCaching) differ by event/eventCode. 
/// Filters are:
/// - localPlayer.ID or targetActors
/// - add and remove all with the same eventCode or
/// - add with unique eventCode and remove with specific eventCode or 
/// - remove just some events with a combination of eventCode, localPlayer.ID and teamCode
///
/// SliceIncreaseIndex, SlicePurgeIndex, SlicePurgeUpToIndex:
/// Slices work like a queue or "First In, First Out"-container (FIFO).
/// They can be declared any time and are always *sent to joining players*.
/// The raised events can also be used to purge the "queue".
///
/// SingleArraySlice__:
/// The first events are always the "event slices".
/// Any event per sliceIndex (per slice) will get cached, to be sent to future players.
/// The slice is a simple way of caching many events as "current state".
/// Example for currently visible "objects" (you see/saw them): 
/// Send event "isVisible" on entering/joining and event "isInvisible" on exiting/leaving objects.
/// Objects may enter or leave each in their own pace. They might change before a player joins.
///
/// SingleArraySlicePurge__:
/// You need (optional) purges: 
/// To remove differently cached "slices" (possibly 0..n) per eventCode: "Delete events", per sliceIndex (same events)
/// To remove a whole slice: "Destroy" (all current [events] and reset to new slice)
/// </remarks>
/// <seealso cref="https://doc.photonengine.com/en-us/pun/current/gameplay/cached-events"/>
/// <seealso cref="https://doc.photonengine.com/en-us/pun/current/gameplay/web-extensions/rpc/"/>
public enum EventCaching : byte
{
    /// <summary>
    /// Do not cache this event (default).
    /// </summary>
    DoNotCache = 0,

    /// <summary>
    /// Merges the cache for this eventCode with the existing cache.
    /// </summary>
    [Obsolete]
    MergeCache = 1,

    /// <summary>
    /// Replace all events in cache for this eventCode.
    /// </summary>
    [Obsolete]
    ReplaceCache = 2,

    /// <summary>
    /// Remove any events with this eventCode from the cache.
    /// </summary>
    [Obsolete]
    RemoveCache = 3,

    /// <summary>
    /// Add this event (or operation) to the cache.
    /// </summary>
    AddToRoomCache = 4,

    /// <summary>
    /// Add this event to the cache for actorNumber 0(!), which means: "for all players"
    /// </summary>
    AddToRoomCacheGlobal = 5,

    /// <summary>
    /// Removes one event (by eventcode) of the local player from the cache (that are identified by their eventCode). 
    /// </summary>
    RemoveFromRoomCache = 6,

    /// <summary>
    /// Remove all cached events of players who have now left the room!
    /// </summary>
    RemoveFromRoomCacheForActorsLeft = 7,

    /// <summary>
    /// Add events to a "slice", increasing the slice's index (starting with 0) and removing any "earlier" events of this slice.
    /// When players join (or creating a client in other ways), all slices with events will be sent (eventually).
    /// </summary>
    SliceIncreaseIndex = 10,

    /// <summary>
    /// Add a slice to the list that gets sent to joining players. Change slice index to this events code.
    /// </summary>
    SliceSetIndex = 11,

    /// <summary>
    /// When a PurgeIndex-event is cached to be sent when players join, any events in the 'slice(s)' are neglected.
    /// Can be used for turn-based games, events yourself or when the Master/room does not control the game.
    /// </summary>
    SlicePurgeIndex = 12,

    /// <summary>
    /// All slices starting included from this slice are purged. Can be used to purge a game when the room/master does not control the game.
    /// </summary>
    SlicePurgeUpToIndex = 13,
}

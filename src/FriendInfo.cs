/*
 * Holds a friend's name, online flag and room, and reports one of three states: playing, on master
 * or offline.
 */
using UnityEngine;

public class FriendInfo
{
    public string Name { get; protected internal set; }
    public bool IsOnline { get; protected internal set; }
    public string Room { get; protected internal set; }
    public bool IsInRoom { get { return this.IsOnline && !string.IsNullOrEmpty(this.Room); } }

    public override string ToString()
    {
        return string.Format("{0}\t is: {1}", this.Name, this.IsOnline ? this.IsInRoom ? "playing" : "on master" : "offline");
    }
}

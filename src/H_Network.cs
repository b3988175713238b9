using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The multiplayer facade. The game has no multiplayer server, so it always runs offline: no room,
/// no tournament, this client is the master, and the *_call methods have nothing to send because
/// their callers have already applied the change locally.
/// </summary>
public class H_Network : MonoBehaviour
{
    public static H_Network singletone;

    public static bool TournamentMode;
    public static bool TournamentSpectator;
    public static bool InRoom;

    /// <summary>The colossus attack that would be mirrored to the other players.</summary>
    public static ColossusAttack SynchromizeIT_collosus;

    /// <summary>State of one of the two storm tornados of the shared weather; they show only in a room.</summary>
    [System.Serializable]
    public class Tornado
    {
        public bool showed;
    }

    public Tornado torn1 = new Tornado();
    public Tornado torn2 = new Tornado();

    public InputField NewChatInput;
    public GameObject MAIN_List;
    public GameObject MAIN_button;
    public GameObject MAIN_button_region;
    /// <summary>The chat button of the mobile interface.</summary>
    public GameObject ChatButtonMobile;

    /// <summary>Seconds between connection checks; also the refresh period of the web offers.</summary>
    public float ReconectrFrequencySec = 10f;

    void Awake()
    {
        singletone = this;
    }

    /// <summary>Alone, this client is its own master.</summary>
    public static bool IsMasterClient()
    {
        return true;
    }

    /// <summary>The chat button shows only in a room.</summary>
    public void SetChatButtonActivityMobile(bool active)
    {
        if (ChatButtonMobile != null)
            ChatButtonMobile.SetActive(active && InRoom);
    }

    /// <summary>Offline there is no room to rejoin: leaves the room state off.</summary>
    public void CheckConnection()
    {
        InRoom = false;
        TournamentMode = false;
        TournamentSpectator = false;
    }

    /// <summary>The rain of this hour for the other players (offline: nothing to send).</summary>
    public static void SendRain()
    {
    }

    /// <summary>A left broadside of ship myId at targetId for the other players (offline: nothing to send).</summary>
    public static void ShootRPC_call_Left(int myId, int targetId, int canonSysIndex, int targetZone, float precision, int salvo)
    {
    }

    /// <summary>A right broadside for the other players (offline: nothing to send).</summary>
    public static void ShootRPC_call_Right(int myId, int targetId, int canonSysIndex, int targetZone, float precision, int salvo)
    {
    }

    /// <summary>The hull of a ship after boarding for the other players (offline: nothing to send).</summary>
    public static void ShpFrmClnt(int uniqueId, int caseHP, int flags)
    {
    }

    /// <summary>An artefact used by ship uniqueId for the other players (offline: nothing to send).</summary>
    public static void ArtefCaller(int uniqueId, int slot, float power, int tentacleTarget, int meteorTarget, int flameTarget)
    {
    }

    /// <summary>XP won by the local player for the other players (offline: nothing to send).</summary>
    public static void GainXP_call(int xp)
    {
    }

    /// <summary>A colossus strike for the other players (offline: nothing to send).</summary>
    public static void CallCollosus(Vector3 position, int attackCount)
    {
    }
}

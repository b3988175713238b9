// Stand-in for the Android local notifications plugin: no device notifications here, a sent one is only logged.
using UnityEngine;

public static class LocalNotification
{
    public static void SendNotification(int id, long delayMs, string title, string message, bool sound, bool vibrate, bool lights)
    {
        Debug.Log("LocalNotification " + id + " in " + delayMs + " ms: " + title + " - " + message);
    }

    public static void CancelNotification(int id)
    {
        Debug.Log("LocalNotification " + id + " cancelled");
    }
}

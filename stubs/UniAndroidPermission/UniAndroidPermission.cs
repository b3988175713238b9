// Stand-in for the UniAndroidPermission plugin (Android runtime permissions): permissions are granted; message boxes are logged and answered at once.
using System;
using UnityEngine;

public enum AndroidPermission
{
    WRITE_EXTERNAL_STORAGE
}

public class UniAndroidPermission
{
    public const string PERMISSIONS_WAS_ASKED_FIRST_TIME = "PERMISSIONS_WAS_ASKED_FIRST_TIME";
    public const string PERMISSIONS_WAS_ASKED_SECOND_TIME = "PERMISSIONS_WAS_ASKED_SECOND_TIME";

    private static UniAndroidPermission instance;

    public static UniAndroidPermission Instance { get { return instance ?? (instance = new UniAndroidPermission()); } }

    public void SetNormalTheme() { }

    public bool IsPermitted(AndroidPermission permission) { return true; }

    public void RequestPremission(AndroidPermission permission, Action onAllow, Action onDeny)
    {
        if (onAllow != null) onAllow();
    }

    /// <summary>A granted permission needs no rationale.</summary>
    public bool shouldShowRequestPermissionRationale(AndroidPermission permission) { return false; }

    public void gotoSettings(Action onReturn)
    {
        Debug.Log("UniAndroidPermission: app settings");
        if (onReturn != null) onReturn();
    }

    /// <summary>No plugin string table here: the key is the text.</summary>
    public string GetString(string key) { return key; }

    public void messageBox(string message, string button, Action onClose)
    {
        Debug.Log("UniAndroidPermission: " + message + " [" + button + "]");
        if (onClose != null) onClose();
    }
}

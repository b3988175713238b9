// Stand-in for the Google Play APK expansion (OBB) downloader: the game's data ships with it, so the main expansion file is present under persistentDataPath/obb.
using System.IO;
using UnityEngine;

public static class GooglePlayDownloader
{
    public static string GetExpansionFilePath()
    {
        string path = Path.Combine(Application.persistentDataPath, "obb");
        Directory.CreateDirectory(path);
        return path;
    }

    /// <summary>The main expansion file in expansionFilePath, created empty if absent.</summary>
    public static string GetMainOBBPath(string expansionFilePath)
    {
        string path = Path.Combine(expansionFilePath, "main.1." + Application.identifier + ".obb");
        if (!File.Exists(path)) File.Create(path).Dispose();
        return path;
    }

    public static void FetchOBB()
    {
        Debug.Log("GooglePlayDownloader: fetching the expansion file");
    }
}

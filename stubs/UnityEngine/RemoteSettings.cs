// Stand-in for Unity Remote Settings (UnityEngine.RemoteSettings): no remote server; every key answers its default, and a subscriber gets one Updated at once, as after a fetch.
using System;

namespace UnityEngine
{
    public static class RemoteSettings
    {
        public delegate void UpdatedEventHandler();

        private static UpdatedEventHandler updated;

        /// <summary>Raised when settings arrive; with no server, once for each new subscriber.</summary>
        public static event UpdatedEventHandler Updated
        {
            add { updated += value; value(); }
            remove { updated -= value; }
        }

        public static float GetFloat(string key, float defaultValue) { return defaultValue; }

        public static bool GetBool(string key, bool defaultValue) { return defaultValue; }

        public static int GetInt(string key, int defaultValue) { return defaultValue; }

        public static string GetString(string key, string defaultValue) { return defaultValue; }
    }
}

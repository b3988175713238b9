// Stand-in for Unity's web requests (UnityEngine.WWW, UnityEngine.Networking): there is no network here, so every request fails at once.
namespace UnityEngine
{
    public class WWW : CustomYieldInstruction
    {
        public bool isDone { get { return true; } }
        public string text { get { return string.Empty; } }
        public Texture2D texture { get { return null; } }

        public override bool keepWaiting { get { return false; } }

        public WWW(string url) { }
    }
}

namespace UnityEngine.Networking
{
    internal static class NetworkingPlaceholder { }
}

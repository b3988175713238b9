using System.Runtime.InteropServices;

/// <summary>A path point as the native pathfinder returns it: ground-plane x, y and its bezier flag.</summary>
[StructLayout(LayoutKind.Sequential)]
public struct tmpPPoint
{
    public float x;
    public float y;
    public int bezier;
}

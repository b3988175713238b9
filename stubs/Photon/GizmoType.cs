// Stand-in for the Photon networking library (ExitGames.Client.Photon): only the gizmo shape enum the game draws with.
namespace ExitGames.Client.Photon
{
    public enum GizmoType
    {
        WireSphere,
        Sphere,
        WireCube,
        Cube
    }
}

using UnityEngine;

/// <summary>
/// Keeps the sea's fog and ambient light while a landing location loads, which may bring its own;
/// Explore saves them before loading and restores them once the landing is prepared.
/// </summary>
public class RenderSettingsSaver : SingletonMonoBehaviour<RenderSettingsSaver>
{
    private bool fog;
    private Color fogColor;
    private float fogDensity;
    private Color ambientLight;

    public void SaveSettings()
    {
        fog = RenderSettings.fog;
        fogColor = RenderSettings.fogColor;
        fogDensity = RenderSettings.fogDensity;
        ambientLight = RenderSettings.ambientLight;
    }

    public void RestoreSettings()
    {
        RenderSettings.fog = fog;
        RenderSettings.fogColor = fogColor;
        RenderSettings.fogDensity = fogDensity;
        RenderSettings.ambientLight = ambientLight;
    }
}

/// <summary>
/// Lens dirt of the camera: the light's angle (degrees) that turns the dirt's highlights, set by
/// WeatherController from the sun or moon.
/// </summary>
public static class BokehDirt
{
    public static float Light_RotZ_For_Bokeh;
}

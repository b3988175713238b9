using UnityEngine;

/// <summary>Short flashes of light from shots and blasts.</summary>
public static class H_light
{
    public static Color colorCanonFire = new Color(1f, 0.62f, 0.25f);
    public static Color colorMeteorFire = new Color(1f, 0.4f, 0.15f);
    public static Color colorGunFire = new Color(1f, 0.85f, 0.5f);
    public static Color colorSparks = new Color(1f, 0.95f, 0.75f);
    public static Color colorMinesExplosion = new Color(1f, 0.5f, 0.2f);
    public static Color colorBarrelExplosion = new Color(1f, 0.55f, 0.1f);

    /// <summary>A point light at pos that lights range around it and fades out over seconds.</summary>
    public static void PutLight(Vector3 pos, float seconds, float range, Color color)
    {
        GameObject go = new GameObject("flash");
        go.transform.position = pos;
        Light light = go.AddComponent<Light>();
        light.color = color;
        light.range = range;
        go.AddComponent<LightFlash>().Begin(light, seconds);
    }

    /// <summary>Fades the flash's light to nothing, then removes it.</summary>
    class LightFlash : MonoBehaviour
    {
        const float StartIntensity = 2f;

        Light flash;
        float duration;
        float left;

        public void Begin(Light light, float seconds)
        {
            flash = light;
            duration = Mathf.Max(seconds, 0.01f);
            left = duration;
            flash.intensity = StartIntensity;
        }

        void Update()
        {
            left -= Time.deltaTime;
            if (left <= 0f)
            {
                Destroy(gameObject);
                return;
            }
            flash.intensity = StartIntensity * left / duration;
        }
    }
}

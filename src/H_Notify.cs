using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The on-screen notices: a few slots, each an icon with a short text (a localization key or a
/// count such as "+5 "), shown for some seconds. Each slot in Notify is a Text; its first child
/// Image shows the icon and its child 4, a Text, keeps the text as given (H_Achieves reads it to
/// find the slots showing an achievement).
/// </summary>
public class H_Notify : MonoBehaviour
{
    public static H_Notify singletone;

    public Sprite No_targ;
    public Sprite Gold_Icon;
    public Sprite XP_Icon;
    public Sprite Piastr_Icon;
    public Sprite Overload;
    public Sprite Blinded;
    public Sprite Poisoned;
    public Sprite Escape;
    public Sprite Fire;
    public Sprite No_rain;
    public Sprite Debuf_reload;
    public Sprite Freez;
    public Sprite Slower;

    public Text[] Notify;

    public Color NegativeColor = new Color(1f, 0.3f, 0.25f, 1f);
    public Color PositiveColor = new Color(0.45f, 1f, 0.35f, 1f);

    /// <summary>Seconds over which a notice fades out at its end.</summary>
    const float FadeTime = 0.5f;

    float[] timers;
    bool[] important;
    Sprite[] icons;
    Color[] startColors;
    Vector3[] startScales;
    Vector2[] startPositions;

    void Awake()
    {
        singletone = this;
        int n = Notify.Length;
        timers = new float[n];
        important = new bool[n];
        icons = new Sprite[n];
        startColors = new Color[n];
        startScales = new Vector3[n];
        startPositions = new Vector2[n];
        for (int i = 0; i < n; i++)
        {
            startColors[i] = Notify[i].color;
            startScales[i] = Notify[i].transform.localScale;
            startPositions[i] = Notify[i].rectTransform.anchoredPosition;
            Hide(i);
        }
    }

    /// <summary>
    /// Shows a notice for seconds. With replaceSame a notice showing the same icon is renewed
    /// instead of taking another slot (timers call this every tick). rotateIcon turns the icon a
    /// quarter (flags and faction icons). negative and positive colour the text red or green. slot
    /// picks the slot, -1 takes a free one or else the one closest to its end. An important notice
    /// (an achievement) keeps the slot's scale and place as the caller set them and is never taken
    /// over by another notice.
    /// </summary>
    public static void AddNotify(Sprite icon, float seconds, bool replaceSame, string text, bool rotateIcon = false,
                                 bool negative = false, bool positive = false, int slot = -1, bool isImportant = false)
    {
        if (singletone == null)
            return;
        singletone.Add(icon, seconds, replaceSame, text, rotateIcon, negative, positive, slot, isImportant);
    }

    void Add(Sprite icon, float seconds, bool replaceSame, string text, bool rotateIcon, bool negative, bool positive, int slot, bool isImportant)
    {
        if (slot < 0 || slot >= Notify.Length)
            slot = FindSlot(icon, replaceSame);
        if (slot < 0)
            return;

        Text label = Notify[slot];
        if (!isImportant)
        {
            label.transform.localScale = startScales[slot];
            label.rectTransform.anchoredPosition = startPositions[slot];
        }
        label.text = H_Localization.GetTextLang(text, text);
        label.color = negative ? NegativeColor : positive ? PositiveColor : startColors[slot];
        label.enabled = true;

        Image image = IconOf(slot);
        if (image != null)
        {
            image.sprite = icon;
            image.enabled = icon != null;
            image.SetAlpha(1f);
            image.rectTransform.localRotation = Quaternion.Euler(0f, 0f, rotateIcon ? 90f : 0f);
        }
        Text key = KeyOf(slot);
        if (key != null)
            key.text = text;

        icons[slot] = icon;
        timers[slot] = seconds;
        important[slot] = isImportant;
    }

    int FindSlot(Sprite icon, bool replaceSame)
    {
        if (replaceSame)
            for (int i = 0; i < Notify.Length; i++)
                if (timers[i] > 0f && icons[i] == icon && !important[i])
                    return i;

        int best = -1;
        for (int i = 0; i < Notify.Length; i++)
        {
            if (important[i])
                continue;
            if (timers[i] <= 0f)
                return i;
            if (best < 0 || timers[i] < timers[best])
                best = i;
        }
        return best;
    }

    Image IconOf(int slot)
    {
        return Notify[slot].GetComponentInChildren<Image>(true);
    }

    Text KeyOf(int slot)
    {
        Transform t = Notify[slot].transform;
        return t.childCount > 4 ? t.GetChild(4).GetComponent<Text>() : null;
    }

    void Hide(int slot)
    {
        timers[slot] = 0f;
        important[slot] = false;
        icons[slot] = null;
        Notify[slot].enabled = false;
        Notify[slot].transform.localScale = startScales[slot];
        Notify[slot].rectTransform.anchoredPosition = startPositions[slot];
        Image image = IconOf(slot);
        if (image != null)
            image.enabled = false;
        Text key = KeyOf(slot);
        if (key != null)
            key.text = string.Empty;
    }

    void Update()
    {
        for (int i = 0; i < Notify.Length; i++)
        {
            if (timers[i] <= 0f)
                continue;

            timers[i] -= Time.unscaledDeltaTime;
            if (timers[i] <= 0f)
            {
                Hide(i);
                continue;
            }

            float alpha = Mathf.Clamp01(timers[i] / FadeTime);
            Color c = Notify[i].color;
            Notify[i].color = new Color(c.r, c.g, c.b, alpha);
            Image image = IconOf(i);
            if (image != null)
                image.SetAlpha(alpha);
        }
    }
}

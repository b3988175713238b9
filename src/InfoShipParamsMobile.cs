using UnityEngine;
using UnityEngine.UI;

/// <summary>The ship stats the mobile stats panel shows, one row each.</summary>
public enum ShipParameters
{
    Speed,
    Maneur,
    ParusOpening,
    TrumExtension,
    CanonsShootCount,
    ShootZoneWide,
    ReloadSpeed,
    Distance,
    DefPars,
    DefTeam,
    DefCase,
    ParuHP,
    TeamHP,
    CaseHP,
    RepairPars,
    RepairCase,
    TeamMAX,
    AbordDamage,
    AbordReload,
    Precision,
    ShootZonePrecisTime,
    ArtefMagicMax,
}

/// <summary>
/// Mobile panel of the ship's stats: per parameter its value, coloured green or red when the last
/// recalculation made it better or worse, and what the equipment, skills and buffs add to the
/// bare hull.
/// </summary>
public class InfoShipParamsMobile : RectTransformMonoBehaviour
{
    [SerializeField]
    private InfoShipParameter rowPrefab;

    [SerializeField]
    private Transform rowsParent;

    [SerializeField]
    private Text shipNameText;

    [SerializeField]
    private Image shipIcon;

    public Color NormalColor = Color.white;
    public Color BetterColor = new Color(0.45f, 1f, 0.35f, 1f);
    public Color WorseColor = new Color(1f, 0.3f, 0.25f, 1f);

    /// <summary>ConfigPanel keeps this value as "no earlier value".</summary>
    const float NoValue = -1000f;

    /// <summary>Title keys, by ShipParameters (the Tovar stat names).</summary>
    static readonly string[] TitleKeys =
    {
        "_Speed", "_Maneur", "_ParusOpening", "_TrumExtension", "_CanonsShootCount", "_ShootZone_Wide",
        "_ReloadSpeed", "_distance", "_Def_pars", "_Def_team", "_Def_case", "_ParuHP", "_TeamHP", "_CaseHP",
        "_RepairPars", "_RepairCase", "_TeamMAX", "_AbordDamage", "_AbordDmg_shoot", "_Precision",
        "_ShootZone_PrecisTime", "_ArtefMagicMax",
    };

    private InfoShipParameter[] rows;
    private bool expanded = true;

    /// <summary>Builds one row per parameter; called once by ConfigPanel.</summary>
    public void Init()
    {
        if (rows != null)
            return;
        rows = new InfoShipParameter[TitleKeys.Length];
        for (int i = 0; i < rows.Length; i++)
        {
            InfoShipParameter row = Instantiate(rowPrefab);
            row.transform.SetParent(rowsParent, false);
            row.ShipParameter = (ShipParameters)i;
            row.TitleText.text = H_Localization.GetTextLang(TitleKeys[i], TitleKeys[i]);
            row.ValueText.text = string.Empty;
            row.DeltaText.text = string.Empty;
            rows[i] = row;
        }
        H_Localization.LanguageChanged += OnLanguageChanged;
    }

    void OnDestroy()
    {
        H_Localization.LanguageChanged -= OnLanguageChanged;
    }

    void OnLanguageChanged()
    {
        for (int i = 0; i < rows.Length; i++)
            rows[i].TitleText.text = H_Localization.GetTextLang(TitleKeys[i], TitleKeys[i]);
    }

    /// <summary>
    /// Opens the full panel (true) or folds it to its header (false); folding also clears the
    /// green and red marks.
    /// </summary>
    public void ChangeState(bool isExpanded)
    {
        expanded = isExpanded;
        if (rowsParent != null)
            rowsParent.gameObject.SetActive(expanded);
        if (!expanded && rows != null)
            foreach (InfoShipParameter row in rows)
                row.ValueText.color = NormalColor;
    }

    /// <summary>Shows the hull the stats belong to.</summary>
    public void FillShipParameters(Tovar ship)
    {
        if (ship == null)
            return;
        if (shipNameText != null)
            shipNameText.text = H_Localization.GetTextLang(ship._ID, ship._ID);
        if (shipIcon != null)
            shipIcon.sprite = ship.spriteIcon;
    }

    /// <summary>
    /// Shows the new value; it turns green when it got better than was and red when worse. For
    /// moreIsBetter false (reload and aiming times) a smaller value is better.
    /// </summary>
    public void SetParameterChange(ShipParameters parameter, float was, float now, bool moreIsBetter)
    {
        InfoShipParameter row = Row(parameter);
        row.ValueText.text = now.ToString("0.#");
        if (was == NoValue || was == now)
            row.ValueText.color = NormalColor;
        else
            row.ValueText.color = (now > was) == moreIsBetter ? BetterColor : WorseColor;
    }

    /// <summary>
    /// Shows what is added to the hull's own value, rounded to step (1 or 0.1) with its sign and
    /// suffix, green when it helps and red when it harms; nothing when it rounds to zero.
    /// </summary>
    public void SetParameterDelta(ShipParameters parameter, float delta, bool moreIsBetter, string suffix, float step)
    {
        float rounded = Mathf.Round(delta / step) * step;
        if (rounded == 0f)
        {
            SetParameterDelta(parameter, string.Empty, null);
            return;
        }
        string text = (rounded > 0f ? "+" : string.Empty) + rounded.ToString(step < 1f ? "0.0" : "0") + suffix;
        SetParameterDelta(parameter, text, (rounded > 0f) == moreIsBetter);
    }

    /// <summary>Shows a ready delta text; better null leaves it uncoloured.</summary>
    public void SetParameterDelta(ShipParameters parameter, string text, bool? better)
    {
        InfoShipParameter row = Row(parameter);
        row.DeltaText.text = text;
        row.DeltaText.color = better == null ? NormalColor : better.Value ? BetterColor : WorseColor;
    }

    InfoShipParameter Row(ShipParameters parameter)
    {
        Init();
        return rows[(int)parameter];
    }
}

using System;
using System.Collections.Generic;
using System.Reflection;
using AWE_global;
using UnityEngine;

/// <summary>
/// The goods table. Awake reads Resources/TowarList: each "&lt;Добавить&gt;" line starts a new
/// item, and every other line is "field value" with a Tovar field name (_Type takes a SlotType
/// name; "_Price_TOW ID count" adds one goods price; GetIconHere takes an item ID). Lines
/// starting with // are skipped. An item's _SysIndex is its place in the file.
/// </summary>
public class TowarListLoad : MonoBehaviour
{
    public List<Tovar> Tovars = new List<Tovar>();

    // The goods the code names, found by their _ID: the field name, except that the crew ranks
    // are TA_n, TC_n, TP_n and TW_n (boarding, cannon, sail, wounded; the IDs Events uses).
    public static Tovar TEAM_rank_A1, TEAM_rank_A2, TEAM_rank_A3, TEAM_rank_A4, TEAM_rank_A5;
    public static Tovar TEAM_rank_C1, TEAM_rank_C2, TEAM_rank_C3, TEAM_rank_C4, TEAM_rank_C5;
    public static Tovar TEAM_rank_P1, TEAM_rank_P2, TEAM_rank_P3, TEAM_rank_P4, TEAM_rank_P5;
    public static Tovar TEAM_rank_Wund1, TEAM_rank_Wund2, TEAM_rank_Wund3, TEAM_rank_Wund4, TEAM_rank_Wund5;
    public static Tovar XP_pointTowar, Skill_pointTowar;
    public static Tovar Free_ammo_pirates, Free_ammo_dominion, FreeAmmoKnippel;
    public static Tovar Rum, I_was_Here, Oscar;

    void Awake()
    {
        TextAsset textAsset = Resources.Load("TowarList") as TextAsset;
        Tovars = Parse(textAsset.text);
        foreach (FieldInfo f in typeof(TowarListLoad).GetFields(BindingFlags.Public | BindingFlags.Static))
        {
            string id = f.Name.StartsWith("TEAM_rank_") ? "T" + f.Name[10] + "_" + f.Name[f.Name.Length - 1] : f.Name;
            f.SetValue(null, Tovars.Find(t => t._ID == id));
        }
    }

    public static List<Tovar> Parse(string text)
    {
        List<Tovar> tovars = new List<Tovar>();
        List<string[]> links = new List<string[]>(); // item, field, id[, count] - resolved at the end
        Tovar t = null;
        foreach (string line in text.Split('\n'))
        {
            string[] w = line.Split(new char[] { ' ', '\t', '\r' }, StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0 || w[0].StartsWith("//")) continue;
            if (w[0] == "<Добавить>")
            {
                t = new Tovar();
                t._SysIndex = tovars.Count;
                tovars.Add(t);
                continue;
            }
            if (w[0] == "_Price_TOW" || w[0] == "GetIconHere")
            {
                links.Add(new string[] { t._SysIndex.ToString(), w[0], w[1], w.Length > 2 ? w[2] : "0" });
                continue;
            }
            FieldInfo f = typeof(Tovar).GetField(w[0]);
            string v = string.Join(" ", w, 1, w.Length - 1);
            if (f.FieldType == typeof(int)) f.SetValue(t, int.Parse(v));
            else if (f.FieldType == typeof(int_z)) f.SetValue(t, new int_z(int.Parse(v)));
            else if (f.FieldType == typeof(bool)) f.SetValue(t, bool.Parse(v));
            else if (f.FieldType == typeof(SlotType)) f.SetValue(t, Enum.Parse(typeof(SlotType), v));
            else f.SetValue(t, v);
        }
        foreach (string[] link in links)
        {
            Tovar owner = tovars[int.Parse(link[0])];
            Tovar target = tovars.Find(x => x._ID == link[2]);
            if (link[1] == "GetIconHere")
            {
                owner.GetIconHere = target;
                continue;
            }
            Array.Resize(ref owner._Price_TOW, owner._Price_TOW.Length + 1);
            Array.Resize(ref owner._Price_TOW_cnt, owner._Price_TOW_cnt.Length + 1);
            owner._Price_TOW[owner._Price_TOW.Length - 1] = target;
            owner._Price_TOW_cnt[owner._Price_TOW_cnt.Length - 1] = new int_z(int.Parse(link[3]));
        }
        return tovars;
    }
}

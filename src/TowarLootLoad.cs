using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The loot tables that the ship list names ("Лут ID"), read from Resources/LootList on first use,
/// after the goods table has loaded in Awake: a "&lt;Добавить&gt; ID" line starts a loot, and each
/// "goodsID chance min max" line adds one kind of goods to it ("Piastres" is money, "Gold" gold).
/// </summary>
public class TowarLootLoad : MonoBehaviour
{
    private List<Loot> lootList;

    public List<Loot> LootList
    {
        get
        {
            if (lootList == null) Load();
            return lootList;
        }
    }

    private void Load()
    {
        lootList = new List<Loot>();
        TextAsset textAsset = Resources.Load("LootList") as TextAsset;
        Loot loot = null;
        foreach (string line in textAsset.text.Split('\n'))
        {
            string[] w = line.Split(new char[] { ' ', '\t', '\r' }, StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0 || w[0].StartsWith("//")) continue;
            if (w[0] == "<Добавить>")
            {
                loot = new Loot();
                loot.ID = w[1];
                loot.TowarIndex = new int[0];
                loot.TowarChance = new int[0];
                loot.TowarMin = new int[0];
                loot.TowarMax = new int[0];
                lootList.Add(loot);
                continue;
            }
            int index = w[0] == "Piastres" ? -1 : w[0] == "Gold" ? -2 : ConfigPanel.Singleton.TowarListLoad.Tovars.Find(t => t._ID == w[0])._SysIndex;
            int n = loot.TowarIndex.Length + 1;
            Array.Resize(ref loot.TowarIndex, n);
            Array.Resize(ref loot.TowarChance, n);
            Array.Resize(ref loot.TowarMin, n);
            Array.Resize(ref loot.TowarMax, n);
            loot.TowarIndex[n - 1] = index;
            loot.TowarChance[n - 1] = int.Parse(w[1]);
            loot.TowarMin[n - 1] = int.Parse(w[2]);
            loot.TowarMax[n - 1] = int.Parse(w[3]);
        }
    }
}

/*
 * Holds serialized, read-only pistol stats. Icon searches the config's Tovar list for the Tovar
 * whose _ID equals Id on every read, returning its sprite or null when none matches.
 */
using UnityEngine;
using System;

[Serializable]
public class PistolData
{
    [SerializeField] private string id;
    [SerializeField] private int damage;
    [SerializeField] private int reload;
    [SerializeField] private int shoots;

    public string Id { get { return id; } }
    public int Damage { get { return damage; } }
    public int Reload { get { return reload; } }
    public int Shoots { get { return shoots; } }

    public Sprite Icon { get {
            Tovar data = ConfigPanel.Singleton.TowarListLoad.Tovars.Find(t => t._ID == Id);
            return data != null ? data.spriteIcon : null;
        } }
}

/*
 * A serializable holder of inspector-assigned sprites for ships, a monster and a fort, exposed
 * read-only.
 */
using UnityEngine;

[System.Serializable]
public class AutoFocusIcons
{
	public Sprite[] ShipIcons
	{
		get { return shipIcons; }
	}

	public Sprite MonsterIcon
	{
		get { return monsterIcon; }
	}

	public Sprite FortIcon
	{
		get { return fortIcon; }
	}

#region PRIVATE

	[SerializeField] Sprite[] shipIcons = null;
	[SerializeField] Sprite monsterIcon = null;
	[SerializeField] Sprite fortIcon = null;

#endregion
}

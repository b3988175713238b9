/*
 * Stores a ship ID and the flags Allay and AlreadySpouned on a GameObject.
 */
using UnityEngine;

public class ShipSpoun: MonoBehaviour
{
	public string ShipID;
	public bool Allay;
	public bool AlreadySpouned;
}

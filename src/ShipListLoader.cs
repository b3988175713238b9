/*
 * Builds the enemy ship parameter list from a text of whitespace-separated keywords, each followed
 * by its value tokens. In dev mode the text is read from a file on disk, otherwise from a
 * Resources text asset, and loot and goods are resolved by ID against the lists passed in. Awake
 * publishes the static instance with an empty list, so readers before Start see no ships. Start
 * then fills the list from TowarListLoad and T_Core's loot list and deactivates the GameObject.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShipListLoader : MonoBehaviour
{
	public static ShipListLoader SingletoneEnemy;

	public List<ShipParams> ShipParams { get; private set; }
	public TowarListLoad TowarListLoad;

	private void Awake()
	{
		SingletoneEnemy = this;
		ShipParams = new List<ShipParams>();
	}

	void Start()
	{
		ShipParams = GetShipParams(TowarListLoad.Tovars, T_Core.MySelf.TowarLootLoad.LootList);
		gameObject.SetActive(false);
	}

	public static List<ShipParams> GetShipParams(List<Tovar> tovars, List<Loot> lootList)
	{
		List<ShipParams> ShipParams = new List<ShipParams>();
		TextAsset textAsset = null;
		string text = null;
		ShipParams newShip = null;

		// load shiplist

		if (H_Core.DEV_MODE)
		{
			text = System.IO.File.ReadAllText(@"BalancingDevMode\ShipsListEnemy.txt");
			if (text == null)
			{
				Debug.Log ("no such balancing file");
			}
		} else
		{
			textAsset = Resources.Load ("ShipsListEnemy") as TextAsset;
			if (textAsset == null)
			{
				Debug.Log ("no such file");
			}
		}

		// process shiplist

		if (text != null || textAsset != null)
		{
			string[] dataArry;
			if (H_Core.DEV_MODE)
			{
				// Splitting on '\r' as well keeps the carriage return of CRLF lines from clinging
				// to a keyword or number.
				dataArry = text.Split(new char[] { ' ', '\t', '\r', '\n' });
			}
			else
			{
				// Consecutive separators yield empty tokens; these, and value tokens, pass through
				// the switch and match no keyword.
				dataArry = textAsset.text.Split(new char[] { ' ', '\t', '\r', '\n' });
			}

			int i1 = 0;
			bool endOfCycle = false;

			int ship_count = 0;
			for (int i = 0; i < dataArry.Length; i++)
			{
				switch (dataArry[i])
				{
				case "<Добавить>":
					// Each new ship restarts its artefact slot count. MyArrayNumber is the
					// negative running count: the first ship gets -1, the second -2.
					i1 = 0;
					newShip = new ShipParams ();
					ShipParams.Add (newShip);
					ship_count++;
					newShip.MyArrayNumber = -ship_count;
					newShip._PrecissionOnUs = 100;
					break;
				case "ID": newShip.ID = dataArry [i + 1]; break;
				case "Название": newShip.NameLang = dataArry [i + 1]; break;
				// The file counts hulls from 1, so "Корпус 1" stores CaseIndex 0. A non-numeric
				// value makes int.Parse throw, aborting the whole load.
				case "Корпус": newShip.CaseIndex = int.Parse (dataArry [i + 1]) - 1; break;

				case "Декор_корпуса": newShip.CaseDecor = int.Parse (dataArry [i + 1]); break;
				case "Раскраска": newShip.CaseColor = int.Parse (dataArry [i + 1]); break;
				
				case "Декор_нос": newShip.dcr_nose = int.Parse(dataArry[i + 1]); break;
				case "Декор_борт": newShip.dcr_bort = int.Parse(dataArry[i + 1]); break;
				case "Декор_аура": newShip.dcr_aura = int.Parse(dataArry[i + 1]); break;
				case "Декор_вода": newShip.dcr_watr = int.Parse(dataArry[i + 1]); break;
				case "Декор_шлейф": newShip.dcr_ptch = int.Parse(dataArry[i + 1]); break;

				case "Меткость_по_нам": newShip._PrecissionOnUs = int.Parse(dataArry[i + 1]); break;

				case "Фракция": newShip.Fraction = T_Core.ParseFraction(dataArry[i + 1]); break;
				case "Герб": newShip.Herb = int.Parse(dataArry[i + 1]); break;


				case "Лут":
					// The first loot with a matching ID wins. With no match the field keeps its
					// earlier value.
					for (int u = 0; u < lootList.Count; u++)
					{
						if (lootList [u].ID == dataArry [i + 1])
						{
							newShip.ShipLoot = lootList [u];
							break;
						}
					}
					break;
				case "Скорость": newShip.Base_Speed = int.Parse (dataArry [i + 1]); break;    
				case "Скорость_открытия_парусов": newShip.Base_Parus_Open = int.Parse(dataArry[i + 1]); break;
				case "Маневренность": newShip.Base_Maneur = int.Parse (dataArry [i + 1]); break;
				case "Перезаряд": newShip.Base_Reload = int.Parse (dataArry [i + 1]); break;
				case "Меткость_ИИ": newShip.Base_Precission = int.Parse (dataArry [i + 1]); break;
				case "Ширина_зоны_атаки_ИИ": newShip.Base_Width = int.Parse (dataArry [i + 1]); break;
					case "Опыт_и_известность": newShip.XP_and_POP = int.Parse(dataArry[i + 1]); break;
				case "Количество_выстрелов": newShip.Base_Shoot_count = int.Parse (dataArry [i + 1]); break;
				case "Абордаж_урон":
					// This keyword takes two values, min then max, from the next two tokens.
					newShip.Base_Abord_min = int.Parse (dataArry [i + 1]);
					newShip.Base_Abord_max = int.Parse (dataArry [i + 2]);
					break;
				case "Абордаж_перезаряд": newShip.Base_Abord_rel = int.Parse (dataArry [i + 1]); break;
				case "Дальность": newShip.Base_Range = int.Parse (dataArry [i + 1]); break;
				case "Броня_корпус": newShip.Base_DefCase = int.Parse (dataArry [i + 1]); break;
				case "Броня_команда": newShip.Base_DefTeam = int.Parse (dataArry [i + 1]); break;
				case "Броня_парус": newShip.Base_DefParu = int.Parse (dataArry [i + 1]); break;
				case "Корпус_HP": newShip.Base_MaxHP_Case = int.Parse (dataArry [i + 1]); break;
				case "Парус_HP": newShip.Base_MaxHP_Paru = int.Parse (dataArry [i + 1]); break;
				case "Команда_HP": newShip.Base_MaxHP_Team = int.Parse (dataArry [i + 1]); break;
				case "Артефакт":
					// Artefacts fill slots 0–3 in order; a fifth is ignored, and an unknown ID
					// uses up no slot.
					if (i1 == 4) {
						break;
					}
					for (int u = 0; u < tovars.Count; u++) {
						if (tovars [u]._ID == dataArry [i + 1]) {
							newShip.ArtefactOnBoard [i1] = tovars [u];
							i1++;
							break;
						}
					}
					break;
				case "Ядра_корпус":
					for (int u = 0; u < tovars.Count; u++)
						if (tovars [u]._ID == dataArry [i + 1]) {
							newShip.Amunition_case = tovars [u];
							break;
						}
					break;
				case "Ядра_парус":
					for (int u = 0; u < tovars.Count; u++)
						if (tovars [u]._ID == dataArry [i + 1]) {
							newShip.Amunition_paru = tovars [u];
							break;
						}
					break;
				case "Ядра_команда":
					for (int u = 0; u < tovars.Count; u++)
						if (tovars [u]._ID == dataArry [i + 1]) {
							newShip.Amunition_team = tovars [u];
							break;
						}
					break;
				case "<Копировать_предыдущий>":
					i1 = 0;
					// The copy inherits every stat, loot, ammo and _PrecissionOnUs from the
					// previous ship. Only its artefacts are cleared so it can list its own. Copy
					// gives it a separate artefact array, so the original keeps its own.
					newShip = newShip.Copy ();
					ShipParams.Add (newShip);
					newShip.ArtefactOnBoard [0] = null;
					newShip.ArtefactOnBoard [1] = null;
					newShip.ArtefactOnBoard [2] = null;
					newShip.ArtefactOnBoard [3] = null;

					ship_count++;
					newShip.MyArrayNumber = -ship_count;
					break;
				case "<Конец_файла>": 
					// Tokens after this marker are ignored; without it parsing runs to the end of
					// the text.
					endOfCycle = true;
					break;
			}
			if (endOfCycle){break;}
		}
	}

		return ShipParams;
	}
}

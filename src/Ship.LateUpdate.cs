/*
 * Runs each frame after Update to keep a ship's visuals in line, and does nothing for preview
 * ships. For non-tower ships it corrects large tilt, places the left and right telegraph objects
 * and animates the cannons. At water quality 3 it also moves two wave objects to the front and
 * back of the ship.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public partial class Ship : MonoBehaviour
{
	private void LateUpdate()
	{
		if (is_Preview)
		{
			return;
		}

		if (BlockRam > 0f)
		{
			BlockRam -= Time.deltaTime;
		}

		// The spectator check and the marker's first four children are shown every frame until
		// child 0 is active.
		if (H_Network.TournamentSpectator && MyMarker != null && !MyMarker.transform.GetChild(0).gameObject.activeSelf)
		{
			MyMarker.transform.GetChild(0).gameObject.SetActive(true);
			MyMarker.transform.GetChild(1).gameObject.SetActive(true);
			MyMarker.transform.GetChild(2).gameObject.SetActive(true);
			MyMarker.transform.GetChild(3).gameObject.SetActive(true);
		}

		if (!IsTower)
		{
			AntibugTimer += Time.deltaTime;
			// eulerAngles returns values from 0 to 360, so a slight -2° tilt reads as 358 and also
			// causes the reset once the timer is past 10 seconds.
			if (AntibugTimer > 10f)
			{
				float x = MyTransform.rotation.eulerAngles.x;
				float y = MyTransform.rotation.eulerAngles.y;
				float z = MyTransform.rotation.eulerAngles.z;
				if (Mathf.Abs(x) > 10f || Mathf.Abs(z) > 10f)
				{
					MyTransform.rotation = Quaternion.Euler(0, y, 0);
				}
			}

			if (is_Me)
			{
				Telegraph_LEFT.transform.localRotation = Quaternion.Euler(0f, 90 + NewControlling.ShootRotationL, 0f);
				Telegraph_RIGHT.transform.localRotation = Quaternion.Euler(0f, -90 + NewControlling.ShootRotationR, 0f);

				Vector3 localPosition = new Vector3(0.088f, 0, 0);

				if (Auto_camera.FirstPerson)
				{
					localPosition.z = FirstPersonCampos.localPosition.y * 0.4f;
				}

				Telegraph_LEFT.transform.localPosition = localPosition;
				// The right telegraph uses the mirrored offset, x = -0.088.
				localPosition.x = -localPosition.x;

				Telegraph_RIGHT.transform.localPosition = localPosition;

				for (int i = 0; i < Canons.Length; i++)
				{
					// Otbros is read with the Canons indices, so it needs at least Canons.Length
					// entries.
					if (Otbros[i] != 0f)
					{
						Canons[i].transform.localPosition = new Vector3(Otbros[i], 0f, 0f);
						H_math.Fade(ref Otbros[i], 0f, 0.2f);
					}
					if (Auto_camera.FirstPerson)
					{
						// The first half of Canons follows the right aim and the rest follow the
						// left. With 6 cannons, indices 0–2 use ShootRotationR.
						if (i < Canons.Length / 2)
						{
							Canons[i].transform.localRotation = Quaternion.Euler(0f, 0f, NewControlling.ShootRotationR);
						}
						else
						{
							Canons[i].transform.localRotation = Quaternion.Euler(0f, 0f, NewControlling.ShootRotationL);
						}
					}
				}
			}
			else
			{
				// Other players' telegraphs are placed in world space, 0.05 above the ship and
				// turned ±90° from its heading.
				Telegraph_LEFT.transform.position = transform.position + Vector3.up * 0.05f;
				Telegraph_LEFT.transform.rotation = Quaternion.Euler(0f, Ship_RotationCurr360 + 90f, 0f);

				Telegraph_RIGHT.transform.position = transform.position + Vector3.up * 0.05f;
				Telegraph_RIGHT.transform.rotation = Quaternion.Euler(0f, Ship_RotationCurr360 - 90f, 0f);
			}
		}
		else
		{
			if (Telegraph_LEFT != null)
			{
				Telegraph_LEFT.transform.position = transform.position + Vector3.up * 0.05f;
			}
		}

		if (SingletonMonoBehaviour<SavesManager>.Instance.Settings.waterQuality == 3 && !IsTower)
		{
			float y2 = Wave1.transform.position.y;
			float y3 = Wave2.transform.position.y;
			Vector3 position = transform.position + MyNewVisualTransform.forward * 0.5f;
			Vector3 position2 = transform.position - MyNewVisualTransform.forward * 0.5f;
			position.y = y2;
			position2.y = y3;
			H_math.Flow(ref SmoothWave1, position.y, 3, 4);
			H_math.Flow(ref SmoothWave2, position2.y, 3, 4);
			Wave1.transform.position = position;
			Wave2.transform.position = position2;
		}
	}
}

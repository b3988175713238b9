/*
 * Partial Ship members that apply armour to incoming damage, drive the sail texture scroll and
 * sail materials, fade and show aiming precision on a target's UI image, and steer the ship so a
 * chosen target lies abeam. Damage and precision helpers are pure per-call calculations. The sail
 * methods write to the shared ParusesRenderer material, or to the ParusJunk child renderers.
 * LockOnTarget only writes Ship_RotationChange through RotateAngles, leaving the turn to whatever
 * reads that field.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public partial class Ship : MonoBehaviour
{
    private static float positionAround = 0;
    private static int Num = 0;

    public static GameObject[] MapShipsArray = new GameObject[0];
	public static Ship[] ShipsArray = new Ship[0];

	public int GetDmgCaseWithDefence(int baseDmgCase)
	{
		// The result never goes below zero: base 5 against defence 8 gives 0, not -3. The local
		// player's ship (is_Me) takes its defence from ConfigPanel instead of its own DefenceCase.
		return is_Me ? Mathf.Max(0, baseDmgCase - ConfigPanel.__Def_case) : Mathf.Max(0, baseDmgCase - DefenceCase);
	}

	public int GetDmgParusWithDefence(int baseDmgParus)
	{
		return is_Me ? Mathf.Max(0, baseDmgParus - ConfigPanel.__Def_pars) : Mathf.Max(0, baseDmgParus - DefenceParus);
	}

	public int GetDmgTeamWithDefence(int baseDmgTeam)
	{
		return is_Me ? Mathf.Max(0, baseDmgTeam - ConfigPanel.__Def_team) : Mathf.Max(0, baseDmgTeam - DefenceTeam);
	}

	public void ChangeMyAimState(bool isActivate)
	{
		if (PrecisionImage)
			PrecisionImage.gameObject.SetActive(isActivate);
	}

	public void MinimizeSailsView()
	{
			SetSailsTextureOffset(.1f);
	}

    private void UpdateSailsView()
    {
        // Speed drives how far the sails are unrolled unless AlwaysShowFullSails forces the full
        // value 1; in first person the local ship's value is scaled by 0.47.
        float yOffset = AlwaysShowFullSails ? 1 : Ship_CurrentSpeed;
        yOffset = is_Me && Auto_camera.FirstPerson ? yOffset * 0.47f : yOffset;
        SetSailsTextureOffset(yOffset);
    }

    private void SetSailsTextureOffset(float yOffset)
    {
        if (ParusJunk.Length == 0 && ParusesRenderer)
        {
            // Maps yOffset to a texture shift: 1 gives 0 (fully shown), 0.1 gives -0.765, 0 gives
            // -0.85. Ships with ParusJunk, which IsJunk reports, skip this scrolling.
            var offset = new Vector2(0f, yOffset * 0.85f - 0.85f);
            ParusesRenderer.material.SetTextureOffset("_MainTex", offset);
            ParusesRenderer.material.SetTextureOffset("_DetailAlbedoMap", offset);
        }
    }

    private void SetSailsTextureAndMaterial(Texture texture, Material material = null)
	{
        if (ParusesRenderer)
        {
            if (material)
                ParusesRenderer.material = material;
            ParusesRenderer.material.SetTexture("_DetailAlbedoMap", texture);

            // Junk sails have their own renderers on child 0 and, when present, child 1 of each
            // ParusJunk entry, so the texture and material go to each of them too.
            for (var i = 0; i < ParusJunk.Length; i++)
            {
                var rend0 = ParusJunk[i].GetChild(0).GetComponent<Renderer>();
                if (material)
                    rend0.material = material;
                rend0.material.SetTexture("_DetailAlbedoMap", texture);

                if (ParusJunk[i].childCount > 1)
				{
                    var rend1 = ParusJunk[i].GetChild(1).GetComponent<Renderer>();
                    if (material)
                        rend1.material = material;
                    rend1.material.SetTexture("_DetailAlbedoMap", texture);
                }
            }
        }
    }

    private float GetPrecissionDelta(int targetZone)
	{
        switch (targetZone)
		{
		// Zone 0 fades twice as fast per frame as zone 1, and zone 2 fades at 0.7 times that rate.
		case 0: return Time.deltaTime * 2f; //near
		case 2: return Time.deltaTime * 0.7f; // far
        default: return Time.deltaTime;
        };
	}

    private void FadePrecissionTime(ref float precissionTime, int targetZone)
	{
			if (precissionTime > 0f )
			{
				// fade
				precissionTime = Math.Max(0f, precissionTime - GetPrecissionDelta(targetZone) * 1.5f);
			}
	}

	private void SetPrecisionOnLastTarget (ref Ship lastTarget, float precision)
	{
		// A positive precision shows the fill amount. Zero or less hides the image and clears the
		// caller's reference through ref, so the caller stops tracking that target.
		if (precision > 0f)
		{

			if (lastTarget.PrecisionImage)
			{
				lastTarget.PrecisionImage.gameObject.SetActive(true);
				lastTarget.PrecisionImage.fillAmount = precision;
			}
		} else
		{

			if (lastTarget.PrecisionImage)
			{
				lastTarget.PrecisionImage.gameObject.SetActive(false);
			}

			lastTarget = null;
		}
	}

	public static void ClearShips()
	{
		foreach (var x in ShipsArray) 
		{
			// Keeps the local player's ship and towers. Unity's Destroy is deferred to the end of
			// the frame.
			if (x != T_Core.MyShip && !x.IsTower)
			Destroy(x.gameObject);
		}

		RecalcShipList ();
	}

	private void LockOnTarget()
	{
		// The left target takes priority. The rotation that turns the ship's right (or, for the
		// right target, its left) axis toward the target gives the yaw still needed to bring it
		// abeam.
		if (TargetLeft != null)
		{
			Quaternion dummyRotation = Quaternion.FromToRotation (
				transform.right, TargetLeft.transform.position - transform.position
				);
			RotateAngles (dummyRotation.eulerAngles.y);
		}
		else if (TargetRight != null)
		{
			Quaternion dummyRotation = Quaternion.FromToRotation(
				transform.right * -1f, TargetRight.transform.position - transform.position
				);
			RotateAngles (dummyRotation.eulerAngles.y);
		}
	}

	private void RotateAngles(float angleDifferense)
	{
		float speed = 45f;
		// Wraps yaw into -180..180 so the turn takes the shorter way: 270 becomes -90.
		if (angleDifferense > 180)
		{
			angleDifferense -= 360;
		}

		// The turn-speed factor is |angle|/15, clamped to 0.3..1. At -90° it is 1, at 3° it is
		// 0.3, so small errors still close at a floor rate.
		float angleAimingDeltaSpeed = Mathf.Clamp (Mathf.Abs (angleDifferense) / 15f, 30f/100f, 1f);

		Ship_RotationChange = angleDifferense * Time.deltaTime * speed * angleAimingDeltaSpeed;
	}
	
    public bool IsJunk()
    {
        return ParusJunk.Length > 0;
    }

    /// <summary>
    /// Zoom is -1, so the following members take the values 0 through 3.
    /// </summary>
    public enum ViewType { Zoom = -1, Default, FirstPerson, Boarding, CaptainSkills }
}

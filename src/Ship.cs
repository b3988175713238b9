/*
 * Switches a ship's visuals and physics between view modes and starts or stops the particle
 * effects on its artefact slots. SetShipView first puts the mast hull and sails on layer 14 and
 * updates the wind indicator. It then runs one branch per ViewType, toggling the LOD and detailed
 * hulls, physics props, decor, loot chests and officers. For the player's ship (is_Me) it also
 * drives the shared NewControlling controls and the H_camera, and for preview ships it finally
 * hides all decor. The artefact methods share the Artefact_ON_pfx flags, so a slot started by
 * SetArtefactPFX_ON can later be stopped by type.
 */
using UnityEngine;
using Random = UnityEngine.Random;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.Events;
using System.Collections.Generic;
using System.Linq;
using System;

public partial class Ship : MonoBehaviour
{
	/// <summary>
	/// Each branch sets the full state it needs instead of undoing the previous mode, so a new mode
	/// must set every object it cares about. A viewType that matches no branch still gets the layer
	/// reset, the camera settings and the preview cleanup.
	/// </summary>
	public void SetShipView(ViewType viewType)
	{ if (CaseDET_Macht != null) CaseDET_Macht.layer = 14;
		if (ParusesRenderer) ParusesRenderer.gameObject.layer = 14;
        // The wind indicator on the player's ship is shown only when the game is in neither
        // boarding nor explore mode.
        if (is_Me && windDirection) windDirection.enabled = !Explore.AbordageMode && !Explore.ExploreMode;
		if (viewType == ViewType.Zoom)
		{ if (CaseDET_Macht != null) CaseDET_Macht.layer = 1;
			if (ParusesRenderer) ParusesRenderer.gameObject.layer = 1;
            if (CaseLOD != null) CaseLOD.SetActive(false);
			if (CaseDET_Macht != null) CaseDET_Macht.SetActive(false);
			// CaseDET is moved up to the ship's parent, so it no longer follows the ship's
			// transform while hidden. The detailed modes reparent it back.
			if (CaseDET != null) { CaseDET.gameObject.SetActive(false); CaseDET.transform.parent = transform.parent; }
			if (FirstPersonCampos != null) FirstPersonCampos.gameObject.SetActive(false);
			if(PirateOnShip!=null)PirateOnShip.SetActive(false);
			// The officer sprite is allowed only when a detailed hull exists.
			if (CaseDET != null) AllowOffixerSprite = true;
            for (int i = 0; i < ArtefactGO.Length; i++)
                if (ArtefactGO[i] != null) ArtefactGO[i].SetActive(false);
            for (int i = 0; i < WithCollisionsOrRigid.Length; i++) WithCollisionsOrRigid[i].SetActive(false);
			for (int i = 0; i < LootChests.Length; i++) LootChests[i].SetActive(false);
        }
        else if (viewType == ViewType.Default)
        { for (int i = 0; i < LootChests.Length; i++) LootChests[i].SetActive(false);
		
		
		
			bool trueLite = is_Me && SingletonMonoBehaviour<SavesManager>.Instance.Settings.waterQuality > 0 && !Explore.ExploreMode;
            trueLite = false;
			if (trueLite)
			{ if (CaseLOD != null) CaseLOD.SetActive(false);
				if (CaseDET_Macht != null) CaseDET_Macht.SetActive(true);
				if (FirstPersonCampos != null) FirstPersonCampos.gameObject.SetActive(true);
                if (MapFP != null) MapFP.gameObject.SetActive(false);
				if (MyNightLightsPFX != null) MyNightLightsPFX.gameObject.SetActive(false);
				AllowOffixerSprite = false; Officers1.gameObject.SetActive(false);
				for (int i = 0; i < WithCollisionsOrRigid.Length; i++)
				{ WithCollisionsOrRigid[i].SetActive(true);
					if (WithCollisionsOrRigid[i].GetComponent<CapsuleCollider>() != null) WithCollisionsOrRigid[i].GetComponent<CapsuleCollider>().enabled = false;
					if (WithCollisionsOrRigid[i].GetComponent<MeshCollider>() != null) WithCollisionsOrRigid[i].GetComponent<MeshCollider>().enabled = false;
					if (WithCollisionsOrRigid[i].GetComponent<BoxCollider>() != null) WithCollisionsOrRigid[i].GetComponent<BoxCollider>().enabled = false;
					if (WithCollisionsOrRigid[i].GetComponent<Rigidbody>() != null) WithCollisionsOrRigid[i].GetComponent<Rigidbody>().isKinematic = true;
				}
				if (CaseDET != null)
				{ CaseDET.gameObject.SetActive(true);
					// GetChild(0) needs MyNewVisualTransform to have at least one child. The
					// stored local position and rotation then place the detailed hull on that
					// child.
					CaseDET.transform.parent = MyNewVisualTransform.GetChild(0);
					CaseDET.transform.localPosition = DetailCaseCoord;
					CaseDET.transform.localRotation = DetailCaseRot;
				}
			}
            else
            { if (CaseDET_Macht != null) CaseDET_Macht.SetActive(false);
				if (MapFP != null) MapFP.gameObject.SetActive(false);
				if (MyNightLightsPFX != null) MyNightLightsPFX.gameObject.SetActive(true);
				if (FirstPersonCampos != null) FirstPersonCampos.gameObject.SetActive(false);
				for (int i = 0; i < WithCollisionsOrRigid.Length; i++) WithCollisionsOrRigid[i].SetActive(false);
                AllowOffixerSprite = true;
                if (Officers1 != null) Officers1.gameObject.SetActive(true);
				if (CaseDET != null) { CaseDET.gameObject.SetActive(false); CaseDET.transform.parent = transform.parent; }
				if (CaseDET != null) AllowOffixerSprite = true;
				if (CaseLOD != null) CaseLOD.SetActive(true);
			}
			// The steering wheel on the player's UI follows the saved wheelEnabled setting.
			if (is_Me) NewControlling.singletone.shturwal.gameObject.SetActive(SingletonMonoBehaviour<SavesManager>.Instance.Settings.wheelEnabled);
			if (PirateOnShip != null) PirateOnShip.SetActive(false);
			
			if (is_Me)
			{ if(UnderAbordage!=null) H_camera.CurCamera.Zoom_targ = H_camera.CurCamera.Zoom = 2.2f;
				
				// All target offsets, random shake values and rotation offsets are zeroed, which
				// returns the camera to a neutral framing after the other modes.
				H_camera.CurCamera.TARGposOfsX = H_camera.CurCamera.TARGposOfsY = H_camera.CurCamera.TARGposOfsZ = 0;
				H_camera.CurCamera.randYkeep = H_camera.CurCamera.randXkeep = H_camera.CurCamera.randZkeep = 0;
				H_camera.CurCamera.YrotOfs = H_camera.CurCamera.XrotOfs = H_camera.CurCamera.ZrotOfs = H_camera.CurCamera.Rot_Y = H_camera.CurCamera.Targ_Rot_Y = 0;
				NewControlling.singletone.ArefactBlock.SetActive(true);
				// Each non-null decor entry must carry a Renderer, or GetComponent returns null
				// and the assignment throws.
				for (int i = 0; i < Decor_BORT.Length; i++) if (Decor_BORT[i] != null) Decor_BORT[i].GetComponent<Renderer>().enabled = true;
				for (int i = 0; i < Decor_AURA.Length; i++) if (Decor_AURA[i] != null) Decor_AURA[i].GetComponent<ParticleSystem>().enableEmission = true;
			}
			
			for (int i = 0; i < ArtefactGO.Length; i++)
                if (ArtefactGO[i] != null) ArtefactGO[i].SetActive(true);
		
		
        } else if (viewType == ViewType.FirstPerson)
        { for (int i = 0; i < LootChests.Length; i++) LootChests[i].SetActive(false);
			// In first person the props are visible but have their colliders off and are
			// kinematic, so they do not take part in physics.
			for (int i = 0; i < WithCollisionsOrRigid.Length; i++)
			{ WithCollisionsOrRigid[i].SetActive(true);
				if (WithCollisionsOrRigid[i].GetComponent<CapsuleCollider>() != null) WithCollisionsOrRigid[i].GetComponent<CapsuleCollider>().enabled = false;
				if (WithCollisionsOrRigid[i].GetComponent<MeshCollider>() != null) WithCollisionsOrRigid[i].GetComponent<MeshCollider>().enabled = false;
				if (WithCollisionsOrRigid[i].GetComponent<BoxCollider>() != null) WithCollisionsOrRigid[i].GetComponent<BoxCollider>().enabled = false;
				if (WithCollisionsOrRigid[i].GetComponent<Rigidbody>() != null) WithCollisionsOrRigid[i].GetComponent<Rigidbody>().isKinematic = true;
			}
			if (MyNightLightsPFX != null) MyNightLightsPFX.gameObject.SetActive(false);
			if (CaseLOD != null) CaseLOD.SetActive(false);
			if (CaseDET_Macht != null) CaseDET_Macht.SetActive(false);
			if (MapFP != null) MapFP.gameObject.SetActive(true);
			if (FirstPersonCampos != null) FirstPersonCampos.gameObject.SetActive(true);
			// This hides the wheel on the shared controls without checking is_Me.
			NewControlling.singletone.shturwal.gameObject.SetActive(false);
	
			if (PirateOnShip != null) PirateOnShip.SetActive(false);
			Officers1.gameObject.SetActive(false);
			if (CaseDET != null)
			{ AllowOffixerSprite = false; CaseDET.gameObject.SetActive(true);
				CaseDET.transform.parent = MyNewVisualTransform.GetChild(0);
				CaseDET.transform.localPosition = DetailCaseCoord;
				CaseDET.transform.localRotation = DetailCaseRot;
			}
            for (int i = 0; i < ArtefactGO.Length; i++)
                if (ArtefactGO[i] != null) ArtefactGO[i].SetActive(true);
            for (int i = 0; i < Decor_BORT.Length; i++) if (Decor_BORT[i] != null) Decor_BORT[i].GetComponent<Renderer>().enabled = false;
			for (int i = 0; i < Decor_AURA.Length; i++) if (Decor_AURA[i] != null) Decor_AURA[i].GetComponent<ParticleSystem>().enableEmission = false;
			if (is_Me) NewControlling.singletone.ArefactBlock.SetActive(true);
		} else if(viewType == ViewType.Boarding)
		{ for (int i = 0; i < LootChests.Length; i++) LootChests[i].SetActive(!is_Me);
			// Boarding is the only mode that enables the props' colliders and makes their
			// rigidbodies dynamic, so here they react to physics.
			for (int i = 0; i < WithCollisionsOrRigid.Length; i++)
			{ WithCollisionsOrRigid[i].SetActive(true);
				if (WithCollisionsOrRigid[i].GetComponent<CapsuleCollider>() != null) WithCollisionsOrRigid[i].GetComponent<CapsuleCollider>().enabled = true;
				if (WithCollisionsOrRigid[i].GetComponent<MeshCollider>() != null) WithCollisionsOrRigid[i].GetComponent<MeshCollider>().enabled = true;
				if (WithCollisionsOrRigid[i].GetComponent<BoxCollider>() != null) WithCollisionsOrRigid[i].GetComponent<BoxCollider>().enabled = true;
				if (WithCollisionsOrRigid[i].GetComponent<Rigidbody>() != null) WithCollisionsOrRigid[i].GetComponent<Rigidbody>().isKinematic = false;
			
			}
			if (MyNightLightsPFX != null) MyNightLightsPFX.gameObject.SetActive(false);
			if (CaseLOD != null) CaseLOD.SetActive(false);
			if (CaseDET_Macht != null) CaseDET_Macht.SetActive(true);
			if (MapFP != null) MapFP.gameObject.SetActive(false);
			if (FirstPersonCampos != null) FirstPersonCampos.gameObject.SetActive(false);
			NewControlling.singletone.shturwal.gameObject.SetActive(false);
	
			if (PirateOnShip != null) PirateOnShip.SetActive(false);
			Officers1.gameObject.SetActive(false);
			if (CaseDET != null)
			{ AllowOffixerSprite = false; CaseDET.gameObject.SetActive(true);
				CaseDET.transform.parent = MyNewVisualTransform.GetChild(0);
				CaseDET.transform.localPosition = DetailCaseCoord;
				CaseDET.transform.localRotation = DetailCaseRot;
			}
            
			// Speed is zeroed in the sail UI, on this ship, and on the boarding partner if there
			// is one, so neither ship drifts during boarding.
			NewControlling.singletone.SetParusSpeed(0);	NewControlling.singletone.Set_spd_Icon(0);
			Ship_CurrentSpeed = Ship_TargetSpeed = 0;
			if (UnderAbordage != null) UnderAbordage.Ship_CurrentSpeed = UnderAbordage.Ship_TargetSpeed = 0;
			for (int i = 0; i < ArtefactGO.Length; i++)
                if (ArtefactGO[i] != null) ArtefactGO[i].SetActive(false);
            for (int i = 0; i < Decor_BORT.Length; i++) if (Decor_BORT[i] != null) Decor_BORT[i].GetComponent<Renderer>().enabled = false;
			for (int i = 0; i < Decor_AURA.Length; i++) if (Decor_AURA[i] != null) Decor_AURA[i].GetComponent<ParticleSystem>().enableEmission = false;
			// The artefact block is hidden here whether or not this is the player's ship.
			NewControlling.singletone.ArefactBlock.SetActive(false);
			
			
		
		}
		else if(viewType == ViewType.CaptainSkills)
        { for (int i = 0; i < LootChests.Length; i++) LootChests[i].SetActive(false);
		
		
			if (MyNightLightsPFX != null) MyNightLightsPFX.gameObject.SetActive(false);
			if (CaseLOD != null) CaseLOD.SetActive(false);
			if (CaseDET_Macht != null) CaseDET_Macht.SetActive(true);
			if (MapFP != null) MapFP.gameObject.SetActive(false);
			for (int i = 0; i < WithCollisionsOrRigid.Length; i++)
			{ WithCollisionsOrRigid[i].SetActive(true);
				if (WithCollisionsOrRigid[i].GetComponent<CapsuleCollider>() != null) WithCollisionsOrRigid[i].GetComponent<CapsuleCollider>().enabled = false;
				if (WithCollisionsOrRigid[i].GetComponent<MeshCollider>() != null) WithCollisionsOrRigid[i].GetComponent<MeshCollider>().enabled = false;
				if (WithCollisionsOrRigid[i].GetComponent<BoxCollider>() != null) WithCollisionsOrRigid[i].GetComponent<BoxCollider>().enabled = false;
				if (WithCollisionsOrRigid[i].GetComponent<Rigidbody>() != null) WithCollisionsOrRigid[i].GetComponent<Rigidbody>().isKinematic = true;
			}
			if (CaseDET != null) {  AllowOffixerSprite = false;  CaseDET.gameObject.SetActive(true); }
			if (CaseDET != null) { CaseDET.gameObject.SetActive(true);
				CaseDET.transform.parent = MyNewVisualTransform.GetChild(0);
				CaseDET.transform.localPosition = DetailCaseCoord;
				CaseDET.transform.localRotation = DetailCaseRot;
			}
			if (FirstPersonCampos != null) FirstPersonCampos.gameObject.SetActive(true);
			NewControlling.singletone.shturwal.gameObject.SetActive(false);
	
			// This is the only branch that shows the pirate model.
			if (PirateOnShip != null) PirateOnShip.SetActive(true);
			Officers1.gameObject.SetActive(false);
			if (is_Me) NewControlling.singletone.ArefactBlock.SetActive(true);
            for (int i = 0; i < Decor_BORT.Length; i++) if (Decor_BORT[i] != null) Decor_BORT[i].GetComponent<Renderer>().enabled = true;
			// Here the hull decor renderers stay on while the aura particles stop emitting.
			for (int i = 0; i < Decor_AURA.Length; i++) if (Decor_AURA[i] != null) Decor_AURA[i].GetComponent<ParticleSystem>().enableEmission = false;
            for (int i = 0; i < ArtefactGO.Length; i++)
                if (ArtefactGO[i] != null) ArtefactGO[i].SetActive(true);
			
		}
		// Applied after every camera field above has been changed, so the player's camera picks up
		// the final values.
		if (is_Me) H_camera.CurCamera.Set3Dsettings();
        // Runs after the branch, so on preview ships it overrides whatever decor the branch
        // enabled. Union merges the five decor arrays and drops duplicate references.
        if (is_Preview)
        { AllowOffixerSprite = false; Officers1.gameObject.SetActive(false);
			foreach (var thisI in Decor_AURA.Union(Decor_BORT).Union(Decor_NOSE).Union(Decor_PTCH).Union(Decor_WATR))
				if (thisI != null) thisI.gameObject.SetActive(false);
        }
	}
	public NewEvent InitedFromHere { get; set; }

    /// <summary>
    /// Waits 0.1 s, then clears the particles of the path decor. The slot comes from
    /// T_Core.MyShip.DecoInx_Path, and a negative index means there is none, although the index is
    /// applied to this ship's own Decor_PTCH array.
    /// </summary>
    IEnumerator ClearPatchPFX()
    { yield return new WaitForSeconds(0.1f);
        if (T_Core.MyShip.DecoInx_Path >= 0 && Decor_PTCH[T_Core.MyShip.DecoInx_Path] != null) Decor_PTCH[T_Core.MyShip.DecoInx_Path].GetComponent<ParticleSystem>().Clear();
    }
	/// <summary>
	/// Starts the coroutine by its name, and does nothing for tournament spectators.
	/// </summary>
	public void ClearPFX_caller() { if (!H_Network.TournamentSpectator) StartCoroutine("ClearPatchPFX"); }
    /// <summary>
    /// Plays every direct child particle system of the slot. Play(false) does not recurse into
    /// grandchildren. Setting the flag lets SetArtefactPFX_OFF find the slot later.
    /// </summary>
    public void SetArtefactPFX_ON(int indx)
    {
        if (ArtefactGO[indx] != null)
        {   Artefact_ON_pfx[indx] = true;
            Transform artefactTransform = ArtefactGO[indx].transform;
            for (var i1 = 0; i1 < artefactTransform.childCount; i1++)
                if (artefactTransform.GetChild(i1).GetComponent<ParticleSystem>() != null)
                    artefactTransform.GetChild(i1).GetComponent<ParticleSystem>().Play(false);
        }
    }
    /// <summary>
    /// Scans the first ArtefactsLimit slots and stops those whose item's _UnvrsalSysIndex equals
    /// TYPE and whose flag is set. StopEmitting lets particles already spawned live out their
    /// lifetime, for example a smoke trail fades instead of vanishing.
    /// </summary>
    public void SetArtefactPFX_OFF(int TYPE)
    { for (int i = 0; i < ArtefactsLimit; i++)               
            if (ArtefactTovar[i] != null)
            if (ArtefactTovar[i]._UnvrsalSysIndex == TYPE)
                if (Artefact_ON_pfx[i])
                {
                    // This checks the array itself, not the element at index i.
                    if (ArtefactGO != null)
                    {
                        for (var i1 = 0; i1 < ArtefactGO[i].transform.childCount; i1++)
                            if (ArtefactGO[i].transform.GetChild(i1).GetComponent<ParticleSystem>() != null)
                                ArtefactGO[i].transform.GetChild(i1).GetComponent<ParticleSystem>().Stop(false, ParticleSystemStopBehavior.StopEmitting);
                    }  Artefact_ON_pfx[i] = false;
                }
    }
}

/*
 * Applies artefact abilities from a ship's equipment slots and handles what follows when a tower
 * is destroyed. RunArtefact reads the slot's item index and, for the local player, recomputes
 * power and energy cost from the item plus perk bonuses. It then switches on that index to set
 * effect timers, spawn effects or damage a target; a missing target clears Good, which cancels the
 * network broadcast, the energy charge and the cooldown. CheckForDestroing_TOWER is guarded by HP
 * and sinkin, and sets sinkin so later calls skip its body. It advances scripted event counters,
 * grants loot, reputation, morale and XP to the local player, and switches the tower to its
 * destroyed look.
 */
using System;
using UnityEngine;
using Auto_WEAPON;
public partial class Ship : MonoBehaviour
{
    /// <summary>
    /// SlotActivation indexes ArtefactTovar and ArtefactGO. power is a percentage, and the local
    /// player's own ship replaces it. The three Ship arguments are the targets used by the octopus,
    /// the single-target and the flamethrower cases. AnyEnemyFar only chooses the wording of the
    /// no-target notification. SendNetwork decides whether a successful activation is broadcast.
    /// </summary>
    public void RunArtefact(int SlotActivation, float power, Ship OctoTrg, Ship MeteorFlashMortarMnogostwTrg, Ship FlameThrowTrg, bool AnyEnemyFar, bool SendNetwork)
    {
        // A negative slot or an empty slot leaves ActiveSlotID at 0, which matches no switch case,
        // so nothing is applied.
        int ActiveSlotID = 0;
        if (SlotActivation >= 0 && ArtefactTovar[SlotActivation] != null)
        {
            ActiveSlotID = ArtefactTovar[SlotActivation]._UnvrsalSysIndex;
        }
        bool Good = true;
        if (is_Me)
        {
            // The cost is the item's energy cost plus the slot's perk adjustment. The same sum is
            // recomputed when energy is deducted at the end, so the two formulas must change
            // together.
            int Cost = ArtefactTovar[SlotActivation]._ArtefEnergyCost + ConfigPanel.Artef_perk_EnCost[SlotActivation];
            // For the local player the caller's power is overwritten with the item's magic power
            // plus the perk bonus. This overwritten value is also what gets sent in the network
            // call.
            power = ArtefactTovar[SlotActivation]._ArtefMagicPow + ConfigPanel.Artef_perk_Power[SlotActivation];
            if (SavesManager.Profile.currentArtefactPower < Cost)
            {
                Good = false;
            }
        }
        // power is a percentage, so 150 becomes 1.5. Every case below scales its durations and
        // damage by this factor; for example, case 1 then adds 5 * 1.5 = 7.5 to the shield.
        float POWER = power * 0.01f;
        if (Good)
        {
            if (ActiveSlotID >= 1)
            {
                // Slots 8, 9, 10 and 12 drive the particle systems of their own slot object below,
                // so the shared slot effect is only switched on for the other indices.
                if (ActiveSlotID != 8 && ActiveSlotID != 9 && ActiveSlotID != 10 && ActiveSlotID != 12)
                {
                    SetArtefactPFX_ON(SlotActivation);
                }
            }
            switch (ActiveSlotID)
            {
                // Shield and heal use += and stack across activations, while case 3 assigns its
                // reload value and so restarts it instead of extending it.
                case 1: Artef_Shld += 5 * POWER; break;
                case 2:
                    Artef_Heal += 2.5f * POWER;
                    H_Sound_Music.PlayClipAt(T_Core.MySelf.Healer, this.transform.position, 0.6f);
                    // The repair effect is spawned at the origin and follows the ship through
                    // attachto; the reference is kept in MyHealer.
                    GameObject curAnRepair = (GameObject)Instantiate(T_Core.MySelf.FastRepair_Pref, new Vector3(0, 0, 0), Quaternion.Euler(270, 0, 0));
                    MyHealer = curAnRepair.GetComponent<FxTexTrans>();
                    MyHealer.attachto = this.gameObject;
                    MyHealer.Alpha = 0.3f;
                    MyHealer.GBcolors = 0;
                    break;
                case 3:
                    // Assigned rather than added, so reactivating resets the reload boost to 3 *
                    // POWER.
                    Artef_Reload = 3 * POWER;
                    GameObject RLOAD = (GameObject)Instantiate(T_Core.MySelf.FastRELOADER_Pref, new Vector3(0, 0, 0), Quaternion.Euler(270, 0, 0));
                    MyReload = RLOAD.GetComponent<FxTexTrans>();
                    MyReload.attachto = this.gameObject;
                    MyReload.Alpha = 0.3f;
                    MyReload.GBcolors = 0;
                    break;
                case 4:
                    // The octopus spawns on the target and registers itself as the target's
                    // OctoOnMe. Its GoAway time scales with POWER, but the 40/40/30 damage is
                    // fixed. lastHitedBy credits this ship for a resulting kill.
                    if (OctoTrg != null)
                    {
                        GameObject OCT = (GameObject)Instantiate(T_Core.MySelf.Octopus, OctoTrg.transform.position, H_math.ZeroAngle);
                        OctoTrg.OctoOnMe = OCT.GetComponent<Octopus>();
                        OctoTrg.OctoOnMe.AttachTo = OctoTrg.gameObject;
                        T_Core.MySelf.PutSinkinFast(OctoTrg.transform.position);
                        OctoTrg.OctoOnMe.GoAway = 4 * POWER;
                        OctoTrg.DamageShip(40, 40, 30, 0, true, is_Me);
                        OctoTrg.lastHitedBy = this;
                        Artef_Octo = 1;
                    }
                    else
                    {
                        if (is_Me)
                        {
                            // Only the local player gets the notice; AnyEnemyFar chooses the "too
                            // far" key over the "no target" key.
                            if (AnyEnemyFar) { H_Notify.AddNotify(H_Notify.singletone.No_targ, 3, false, "notf_toofar"); }
                            else { H_Notify.AddNotify(H_Notify.singletone.No_targ, 3, false, "notf_notarg"); }
                        }
                        // On failure a small positive value is written instead of the 1 used on
                        // success.
                        Artef_Octo = (0.01f);
                        Good = false;
                    }
                    break;
                case 5:
                    // The camera position is only a placeholder; it is used only when a target
                    // exists, and in that case it is overwritten.
                    Vector3 telefrPOS = H_camera.CurCamera.transform.position;
                    if (MeteorFlashMortarMnogostwTrg != null)
                    {
                        Artef_Meteor = 1;
                        telefrPOS = MeteorFlashMortarMnogostwTrg.transform.position;
                        if (MeteorFlashMortarMnogostwTrg.GetComponent<Rigidbody>() != null)
                        {
                            // The target is led by 3.9 seconds of its current velocity. For
                            // example, a velocity of (2,0,1) moves the mark by (7.8,0,3.9). Height
                            // is then flattened to 0 so the marker sits on the water.
                            telefrPOS += MeteorFlashMortarMnogostwTrg.GetComponent<Rigidbody>().velocity * 3.9f;
                        }
                        telefrPOS.y = 0;
                        GameObject Telegr = (GameObject)Instantiate(T_Core.MySelf._Telegraph, telefrPOS, H_math.ZeroAngle);
                        Telegr.GetComponent<Telegraph>().SetParams_Circle(1);
                        Telegr.GetComponent<Telegraph>().StartVisiblity = true;
                        Telegr.GetComponent<Telegraph>().WithDamage = true;
                        // The telegraph deals damage from 3.7 s to 5.3 s after spawning, at a 0.75
                        // s interval, with team credit set from is_Me.
                        Telegr.GetComponent<Telegraph>().DmgStartAfterSec = 3.7f;
                        Telegr.GetComponent<Telegraph>().DmgEndAfterSec = 5.3f;
                        Telegr.GetComponent<Telegraph>().DmgFrecSec = 0.75f;
                        Telegr.GetComponent<Telegraph>().DmgFromMe = is_Me;
                        Tovar cur = ArtefactTovar[SlotActivation];
                        // Item damage is scaled and rounded. For example, _damage_case 40 at POWER
                        // 1.25 gives 50.
                        Telegr.GetComponent<Telegraph>().DmgCase = Mathf.RoundToInt(cur._damage_case * POWER);
                        Telegr.GetComponent<Telegraph>().DmgPars = Mathf.RoundToInt(cur._damage_parus * POWER);
                        Telegr.GetComponent<Telegraph>().DmgTeam = Mathf.RoundToInt(cur._damage_team * POWER);
                        float offse = 4;
                        // Three meteors spawn above the marker along the diagonal, at offsets of
                        // 11, 13 and 15 on each axis. Each gets up to ±0.4 of random jitter per
                        // axis.
                        Vector3 N_v3 = Telegr.transform.position + new Vector3(offse + 7, offse + 7, offse + 7) +
                                   new Vector3(UnityEngine.Random.Range(-0.4f, 0.4f), UnityEngine.Random.Range(-0.4f, 0.4f), UnityEngine.Random.Range(-0.4f, 0.4f));
                        Instantiate(T_Core.MySelf.Meteor, N_v3, H_math.ZeroAngle);
                        N_v3 = Telegr.transform.position + new Vector3(offse + 9, offse + 9, offse + 9) +
                                   new Vector3(UnityEngine.Random.Range(-0.4f, 0.4f), UnityEngine.Random.Range(-0.4f, 0.4f), UnityEngine.Random.Range(-0.4f, 0.4f));
                        Instantiate(T_Core.MySelf.Meteor, N_v3, H_math.ZeroAngle);
                        N_v3 = Telegr.transform.position + new Vector3(offse + 11, offse + 11, offse + 11) +
                                   new Vector3(UnityEngine.Random.Range(-0.4f, 0.4f), UnityEngine.Random.Range(-0.4f, 0.4f), UnityEngine.Random.Range(-0.4f, 0.4f));
                        Instantiate(T_Core.MySelf.Meteor, N_v3, H_math.ZeroAngle);
                    }
                    else
                    {
                        if (is_Me)
                        {
                            if (AnyEnemyFar) { H_Notify.AddNotify(H_Notify.singletone.No_targ, 3, false, "notf_toofar"); }
                            else { H_Notify.AddNotify(H_Notify.singletone.No_targ, 3, false, "notf_notarg"); }
                        }
                        Artef_Meteor = (0.01f);
                        Good = false;
                    }
                    break;
                case 6:
                    // Lightning needs both a target and the rain event, and it damages the target
                    // immediately instead of through a telegraph.
                    if (MeteorFlashMortarMnogostwTrg != null && Events.RAIN)
                    {
                        Artef_Flash = 1;
                        Tovar cur = ArtefactTovar[SlotActivation];
                        T_Core.MySelf.PutFlash(MeteorFlashMortarMnogostwTrg.transform.position);
                        T_Core.MySelf.PutEpicWaterSplash(MeteorFlashMortarMnogostwTrg.transform.position, 1.2f);
                        MeteorFlashMortarMnogostwTrg.DamageShip(Mathf.RoundToInt(cur._damage_case * POWER), Mathf.RoundToInt(cur._damage_parus * POWER), Mathf.RoundToInt(cur._damage_team * POWER), 0, true, is_Me);
                        MeteorFlashMortarMnogostwTrg.lastHitedBy = this;
                    }
                    else
                    {
                        if (is_Me)
                        {
                            // Both conditions are checked separately, so with no rain and no
                            // target the player sees two notices.
                            if (!Events.RAIN)
                            {
                                H_Notify.AddNotify(H_Notify.singletone.No_rain, 3, false, "notf_rain");
                            }
                            if (MeteorFlashMortarMnogostwTrg == null)
                            {
                                if (AnyEnemyFar) { H_Notify.AddNotify(H_Notify.singletone.No_targ, 3, false, "notf_toofar"); }
                                else { H_Notify.AddNotify(H_Notify.singletone.No_targ, 3, false, "notf_notarg"); }
                            }
                        }
                        Artef_Flash = (0.01f);
                        Good = false;
                    }
                    break;
                case 7:
                    Artef_speedUP = 2.25f * POWER;
                    break;
                case 8:
                    if (MeteorFlashMortarMnogostwTrg != null)
                    {
                        // The strike is delegated to a DelayDamageProc object that fires after
                        // about 2.1–2.2 s with MiddleHit set. Case 9 uses the same object with a
                        // 0.1–0.2 s delay and MiddleHit cleared.
                        GameObject curDelay = (GameObject)Instantiate(T_Core.MySelf.DelayAttak);
                        DelayDamageProc curDelayL = curDelay.GetComponent<DelayDamageProc>();
                        curDelayL.TargetShip = MeteorFlashMortarMnogostwTrg;
                        curDelayL.OwnerShip = this;
                        curDelayL.MiddleHit = true;
                        curDelayL.DAMAGE_case = Mathf.RoundToInt(ArtefactTovar[SlotActivation]._damage_case * POWER);
                        curDelayL.DAMAGE_parus = Mathf.RoundToInt(ArtefactTovar[SlotActivation]._damage_parus * POWER);
                        curDelayL.DAMAGE_team = Mathf.RoundToInt(ArtefactTovar[SlotActivation]._damage_team * POWER);
                        curDelayL.Timer = UnityEngine.Random.Range(2.1f, 2.2f);
                        var CAST = ArtefactGO[SlotActivation].transform;
                        // The heading from this ship to the target is measured in the x/z plane
                        // and converted from radians to degrees. For example, a result of
                        // H_math.PI / 2 gives 90.
                        float angle_real = H_math.GetAngle2D(this.transform.position.x, this.transform.position.z, MeteorFlashMortarMnogostwTrg.transform.position.x, MeteorFlashMortarMnogostwTrg.transform.position.z) / H_math.PI * 180;
                        // This case sets localRotation with the heading on the X axis. Case 9
                        // instead sets the world rotation with the heading on the Y axis.
                        CAST.localRotation = (Quaternion.Euler(angle_real, 90, -90));
                        if (is_Me)
                        {
                            H_camera.ShakeOnce(7);
                        }
                        // The integer Random.Range excludes its maximum, so one of clips 0–3 is
                        // picked. Case 9 always uses clip 5.
                        H_Sound_Music.PlayClipAt(T_Core.MySelf.CustomShooting[UnityEngine.Random.Range(0, 4)], CAST.position, UnityEngine.Random.Range(0.55f, 0.95f), 3, 15);
                        H_light.PutLight(CAST.position, 0.5f, UnityEngine.Random.Range((int)(9), (int)(14)), H_light.colorMeteorFire);
                        // Every child of the slot object must carry a ParticleSystem; each one
                        // emits a burst of 5.
                        for (int d = 0; d < CAST.childCount; d++)
                        {
                            CAST.GetChild(d).GetComponent<ParticleSystem>().Emit(5);
                        }
                    }
                    else
                    {
                        if (is_Me)
                        {
                            if (AnyEnemyFar) { H_Notify.AddNotify(H_Notify.singletone.No_targ, 3, false, "notf_toofar"); }
                            else { H_Notify.AddNotify(H_Notify.singletone.No_targ, 3, false, "notf_notarg"); }
                        }
                        Good = false;
                    }
                    break;
                case 9:
                    if (MeteorFlashMortarMnogostwTrg != null)
                    {
                        // Near-instant strike: the same delayed-damage setup as case 8, but with a
                        // 0.1–0.2 s timer and MiddleHit false.
                        GameObject curDelay = (GameObject)Instantiate(T_Core.MySelf.DelayAttak);
                        DelayDamageProc curDelayL = curDelay.GetComponent<DelayDamageProc>();
                        curDelayL.TargetShip = MeteorFlashMortarMnogostwTrg;
                        curDelayL.OwnerShip = this;
                        curDelayL.MiddleHit = false;
                        curDelayL.DAMAGE_case = Mathf.RoundToInt(ArtefactTovar[SlotActivation]._damage_case * POWER);
                        curDelayL.DAMAGE_parus = Mathf.RoundToInt(ArtefactTovar[SlotActivation]._damage_parus * POWER);
                        curDelayL.DAMAGE_team = Mathf.RoundToInt(ArtefactTovar[SlotActivation]._damage_team * POWER);
                        curDelayL.Timer = UnityEngine.Random.Range(0.1f, 0.2f);
                        var CAST = ArtefactGO[SlotActivation].transform;
                        H_Sound_Music.PlayClipAt(T_Core.MySelf.CustomShooting[5], CAST.position, UnityEngine.Random.Range(0.3f, 0.72f), 3, 15);
                        float angle_real = H_math.GetAngle2D(this.transform.position.x, this.transform.position.z, MeteorFlashMortarMnogostwTrg.transform.position.x, MeteorFlashMortarMnogostwTrg.transform.position.z) / H_math.PI * 180;
                        CAST.rotation = (Quaternion.Euler(0f, angle_real, 0f));
                        if (is_Me)
                        {
                            H_camera.ShakeRegular(8);
                        }
                        H_light.PutLight(CAST.position, 0.35f, UnityEngine.Random.Range((int)(8), (int)(12)), H_light.colorMeteorFire);
                        // The loop starts at 1, so child 0 of the slot object does not emit for
                        // this artefact.
                        for (int d = 1; d < CAST.childCount; d++)
                        {
                            CAST.GetChild(d).GetComponent<ParticleSystem>().Emit(2);
                        }
                    }
                    else
                    {
                        if (is_Me)
                        {
                            if (AnyEnemyFar) { H_Notify.AddNotify(H_Notify.singletone.No_targ, 3, false, "notf_toofar"); }
                            else { H_Notify.AddNotify(H_Notify.singletone.No_targ, 3, false, "notf_notarg"); }
                        }
                        Good = false;
                    }
                    break;
                case 10:
                    // FlameCache is stored even when there is no target and the activation fails.
                    FlameCache = ArtefactGO[SlotActivation].transform;
                    if (FlameThrowTrg != null)
                    {
                        // The target ship is remembered in FlameThisShip, and the slot's child
                        // particle systems play, including their own children. The effect lasts as
                        // long as Artef_Flamethrow, which is 1.5 * POWER.
                        FlameThisShip = FlameThrowTrg;
                        T_Core.MySelf.PutFlamethrower(this.transform.position);
                        for (int d = 0; d < FlameCache.childCount; d++)
                        {
                            FlameCache.GetChild(d).GetComponent<ParticleSystem>().Play(true);
                        }
                        Artef_Flamethrow = 1.5f * POWER;
                    }
                    else
                    {
                        if (is_Me)
                        {
                            if (AnyEnemyFar) { H_Notify.AddNotify(H_Notify.singletone.No_targ, 3, false, "notf_toofar"); }
                            else { H_Notify.AddNotify(H_Notify.singletone.No_targ, 3, false, "notf_notarg"); }
                        }
                        Good = false;
                    }
                    break;
                case 11:
                    // The magnet needs no target; it sets its timer and caches the slot transform
                    // for later use.
                    Artef_magnetto = 5 * POWER;
                    MagnCache = ArtefactGO[SlotActivation].transform;
                    break;
                case 12:
                    Transform CAST_MINE = ArtefactGO[SlotActivation].transform;
                    // The mine is dropped from the slot position and offset by -0.4 times the unit
                    // vector (sin, 0, cos) of Ship_RotationCurr - H_math.PI05. If that angle is 0,
                    // the vector is (0,0,1) and the offset is (0,0,-0.4). It needs no target and
                    // always succeeds.
                    T_Core.MySelf.PutMine(CAST_MINE.position + new Vector3(H_math.RADsin(Ship_RotationCurr - H_math.PI05), 0, H_math.RADcos(Ship_RotationCurr - H_math.PI05)) * -0.4f, this.gameObject, POWER);
                    H_light.PutLight(CAST_MINE.position, 0.3f, UnityEngine.Random.Range((int)(4), (int)(6)), H_light.colorMinesExplosion);
                    CAST_MINE.GetChild(0).GetComponent<ParticleSystem>().Emit(1);
                    break;
                case 13:
                    Artef_Rotor = 2.5f * POWER;
                    // The propeller animator is read from the first child of the slot object, so
                    // that child must carry an H_AnimRotation.
                    PropellerCache = ArtefactGO[SlotActivation].transform.GetChild(0).GetComponent<H_AnimRotation>();
                    break;
                case 14:
                    Vector3 v3_Freezz = H_camera.CurCamera.transform.position;
                    if (MeteorFlashMortarMnogostwTrg != null)
                    {
                        // The freeze follows the meteor's pattern but leads the target by 3.5 s.
                        // Its circle is larger (1.5), and it deals damage from 1.5 s to 6.5 s
                        // every 0.3 s.
                        Artef_Freez = 3.5f * POWER;
                        v3_Freezz = MeteorFlashMortarMnogostwTrg.transform.position;
                        if (MeteorFlashMortarMnogostwTrg.GetComponent<Rigidbody>() != null)
                        {
                            v3_Freezz += MeteorFlashMortarMnogostwTrg.GetComponent<Rigidbody>().velocity * 3.5f;
                        }
                        v3_Freezz.y = 0;
                        GameObject Telegr = (GameObject)Instantiate(T_Core.MySelf._Telegraph, v3_Freezz, H_math.ZeroAngle);
                        Telegr.GetComponent<Telegraph>().SetParams_Circle(1.5f);
                        Telegr.GetComponent<Telegraph>().StartVisiblity = true;
                        Telegr.GetComponent<Telegraph>().WithDamage = true;
                        Telegr.GetComponent<Telegraph>().DmgStartAfterSec = 1.5f;
                        Telegr.GetComponent<Telegraph>().DmgEndAfterSec = 6.5f;
                        Telegr.GetComponent<Telegraph>().DmgFrecSec = 0.3f;
                        Telegr.GetComponent<Telegraph>().DmgFromMe = is_Me;
                        Tovar cur = ArtefactTovar[SlotActivation];
                        Telegr.GetComponent<Telegraph>().DmgCase = Mathf.RoundToInt(cur._damage_case * POWER);
                        Telegr.GetComponent<Telegraph>().DmgPars = Mathf.RoundToInt(cur._damage_parus * POWER);
                        Telegr.GetComponent<Telegraph>().DmgTeam = Mathf.RoundToInt(cur._damage_team * POWER);
                        // The lambda captures Telegr and reads its position only when the
                        // telegraph invokes it. The ice rain and its sound therefore appear where
                        // the marker is at that moment.
                        Telegr.GetComponent<Telegraph>().DmgStartAditionalFunc = () =>
                        {
                            Vector3 FreezzSpawner = Telegr.transform.position;
                            Instantiate(T_Core.MySelf.IceRain, FreezzSpawner, Quaternion.Euler(90, 0, 0));
                            H_Sound_Music.PlayClipAt(T_Core.MySelf.IceRainSound, FreezzSpawner, 1, 3, 20);
                        };
                    }
                    else
                    {
                        if (is_Me)
                        {
                            if (AnyEnemyFar) { H_Notify.AddNotify(H_Notify.singletone.No_targ, 3, false, "notf_toofar"); }
                            else { H_Notify.AddNotify(H_Notify.singletone.No_targ, 3, false, "notf_notarg"); }
                        }
                        Artef_Freez = (0.01f);
                        Good = false;
                    }
                    break;
                case 15:
                    Vector3 v3_Poison = H_camera.CurCamera.transform.position;
                    if (MeteorFlashMortarMnogostwTrg != null)
                    {
                        Artef_Poison = 3.5f * POWER;
                        // Poison and blind time are added to the target's existing timers, so
                        // repeated casts stack. POWER 2 adds 6 s of poison and 7 s of blind.
                        MeteorFlashMortarMnogostwTrg.PoisonTimer += 3 * POWER;
                        MeteorFlashMortarMnogostwTrg.BlindTimer += 3.5f * POWER;
                    }
                    else
                    {
                        if (is_Me)
                        {
                            if (AnyEnemyFar) { H_Notify.AddNotify(H_Notify.singletone.No_targ, 3, false, "notf_toofar"); }
                            else { H_Notify.AddNotify(H_Notify.singletone.No_targ, 3, false, "notf_notarg"); }
                        }
                        Artef_Poison = (0.01f);
                        Good = false;
                    }
                    break;
                case 16:
                    // Kraken behaves like case 4 but deals fixed 45/45/35 damage and records
                    // success in Artef_OctoKraken.
                    if (OctoTrg != null)
                    {
                        GameObject OCT = (GameObject)Instantiate(T_Core.MySelf.Octopus, OctoTrg.transform.position, H_math.ZeroAngle);
                        OctoTrg.OctoOnMe = OCT.GetComponent<Octopus>();
                        OctoTrg.OctoOnMe.AttachTo = OctoTrg.gameObject;
                        T_Core.MySelf.PutSinkinFast(OctoTrg.transform.position);
                        OctoTrg.OctoOnMe.GoAway = 4 * POWER;
                        OctoTrg.DamageShip(45, 45, 35, 0, true, is_Me);
                        OctoTrg.lastHitedBy = this;
                        Artef_OctoKraken = 1;
                    }
                    else
                    {
                        if (is_Me)
                        {
                            if (AnyEnemyFar) { H_Notify.AddNotify(H_Notify.singletone.No_targ, 3, false, "notf_toofar"); }
                            else { H_Notify.AddNotify(H_Notify.singletone.No_targ, 3, false, "notf_notarg"); }
                        }
                        Artef_OctoKraken = (0.01f);
                        Good = false;
                    }
                    break;
            }
        }
        //SEND ARTEFACT START NETWORK PACK
        if (SendNetwork && Good)
        {
            // A missing target is sent as 50777 in place of a UniqueID.
            int telegGO = 50777;
            int meteorTROG = 50777;
            int flamerTROG = 50777;
            if (OctoTrg != null)
            {
                telegGO = OctoTrg.UniqueID;
            }
            if (MeteorFlashMortarMnogostwTrg != null)
            {
                meteorTROG = MeteorFlashMortarMnogostwTrg.UniqueID;
            }
            if (FlameThrowTrg != null)
            {
                flamerTROG = FlameThrowTrg.UniqueID;
            }
            // The packet carries this ship's UniqueID, the slot, the possibly overwritten power
            // and the three target IDs.
            H_Network.ArtefCaller(UniqueID, SlotActivation, power,
                                   telegGO,
                                   meteorTROG,
                                   flamerTROG);
        }
        // Only successful local activations spend energy and start a cooldown, so a cast cancelled
        // for lack of a target costs nothing.
        if (is_Me && Good)
        {
            int Cost = ArtefactTovar[SlotActivation]._ArtefEnergyCost + ConfigPanel.Artef_perk_EnCost[SlotActivation];
            SavesManager.Profile.currentArtefactPower -= Cost;
            //Culldown set
            ConfigPanel.ArtefactACTIVATION[SlotActivation] = (ArtefactTovar[SlotActivation]._ArtefCulldown + ConfigPanel.Artef_perk_Culldown[SlotActivation]) * 0.1f;
            // The cooldown is (item cooldown + perk) * 0.1, with a floor of 0.5. For example, 30 +
            // (-28) = 2 gives 0.2, which is raised to 0.5.
            if (ConfigPanel.ArtefactACTIVATION[SlotActivation] < 0.5f)
            {
                ConfigPanel.ArtefactACTIVATION[SlotActivation] = 0.5f;
            }
            // The slot's reload indicator is turned on before CheckArtefactEnabing re-evaluates
            // which artefact buttons are usable.
            NewControlling.singletone.Artefact_reload_culldown[SlotActivation].enabled = true;
            NewControlling.singletone.CheckArtefactEnabing();
        }
    }

    /// <summary>
    /// Handles a tower's destruction. Its body runs only while sinkin is still 0, and the method
    /// sets sinkin to a nonzero value itself, so repeated calls do nothing.
    /// </summary>
    public void CheckForDestroing_TOWER()
    {
        if (case_HP.Get() <= 0 && sinkin == 0)
        {
            DEFEATED = true;
            // Setting sinkin away from 0 is what keeps the guard above from passing again.
            sinkin = -0.05f;
            if (MyMarker != null)
            {
                Destroy(MyMarker);
            }
            // Each enabled event that is not yet finished is scanned forward from its current
            // step. The current step is passed over if it is WAITing. The scan stops at the first
            // DO or WAIT step, or after crediting the first ENEMY_DESTROYED step.
            foreach (NewEvent cur in Events.Singletone.NewEventsList)
            {
                if (cur.ENABLE.Get() == 1 && cur.EXE.Get() < cur.SCR.Count)
                {
                    int step = cur.EXE.Get();
                    for (int f = step; f < cur.SCR.Count; f++)
                    {
                        // Example: with EXE at 0, step 0 a WAIT and step 1 an ENEMY_DESTROYED with
                        // param -1, step 0 is skipped and step 1's param_int_save is incremented.
                        if ((f == step && cur.SCR[f].WAIT == false) || f != step)
                        {
                            if (cur.SCR[f].DO == true || cur.SCR[f].WAIT == true)
                            {
                                break;
                            }
                            else
                            {
                                if (cur.SCR[f].cmd == (int)NewEvent.FSM.ENEMY_DESTROYED)
                                {
                                    // A param_int[0] of -1 accepts any fraction; any other value
                                    // must equal this tower's ParamsLink.Fraction.
                                    if (cur.SCR[f].param_int[0] == -1 || ParamsLink.Fraction == cur.SCR[f].param_int[0])
                                    {
                                        cur.SCR[f].param_int_save++;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // If an event spawned this tower and its current step is WATER_FIGHT_START, the tower
            // counts toward that fight's ShipsDestroid statistic.
            if (InitedFromHere != null && InitedFromHere.ENABLE.Get() == 1 && InitedFromHere.EXE.Get() < InitedFromHere.SCR.Count)
            {
                int step = InitedFromHere.EXE.Get();
                if (InitedFromHere.SCR[step].cmd == (int)NewEvent.FSM.WATER_FIGHT_START)
                {
                    InitedFromHere.SCR[step].waterMultiPhase.statistics[WaterFightCondiotonType.ShipsDestroid]++;
                }
            }

            //Need loot?
            if (lastHitedBy == T_Core.MyShip && LootLink != null)
            {
                for (int LootProg = 0; LootProg < LootLink.TowarIndex.Length; LootProg++)
                {
                    // Loot goes only to the local ship when it made the last hit. Each entry rolls
                    // only if its LootSolver flag is set, then takes a rounded random amount
                    // between TowarMin and TowarMax.
                    if (LootSolver[LootProg])
                    {
                        int amount = Mathf.RoundToInt(UnityEngine.Random.Range(
                           LootLink.TowarMin[LootProg],
                           LootLink.TowarMax[LootProg]));
                        //Perk Explorer Impact
                        amount += Mathf.RoundToInt(amount / 100f * ConfigPanel.__LootSearching);
                        // The explorer perk adds a rounded percentage, for example 20 + round(20 /
                        // 100 * 15) = 23. An index of -2 means gold, or piastres ×13 after the
                        // booster when gold is disabled; -1 means piastres after the booster; any
                        // other index is an item.
                        if (LootLink.TowarIndex[LootProg] == -2)
                        {
                            if (H_Core.ENABLED_GOLD)
                            {
                                SavesManager.Profile.ChangeGold(amount);
                                H_Notify.AddNotify(H_Notify.singletone.Gold_Icon, 5, false, "+" + amount.ToString() + " ", false, false, true, -1, false);
                            }
                            else
                            {
                                amount *= Purchaser.BoosterMult;
                                SavesManager.Profile.ChangePiastres(amount * 13);
                            }
                        }
                        else
                            if (LootLink.TowarIndex[LootProg] == -1)
                            {
                                amount *= Purchaser.BoosterMult;
                                SavesManager.Profile.ChangePiastres(amount);
                            }
                            else
                            {
                                Tovar curT = ConfigPanel.Singleton.TowarListLoad.Tovars[LootLink.TowarIndex[LootProg]];
                                SavesManager.Profile.AddTovarUNIVERSAL(LootLink.TowarIndex[LootProg], amount);
                                // The notification's extra flag is set only for Flag and Fraction
                                // item types.
                                H_Notify.AddNotify(ConfigPanel.GetIconTovar(curT), 5, false,
                                           "+" + amount.ToString() + " ",
                                           (curT._Type == AWE_global.SlotType.Flag || curT._Type == AWE_global.SlotType.Fraction),
                                           false, true, -1, false);
                            }
                    }
                }
            }

            //Change popularity
            if (FracIndex != T_Core.MyShip.FracIndex)
            {
                // A tower with more than one shoot point counts toward towersDestroyed and gives
                // small morale. Otherwise the kill counts in monstersKilled with larger morale,
                // and that branch does not check who hit last.
                if (MyShootPoints.childCount > 1)
                {
                    if (lastHitedBy == T_Core.MyShip)
                    {
                        SavesManager.Statictics.towersDestroyed += 1;
                        NewControlling.singletone.ChangeMorale(7, 5, 3);
                        if (FracIndex >= 0)
                        {
                            // Fraction indices offset by 100 or 200 count as the player's own
                            // group. For example, a player at 2 and a tower at 102 match, and the
                            // player loses frac_points plus frac_points_allay with their own
                            // fraction.
                            if (T_Core.MyShip.FracIndex == FracIndex || T_Core.MyShip.FracIndex == FracIndex - 100 || T_Core.MyShip.FracIndex == FracIndex - 200)
                            {
                                if (lastHitedBy == T_Core.MyShip)
                                {
                                    SavesManager.Fractions.ChangeFrac2Player(T_Core.MyShip.FracIndex, -(AdvCnfg.frac_points + AdvCnfg.frac_points_allay));
                                }
                            }
                            else
                            {
                                if (lastHitedBy == T_Core.MyShip)
                                {
                                    // Destroying a foreign tower costs reputation with that
                                    // fraction. Unless the fraction index is 1, it also raises the
                                    // player's own fraction by frac_points_allay.
                                    SavesManager.Fractions.ChangeFrac2Player(FracIndex, -AdvCnfg.frac_points);
                                    if (FracIndex != 1)
                                    {
                                        SavesManager.Fractions.ChangeFrac2Player(T_Core.MyShip.FracIndex, AdvCnfg.frac_points_allay);
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    SavesManager.Statictics.monstersKilled += 1;
                    NewControlling.singletone.ChangeMorale(40, 36, 32);
                }
                //XP
                if (lastHitedBy == T_Core.MyShip)
                {
                    // XP is granted locally and reported over the network only when the tower's
                    // XP_and_POP is positive.
                    if (ParamsLink.XP_and_POP > 0)
                    {
                        SavesManager.Profile.ChangeXpPoints(ParamsLink.XP_and_POP);
                        H_Network.GainXP_call(ParamsLink.XP_and_POP);
                    }
                }
            }
            if (DestructibleHolder != null)
            {
                // The intact mesh is replaced with Damaged_Tower on the destructible holder.
                DestructibleHolder.GetComponent<MeshFilter>().mesh = Damaged_Tower;
            }

            if (MyFirePFX != null)
            {
                // Where a fire effect exists, an explosion plays and the fire starts with sound,
                // emission on and a 20-unit UnfireAuto value.
                T_Core.MySelf.PutEpicBoom(MyFirePFX.transform.position);
            }
            if (MyFirePFX != null)
            {
                FireOnShip = true;
                IsFireOnShip = true;
                MyFireSound.Play();
                MyFireSound.volume = 0.97f;
                UnfireAuto = 20;
                MyFirePFX.enableEmission = true;
            }
            // The damage view is refreshed after the fire flags are set so that it reflects the
            // burning state.
            RefreshShipDamageView();
            // Each optional decorative effect stops emitting and the left telegraph is hidden, so
            // the ruin shows no active magic or targeting.
            if (DecorativeMagicTowerFX1 != null)
            {
                DecorativeMagicTowerFX1.enableEmission = false;
            }
            if (DecorativeMagicTowerFX2 != null)
            {
                DecorativeMagicTowerFX2.enableEmission = false;
            }
            if (DecorativeMagicTowerFX3 != null)
            {
                DecorativeMagicTowerFX3.enableEmission = false;
            }
            if (Telegraph_LEFT != null)
            {
                Telegraph_LEFT.SetVisible(false);
            }
        }
    }
}

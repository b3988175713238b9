/*
 * Runs the third-person on-foot mode: deck fights while boarding an enemy ship, and land levels
 * (totem, quest, arena and free-explore island landings). Boarding starts in InitBoarding.
 * Landings start from a black-screen callback whose coroutine creates a level logic object and
 * runs LoadLandingScene. ExitBoarding or ExitLandDLC undo the ship, camera, UI and quality
 * changes. Each frame Update turns touch, keyboard and gamepad input into a stick offset and a
 * target yaw, then calls CharacterControlls, SetZcoord and BackgroundMechanics. Much of the state
 * is static, so other components read and write it directly. The key bindings in settings exist
 * only after the profile-loaded callback has run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ExploreLogic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class Explore : MonoBehaviour
{
    /// <summary>
    /// Filled only by OnProfileLoaded. Update, CharacterControlls and BackgroundMechanics index
    /// settings.keys every frame, so the profile must load before explore mode starts.
    /// </summary>
    private SaveDataSettings settings;
    /// <summary>
    /// World offset added back to the island, the ship's target positions, the ship and the
    /// character in sysExitDLCLanding when a free-explore landing ends.
    /// </summary>
    public static Vector3 DeltaCoordWrld;

    /// <summary>
    /// Extra yaw added on top of SubRot when Update sets PersonagueSubRot's local rotation.
    /// </summary>
    [SerializeField] private float CameraOffset;
    [SerializeField] private GameObject SwitchPers;

    /// <summary>
    /// Upper clamp for the camera pitch RotCZ in Update; RotCZ is capped at this value.
    /// </summary>
    [SerializeField]
    private float minRot = 35f;
    /// <summary>
    /// Lower clamp for RotCZ, so with the defaults the pitch stays between -30 and 35 degrees.
    /// </summary>
    [SerializeField]
    private float maxRot = -30f;
    /// <summary>
    /// Hit found by auto-aim while aiming. The next shot uses it instead of a fresh raycast and
    /// then clears it.
    /// </summary>
    private RaycastHit? autoHit;

    /// <summary>
    /// Resolution index saved in LoadLandingScene before the landing lowers it, and restored in
    /// OnExit3rdPerson.
    /// </summary>
    private int resolutionBackup;
    public GameObject MiniMapDLC;
    public GameObject[] MiniMapView;
    public GameObject ExitToShipFromFreeLanding;
    public Transform MMap_ship, MMap_exit, MMap_player, MMap_quest;
    public Transform[] MMap_loca, MMap_vis;
    /// <summary>
    /// True during free-explore island landings. Ground height then comes from the connected
    /// terrain, and leaving goes through ExitLandDLC instead of ExitBoarding.
    /// </summary>
    public bool FREE_EXPLORE;
    public bool WOMAN_PERS;
    public Terrain ConnectedToTerrian;
    /// <summary>
    /// Recomputed once per second in BackgroundMechanics. Whenever it differs from Weapon, Update
    /// calls EquipToggle, so the sword is drawn or sheathed automatically.
    /// </summary>
    private bool EnemyNear;
    /// <summary>
    /// Code of the animation state last triggered, so each trigger fires once per change instead of
    /// every frame. Values: 0 idle, 1 armed idle, 2 walk, 3 run, 4-11 armed walk directions, 12-19
    /// armed run directions, 20-23 turning in place, 100 attack, 101 blocked hit, 102 holding
    /// block, 103 hurt, 104 chest, 200 aim walk, 201 aim idle.
    /// </summary>
    [SerializeField] private int ImStandWalkRun;
    /// <summary>
    /// Random clip variant for the current hurt, block or attack animation. For attacks it also
    /// selects how far the swing pushes the body forward.
    /// </summary>
    [SerializeField] private int Z;
    /// <summary>
    /// Keeps the death clip from restarting every frame while PlayerDied stays true; cleared again
    /// in the free-movement branch.
    /// </summary>
    private bool PlayedDieANim;
    private bool blockMovment;

    /// <summary>
    /// Hides every HUD element in UI_HideShow and shows the landing UI. If the profile holds at
    /// least one of item 356, the character-switch panel is shown, and its buttons lead on to
    /// ShowPistols. Otherwise pistol selection opens straight away.
    /// </summary>
    private void ShowExploerSelectScreen()
    {
        for (int i = 0;i < UI_HideShow.Length;i++)
        {
            UI_HideShow[i].SetActive(false);
        }
        UI_Land.SetActive(true);

        if (SavesManager.Profile.GetTowarCountUNIVERSAL(356) >= 1)
        {
            SwitchPers.SetActive(true);
        }
        else
        {
            SwitchPers.SetActive(false);
            ShowPistols();
        }
    }

    /// <summary>
    /// Makes the woman model the active Animator. Both layer weights and the layer-1 weight are
    /// zeroed so no aim or equip pose carries over from the previous model. Then pistol selection
    /// opens.
    /// </summary>
    public void SwithPlayerToWoman()
    {
        WOMAN_PERS = true;
        Pers = PersWoman;
        showAimWeight = 0;
        showRapireWeight = 0;
        Pers.SetLayerWeight(1, 0);
        PersWoman.gameObject.SetActive(true);
        PersMen.gameObject.SetActive(false);

        SwitchPers.SetActive(false);
        ShowPistols();
    }
    /// <summary>
    /// Mirror of SwithPlayerToWoman for the man model.
    /// </summary>
    public void SwithPlayerToMan()
    {
        WOMAN_PERS = false;
        Pers = PersMen;
        showAimWeight = 0;
        showRapireWeight = 0;
        Pers.SetLayerWeight(1, 0);
        PersWoman.gameObject.SetActive(false);
        PersMen.gameObject.SetActive(true);

        SwitchPers.SetActive(false);
        ShowPistols();
    }
    /// <summary>
    /// Rebuilds the pistol list with one button per pistol the profile owns; each button's Init
    /// receives its PistolData.
    /// </summary>
    private void ShowPistols()
    {
        TransformExtensions.DestroyChildren(UI_PistolsPanel);
        UI_PistolsPanel.gameObject.SetActive(true);

        foreach (PistolData pistol in PistolsData)
        {
            if (SavesManager.Profile.GetTowarCountUNIVERSAL(pistol.Id, 0) > 0)
            {
                PistolSelect btnPistol = Instantiate(UI_PistolSelectPrefab);
                btnPistol.transform.SetParent(UI_PistolsPanel, false);
                btnPistol.Init(pistol);
            }
        }

        // With no owned pistol no button was added, so the panel is closed at once through
        // SelectPistol(null) and the fight starts without a pistol.
        if (UI_PistolsPanel.childCount == 0)
        {
            SelectPistol(null);
        }
    }

    /// <summary>
    /// Per-frame combat and animation driver, called from Update during normal play and also when
    /// paused or dead. Order matters: footsteps, then attack, block, aim and shoot input (skipped
    /// when dead), then a single prioritized animation state, then the equip blend. The sword
    /// damage colliders are switched last, from the Attack value this frame produced.
    /// </summary>
    private void CharacterControlls()
    {
        // Footsteps
        if (footstepFreq < 0)
        {
            // footstepFreq is counted down by the movement code (0.5 per second running, 0.3
            // walking or aiming). A step sound plays once it goes negative, so steps come about
            // every 0.4 s running and 0.67 s walking.
            footstepFreq = 0.2f;
            // The surface sound is picked from the character's raw world z. Boarding and free
            // explore have their own sounds. Exact z values select sand or stone, and the
            // 12.492-14.509 band, the same numbers SetZcoord uses for its bridge, selects the
            // bridge sound.
            float posZ = Personague.position.z;
            if (AbordageMode)
            {
                H_Sound_Music.PlayClipAt(FootstepBoarding[Random.Range(0, FootstepBoarding.Length)], Personague.position, Random.Range(0.4f, 0.6f), 0.2f, 0.4f);
            }
            else if (FREE_EXPLORE)
            {
                H_Sound_Music.PlayClipAt(FootstepStone[Random.Range(0, FootstepStone.Length)], Personague.position, Random.Range(0.35f, 0.6f), 0.2f, 0.4f);
            }
            else if (posZ == 0.1f)
            {
                H_Sound_Music.PlayClipAt(FootstepSand[Random.Range(0, FootstepSand.Length)], Personague.position, 1f, 0.2f, 0.4f);
            }
            else if (posZ == 1.121f || posZ == 0.5304f || posZ == 0.3061f)
            {
                H_Sound_Music.PlayClipAt(FootstepStone[Random.Range(0, FootstepStone.Length)], Personague.position, 1f, 0.2f, 0.4f);
            }
            else if (posZ >= 12.492f && posZ <= 14.509f)
            {
                H_Sound_Music.PlayClipAt(FootstepBridge[Random.Range(0, FootstepBridge.Length)], Personague.position, Random.Range(0.35f, 0.6f), 0.2f, 0.4f);
            }
            else
            {
                H_Sound_Music.PlayClipAt(Footstep[Random.Range(0, Footstep.Length)], Personague.position, 1f, 0.25f, 0.4f);
            }
        }

        // Attack, block and pistol input are ignored once dead, but the animation part below still
        // runs, so the death clip can play.
        if (!PlayerDied)
        {
            // Sword attack with auto-turn to the closest enemy in front
            if (UIBTN_SignalAttakc && Weapon && IK_hand.WeightIK <= 0.1f && Attack == 0 && !Block && DamageAction == 0 && BlockAction == 0 && showRapire == 0
                && !NewControlling.singletone.BoardingResult.activeSelf && ExitTimer > 0.2f && !AIM)
            {
                // Sphere of radius 0.06 around the character. Of the live hostile Skeletons inside
                // it, the one at the smallest angle from the facing direction wins, and the target
                // yaw Rot snaps toward it. Update then eases SmoothRot to it, so the swing turns
                // smoothly.
                Collider[] around = Physics.OverlapSphere(Personague.position, 0.06f);
                float bestAngle = float.MaxValue;
                Transform bestTarget = null;
                foreach (Collider col in around)
                {
                    Skeleton enemy = col.GetComponent<Skeleton>();
                    if (enemy != null && enemy.HP > 0 && !enemy.Allay)
                    {
                        Vector3 toEnemy = enemy.transform.position - Personague.position;
                        float angle = Vector3.Angle(Personague.forward, toEnemy);
                        if (angle < bestAngle)
                        {
                            bestAngle = angle;
                            bestTarget = enemy.transform;
                        }
                    }
                }
                if (bestTarget != null)
                {
                    Rot = Quaternion.LookRotation(bestTarget.position - Personague.position).eulerAngles.y;
                }
                // 1 marks the attack's first frame. The animation block picks a clip on that frame
                // and then adds deltaTime, so later frames see values above 1.
                Attack = 1;
                H_Sound_Music.PlayClipAt(SwordWhoos[Random.Range(0, SwordWhoos.Length)], Personague.position, 0.5f, 0.2f, 0.4f);
                // Random.Range with ints excludes the maximum, so 51-99 pass: a 49% chance of a
                // battle shout.
                if (Random.Range(0, 100) > 50)
                {
                    if (WOMAN_PERS)
                    {
                        H_Sound_Music.PlayClipAt(MightWoman[Random.Range(0, MightWoman.Length)], Personague.position, 0.95f, 0.1f, 0.4f);
                    }
                    else
                    {
                        H_Sound_Music.PlayClipAt(Might[Random.Range(0, Might.Length)], Personague.position, 0.8f, 0.1f, 0.4f);
                    }
                }
            }

            // Block holds while either block key, either mapped gamepad button or the UI block
            // flag is down, and also while a blocked-hit reaction runs. It never holds while
            // aiming or unarmed.
            Block = (Input.GetKey(settings.keys[20]) || Input.GetKey(settings.keys[21])
                     || H_input.Gamepad_Downed[SingletonMonoBehaviour<SavesManager>.Instance.Settings.gamepadMap[5]]
                     || H_input.Gamepad_Downed[SingletonMonoBehaviour<SavesManager>.Instance.Settings.gamepadMap[14]]
                     || UIBTN_SignalBlock || BlockAction != 0) && !AIM && Weapon;
            // Blocking cancels any attack in progress.
            if (Block)
            {
                Attack = 0;
            }

            // Pistol use needs the sword out, a selected pistol and a level that allows pistols.
            if (Weapon && PistolSelected != null && canUsePistol)
            {
                // Set to 0.5 when aiming starts and faded toward 0 here. While it is nonzero the
                // aim continues, so a quick tap on shoot still gives a short aim before the shot.
                H_math.Fade(ref MinShootTimer, 0f, 1.5f, false);
                // Aiming needs a loaded pistol, no short cooldown after the last shot, no aim
                // cancel pending, and no melee, block, hit reaction or equip animation.
                bool aiming = (MinShootTimer != 0 || UIBTN_SignalShoot)
                              && !NeedRelaod && MicroRelaod <= 0 && !AIM_breaked && Attack == 0 && !Block
                              && BlockAction == 0 && DamageAction == 0 && showRapire == 0;
                if (aiming)
                {
                    // First aiming frame: sound, aim trigger and the minimum aim time.
                    if (!AIM)
                    {
                        H_Sound_Music.PlayClipAt(AIMing, Singletone.Personague.position, 0.3f, 0.119f, 5.9500003f);
                        MinShootTimer = 0.5f;
                        AIM = true;
                        Pers.SetTrigger("AIM");
                    }
                    // Fades in the upper-body aim layer and the hand IK, straightens the body to
                    // face forward, and narrows the field of view toward 32.
                    H_math.Fade(ref showAimWeight, 1f, 6f, false);
                    float aimFov = H_camera.CurCamera.GetComponent<Camera>().fieldOfView;
                    // Calling AngularFlow_GRAD twice applies its step twice per frame, which turns
                    // the body to straight ahead faster.
                    H_math.AngularFlow_GRAD(ref SubRot, 0);
                    H_math.AngularFlow_GRAD(ref SubRot, 0);
                    PersonagueSubRot.localRotation = Quaternion.Euler(0, SubRot, 0);
                    H_math.Fade(ref IK_hand.WeightIK, 1f, 3f, false);
                    H_math.Fade(ref aimFov, 32f, 70f, false);
                    H_camera.CurCamera.GetComponent<Camera>().fieldOfView = aimFov;
                    // In stereo mode both eye cameras copy the main field of view, so all three
                    // stay in step.
                    if (H_camera.Stereo3D)
                    {
                        H_camera.CurCamera.FirstEyeCamera.GetComponent<Camera>().fieldOfView = aimFov;
                        H_camera.CurCamera.SecondEyeCamera.GetComponent<Camera>().fieldOfView = aimFov;
                    }

                    // Auto-aim at the nearest visible enemy in front
                    Skeleton[] targets = Array.FindAll(AllEnemOrAllay, e => e != null && !e.Allay && e.HP > 0);
                    // Sorts the live hostile enemies nearest first by squared distance, which
                    // keeps the order without a square root.
                    Array.Sort(targets, (e1, e2) =>
                        (e1.transform.position - Personague.position).sqrMagnitude
                        .CompareTo((e2.transform.position - Personague.position).sqrMagnitude));
                    // Each candidate must be in front (positive dot with the facing), and the
                    // first collider on the line from the shoot origin must carry a Skeleton. The
                    // first match snaps camera pitch and character yaw onto it and keeps the hit
                    // for the shot.
                    Vector3 shootOrigin = GetShootOrigin();
                    foreach (Skeleton target in targets)
                    {
                        Vector3 toTarget = target.transform.position - Personague.position;
                        RaycastHit hit;
                        if (Vector3.Dot(Personague.TransformDirection(Vector3.forward), toTarget) > 0
                            && Physics.Linecast(shootOrigin, target.transform.position, out hit)
                            && hit.transform.GetComponent<Skeleton>() != null)
                        {
                            autoHit = hit;
                            ExplorCamera.Rot_X = Quaternion.LookRotation(target.transform.position - Personague.position).eulerAngles.x;
                            Rot = Quaternion.LookRotation(target.transform.position - ExplorCamera.transform.position).eulerAngles.y;
                            break;
                        }
                    }
                }
                else
                {
                    // Not aiming. A cancel flag set elsewhere is consumed here, and if the aim was
                    // active the shot fires on this frame.
                    AIM_breaked = false;
                    float fov = H_camera.CurCamera.GetComponent<Camera>().fieldOfView;
                    if (AIM)
                    {
                        // Shoot
                        MinShootTimer = 0;
                        // The shot fires when aiming ends, that is on the first frame the aim
                        // conditions fail while AIM is still true, usually when shoot is released.
                        ShootPFX.Play();
                        H_Sound_Music.PlayClipAt(T_Core.MySelf.BoardingShoot[Random.Range(0, 3)], ShootPFX.transform.position, 1f, 0.5f, 3f);
                        H_light.PutLight(ShootPFX.transform.position, 0.595f, 5f, H_light.colorGunFire);
                        AIM = false;
                        // Short cooldown between shots; BackgroundMechanics fades it back to 0.
                        MicroRelaod = 0.5f;
                        // Relaod is the loaded fraction, from 0 to 1. With Shoots = 3 it goes 1,
                        // 0.667, 0.333, about 0. Testing below 0.1 instead of equal to 0 absorbs
                        // float rounding, and it forces a full reload with the icon dimmed.
                        Relaod -= 1f / PistolSelected.Shoots;
                        if (Relaod < 0.1f)
                        {
                            NeedRelaod = true;
                            UI_ShootIcon.color = Color.white * 0.7f;
                            Relaod = 0;
                        }

                        // The bullet trail starts from whichever model's pistol is visible. If
                        // neither is visible, no trail plays.
                        GameObject activePistol = null;
                        if (Pistol.activeInHierarchy) activePistol = Pistol;
                        else if (WOM_Pistol.activeInHierarchy) activePistol = WOM_Pistol;
                        if (activePistol != null)
                        {
                            BulletTrail.transform.position = activePistol.transform.position;
                            BulletTrail.transform.rotation = Quaternion.LookRotation(ExplorCamera.transform.forward);
                            // Shifted 0.6 × Scaler (about 0.143) along its own forward so the
                            // trail starts past the muzzle.
                            BulletTrail.transform.Translate(BulletTrail.transform.forward * 0.6f * Scaler, Space.World);
                            BulletTrail.Play();
                        }

                        RaycastHit hit;
                        bool hasHit;
                        // Uses the auto-aim hit if there is one; otherwise a 10-unit ray along the
                        // camera's forward from the shoot origin.
                        if (autoHit.HasValue)
                        {
                            hasHit = true;
                            hit = autoHit.Value;
                            autoHit = null;
                        }
                        else
                        {
                            hasHit = Physics.Raycast(GetShootOrigin(), ExplorCamera.CameraComponent.transform.forward, out hit, 10f);
                        }

                        if (hasHit)
                        {
                            // The impact effect is lifted 0.01 off the surface along its normal so
                            // it is not buried in it.
                            BulletHit.transform.position = hit.point + hit.normal * 0.01f;
                            BulletHit.Play();
                            H_Sound_Music.PlayClipAt(T_Core.MySelf.BoardingHit[Random.Range(0, T_Core.MySelf.BoardingHit.Length)], hit.point, 1f, 0.119f, 0.714f);
                            if (hit.collider != null)
                            {
                                Skeleton enemy = hit.collider.GetComponent<Skeleton>();
                                if (enemy != null && !enemy.Allay)
                                {
                                    // Damage applies only while the fight is on: no exit area
                                    // spawned and boarding not finished.
                                    if (ExitAreaInited == null && !BoardingFinished)
                                    {
                                        // The totem buff in slot 6 adds 7 damage, and crab enemies
                                        // take half through integer division. Example: Damage 25
                                        // gives 32, halved to 16; without the buff 25 halves to
                                        // 12.
                                        int damage = PistolSelected.Damage;
                                        if (SavesManager.Profile.totemBuffs[6].Get() > 0)
                                        {
                                            damage += 7;
                                        }
                                        if (enemy.IsCrabe)
                                        {
                                            damage /= 2;
                                        }
                                        enemy.DamageIt(damage, true, false, Personague, true);
                                    }
                                }
                                else if (IsBarrel(hit.collider.gameObject))
                                {
                                    // Reached when the collider has no hostile Skeleton (none at
                                    // all, or an ally). Shooting a barrel makes it explode.
                                    ExplodeBarrel(hit.collider.transform);
                                }
                            }
                        }
                    }
                    // Fades out the aim layer and the hand IK and widens the field of view back
                    // toward 57.
                    H_math.Fade(ref showAimWeight, 0f, 6f, false);
                    H_math.Fade(ref IK_hand.WeightIK, 0f, 2f, false);
                    H_math.Fade(ref fov, 57f, 70f, false);
                    H_camera.CurCamera.GetComponent<Camera>().fieldOfView = fov;
                    if (H_camera.Stereo3D)
                    {
                        H_camera.CurCamera.FirstEyeCamera.GetComponent<Camera>().fieldOfView = fov;
                        H_camera.CurCamera.SecondEyeCamera.GetComponent<Camera>().fieldOfView = fov;
                    }
                }
            }
        }

        // Animation states
        if (PlayerDied)
        {
            // Death plays one of Death0 to Death4 once. Only one branch of this chain runs per
            // frame, so death overrides chest, hurt, block, attack and movement in that order.
            if (!PlayedDieANim)
            {
                PlayedDieANim = true;
                Pers.Play("Death" + Random.Range(0, 5));
            }
        }
        else if (LockForChest)
        {
            // Chest opening locks the character into the chest clip until LockForChest is cleared.
            if (ImStandWalkRun != 104)
            {
                ImStandWalkRun = 104;
                Singletone.Pers.Play("Chest", 0);
            }
        }
        else if (DamageAction > 0)
        {
            // DamagePlayer sets DamageAction to 1, so the hurt sound and one of twelve clips start
            // on that frame only.
            if (DamageAction == 1)
            {
                if (WOMAN_PERS)
                {
                    H_Sound_Music.PlayClipAt(HurtWoman[Random.Range(0, HurtWoman.Length)], Personague.position, 1f, 0.08f, 0.25f);
                }
                else
                {
                    H_Sound_Music.PlayClipAt(Hurt[Random.Range(0, Hurt.Length)], Personague.position, 0.9f, 0.08f, 0.25f);
                }
                Z = Random.Range(0, 12);
                Pers.Play("Hited (" + Z + ")");
                ImStandWalkRun = 103;
            }
            // From here DamageAction is 1 plus elapsed time. For the first half of the clip the
            // body slides backward.
            DamageAction += Time.deltaTime;
            if (Pers.GetCurrentAnimatorStateInfo(0).normalizedTime < 0.5f)
            {
                // The velocity is scaled by deltaTime, so the push is small and depends on frame
                // rate.
                PersonagueRig.velocity = -PersonagueSubRot.forward * 1.8f * Time.deltaTime;
            }
            // The reaction ends after at least 0.6 s (value above 1.6) and 90% of the clip.
            if (DamageAction > 1.6f && Pers.GetCurrentAnimatorStateInfo(0).normalizedTime > 0.9f)
            {
                DamageAction = 0;
            }
        }
        else if (BlockAction > 0)
        {
            // First frame of a blocked hit: shout, clash sound, sparks on whichever model's rapier
            // is visible, and one of sixteen block clips.
            if (BlockAction == 1)
            {
                if (WOMAN_PERS)
                {
                    H_Sound_Music.PlayClipAt(MightWoman[Random.Range(0, MightWoman.Length)], Personague.position, 0.92f, 0.1f, 0.7f);
                }
                else
                {
                    H_Sound_Music.PlayClipAt(Might[Random.Range(0, Might.Length)], Personague.position, 0.8f, 0.1f, 0.7f);
                }
                H_Sound_Music.PlayClipAt(Singletone.BlockHit[Random.Range(0, Singletone.BlockHit.Length)], Personague.position, 0.9f, 0.2f, 1.2f);
                if (Rapire.activeInHierarchy)
                {
                    BlockSparks.Play();
                    H_light.PutLight(BlockSparks.transform.position, 0.476f, 3f, H_light.colorSparks);
                }
                else
                {
                    WOM_BlockSparks.Play();
                    H_light.PutLight(WOM_BlockSparks.transform.position, 0.476f, 3f, H_light.colorSparks);
                }
                Z = Random.Range(0, 16);
                Pers.Play("Block (" + Z + ")");
                ImStandWalkRun = 101;
            }
            // The body slides back for the whole block reaction. It ends after at least 0.6 s and
            // half the clip.
            BlockAction += Time.deltaTime;
            PersonagueRig.velocity = -PersonagueSubRot.forward * 1.8f * Time.deltaTime;
            if (BlockAction > 1.6f && Pers.GetCurrentAnimatorStateInfo(0).normalizedTime > 0.5f)
            {
                BlockAction = 0;
            }
        }
        else if (Block)
        {
            // Holding block without a hit sets the block trigger once.
            if (ImStandWalkRun != 102)
            {
                ImStandWalkRun = 102;
                Pers.SetTrigger("Block");
            }
        }
        else if (Attack > 0)
        {
            if (Attack == 1)
            {
                // Picks one of 36 attack clips on the attack's first frame.
                Z = Random.Range(0, 36);
                Pers.Play("HQ_A (" + Z + ")");
                ImStandWalkRun = 100;
            }
            // Attack becomes 1 plus elapsed seconds. The sword window and the end test below read
            // this timer.
            Attack += Time.deltaTime;
            // Forward lunge per clip: the listed variants push 0.5, 0.8 or 1.5 (variants 1 and 4),
            // all others 0. The final velocity is push × 1.4 × deltaTime, e.g. 2.1 × deltaTime for
            // variant 4.
            float push = 0;
            if (Z == 2 || Z == 3 || Z == 5 || Z == 8 || Z == 12 || Z == 13 || Z == 14 || Z == 16 || Z == 17 || Z == 18 || Z == 19 || Z == 23 || Z == 24 || Z == 25 || Z == 26)
            {
                push = 0.5f;
            }
            if (Z == 11 || Z == 21 || Z == 22 || Z == 27 || Z == 28)
            {
                push = 0.8f;
            }
            if (Z == 1 || Z == 4)
            {
                push = 1.5f;
            }
            PersonagueRig.velocity = PersonagueSubRot.forward * push * 1.4f * Time.deltaTime;
            // The attack ends after at least 0.6 s and 65% of the clip.
            if (Attack > 1.6f && Pers.GetCurrentAnimatorStateInfo(0).normalizedTime > 0.65f)
            {
                Attack = 0;
            }
        }
        else
        {
            // Free movement. Each direction reads a primary and an alternate key binding (0/10
            // forward, 1/11 back, 2/12 left, 3/13 right) or the virtual stick past a dead zone of
            // 20.
            PlayedDieANim = false;
            bool forward = Input.GetKey(settings.keys[0]) || Input.GetKey(settings.keys[10]) || PimpaOffset.y > 20;
            bool back = Input.GetKey(settings.keys[1]) || Input.GetKey(settings.keys[11]) || PimpaOffset.y < -20;
            bool left = Input.GetKey(settings.keys[2]) || Input.GetKey(settings.keys[12]) || PimpaOffset.x < -20;
            bool right = Input.GetKey(settings.keys[3]) || Input.GetKey(settings.keys[13]) || PimpaOffset.x > 20;
            // Running is the default. Holding either Shift walks, and so does a stick pushed only
            // part way: an offset between 20 and 44 on either axis. Example: offset y 30 walks, 50
            // runs.
            bool run = !Input.GetKey(KeyCode.LeftShift) && !Input.GetKey(KeyCode.RightShift)
                       && !(Mathf.Abs(PimpaOffset.x) > 20 && Mathf.Abs(PimpaOffset.x) < 44 || Mathf.Abs(PimpaOffset.y) > 20 && Mathf.Abs(PimpaOffset.y) < 44);

            // Direction is built in the body's frame. For a diagonal the sum of two unit axes is
            // scaled by 0.7, giving length about 0.99, so diagonals are not faster.
            Vector3 direction = Vector3.zero;
            if (forward)
            {
                direction = PersonagueSubRot.forward;
            }
            else if (back)
            {
                direction = -PersonagueSubRot.forward;
            }
            if (left)
            {
                if (direction == Vector3.zero)
                {
                    direction = -PersonagueSubRot.right;
                }
                else
                {
                    direction += -PersonagueSubRot.right;
                    direction *= 0.7f;
                }
            }
            else if (right)
            {
                if (direction == Vector3.zero)
                {
                    direction = PersonagueSubRot.right;
                }
                else
                {
                    direction += PersonagueSubRot.right;
                    direction *= 0.7f;
                }
            }

            // How far the eased yaw still lags the target yaw. C# % keeps the sign of the
            // dividend, and adding 360 below -180 maps, for example, -200 to 160.
            RotDelta = Rot - SmoothRot;
            RotDelta = RotDelta % 360f;
            if (RotDelta < -180f)
            {
                RotDelta += 360f;
            }
            // During actions no turn is reported, so the turning animation speed stays at zero.
            if (Block || AIM || Attack != 0 || showRapire != 0 || LockForChest || DamageAction != 0)
            {
                RotDelta = 0;
            }
            // Example: a 20 degree lag gives a turning speed of 1.8.
            Pers.SetFloat("RotSpeed", Mathf.Abs(RotDelta) * 0.09f);

            if (forward || back || left || right)
            {
                // Aim walking moves at 0.63 × 0.9 × Scaler, about 0.135 units per second, with no
                // directional clips.
                if (AIM)
                {
                    PersonagueRig.velocity = direction * 0.63f * 0.9f * Scaler;
                    footstepFreq -= 0.3f * Time.deltaTime;
                    if (ImStandWalkRun != 200)
                    {
                        ImStandWalkRun = 200;
                        Pers.SetTrigger("AIMwalk");
                    }
                }
                else if (run)
                {
                    // Armed, the body keeps facing forward (Update holds SubRot near 0), so
                    // movement follows the key direction and one of eight directional run clips
                    // plays. Run speed is 1.19 × 0.9 × Scaler, about 0.255.
                    if (Weapon)
                    {
                        PersonagueRig.velocity = direction * 1.19f * 0.9f * Scaler;
                        // A condition only matches when its state is not already current, so a
                        // direction that keeps the same state falls through without any trigger.
                        if (forward && !left && !right && ImStandWalkRun != 12) { ImStandWalkRun = 12; Pers.SetTrigger("EQrunW"); }
                        else if (back && !left && !right && ImStandWalkRun != 13) { ImStandWalkRun = 13; Pers.SetTrigger("EQrunS"); }
                        else if (left && !back && !forward && ImStandWalkRun != 14) { ImStandWalkRun = 14; Pers.SetTrigger("EQrunA"); }
                        else if (right && !back && !forward && ImStandWalkRun != 15) { ImStandWalkRun = 15; Pers.SetTrigger("EQrunD"); }
                        else if (forward && left && !right && ImStandWalkRun != 16) { ImStandWalkRun = 16; Pers.SetTrigger("EQrunWA"); }
                        else if (forward && !left && right && ImStandWalkRun != 17) { ImStandWalkRun = 17; Pers.SetTrigger("EQrunWD"); }
                        else if (back && left && !right && ImStandWalkRun != 18) { ImStandWalkRun = 18; Pers.SetTrigger("EQrunSA"); }
                        else if (back && !left && right && ImStandWalkRun != 19) { ImStandWalkRun = 19; Pers.SetTrigger("EQrunSD"); }
                    }
                    else
                    {
                        // Unarmed, Update turns the body toward the pressed direction, so moving
                        // along the body's forward already covers every direction.
                        PersonagueRig.velocity = PersonagueSubRot.forward * 1.19f * 0.9f * Scaler;
                        if (ImStandWalkRun != 3)
                        {
                            ImStandWalkRun = 3;
                            Pers.SetTrigger("Run");
                        }
                    }
                    footstepFreq -= 0.5f * Time.deltaTime;
                }
                else
                {
                    // Walking uses the same layout at walk speed, about 0.135, with states 4-11
                    // for armed and 2 for unarmed.
                    if (Weapon)
                    {
                        PersonagueRig.velocity = direction * 0.63f * 0.9f * Scaler;
                        if (forward && !left && !right && ImStandWalkRun != 4) { ImStandWalkRun = 4; Pers.SetTrigger("EQwalkW"); }
                        else if (back && !left && !right && ImStandWalkRun != 5) { ImStandWalkRun = 5; Pers.SetTrigger("EQwalkS"); }
                        else if (left && !back && !forward && ImStandWalkRun != 6) { ImStandWalkRun = 6; Pers.SetTrigger("EQwalkA"); }
                        else if (right && !back && !forward && ImStandWalkRun != 7) { ImStandWalkRun = 7; Pers.SetTrigger("EQwalkD"); }
                        else if (forward && left && !right && ImStandWalkRun != 8) { ImStandWalkRun = 8; Pers.SetTrigger("EQwalkWA"); }
                        else if (forward && !left && right && ImStandWalkRun != 9) { ImStandWalkRun = 9; Pers.SetTrigger("EQwalkWD"); }
                        else if (back && left && !right && ImStandWalkRun != 10) { ImStandWalkRun = 10; Pers.SetTrigger("EQwalkSA"); }
                        else if (back && !left && right && ImStandWalkRun != 11) { ImStandWalkRun = 11; Pers.SetTrigger("EQwalkSD"); }
                    }
                    else
                    {
                        PersonagueRig.velocity = PersonagueSubRot.forward * 0.63f * 0.9f * Scaler;
                        if (ImStandWalkRun != 2)
                        {
                            ImStandWalkRun = 2;
                            Pers.SetTrigger("Walk");
                        }
                    }
                    footstepFreq -= 0.3f * Time.deltaTime;
                }
            }
            else
            {
                // No movement input. Aim idle wins. Otherwise a lag beyond 1 degree plays a
                // turn-in-place clip.
                if (AIM)
                {
                    if (ImStandWalkRun != 201)
                    {
                        ImStandWalkRun = 201;
                        Pers.SetTrigger("AIMidle");
                    }
                }
                else if (Weapon)
                {
                    if (RotDelta < -1 && ImStandWalkRun != 22)
                    {
                        ImStandWalkRun = 22;
                        Pers.SetTrigger("EQRotCW");
                    }
                    if (RotDelta > 1 && ImStandWalkRun != 23)
                    {
                        ImStandWalkRun = 23;
                        Pers.SetTrigger("EQRotCCW");
                    }
                }
                else
                {
                    if (RotDelta < -1 && ImStandWalkRun != 20)
                    {
                        ImStandWalkRun = 20;
                        Pers.SetTrigger("RotCW");
                    }
                    if (RotDelta > 1 && ImStandWalkRun != 21)
                    {
                        ImStandWalkRun = 21;
                        Pers.SetTrigger("RotCCW");
                    }
                }

                // Idle plays only once the lag is within 0.1 degree. Between 0.1 and 1 degree the
                // current state is kept, which avoids flickering between turning and idle.
                if (!AIM && RotDelta >= -0.1f && RotDelta <= 0.1f)
                {
                    if (Weapon)
                    {
                        if (ImStandWalkRun != 1)
                        {
                            ImStandWalkRun = 1;
                            Pers.SetTrigger("EQidle");
                        }
                    }
                    else if (ImStandWalkRun != 0)
                    {
                        ImStandWalkRun = 0;
                        Pers.SetTrigger("Idle");
                    }
                }
            }
        }

        // Equip / unequip weapon animation
        if (showRapire > 0)
        {
            // showRapire runs from 1 (set by EquipToggle) to 2. The equip layer fades in before
            // 1.3 and out after 1.7.
            if (showRapire < 1.3f)
            {
                H_math.Fade(ref showRapireWeight, 1f, 6f, false);
            }
            else if (showRapire > 1.7f)
            {
                H_math.Fade(ref showRapireWeight, 0f, 6f, false);
            }
            // The trigger fires only on the first frame, while the value is still exactly 1.
            if (showRapire == 1)
            {
                if (Weapon)
                {
                    Pers.SetTrigger("Equip");
                }
                else
                {
                    Pers.SetTrigger("Unequip");
                }
            }
            showRapire += Time.deltaTime;
            if (Weapon)
            {
                // When equipping, the rapiers appear 0.24 s in, and the pistols only if one is
                // selected and allowed.
                if (showRapire > 1.24f)
                {
                    Rapire.SetActive(true);
                    WOM_Rapire.SetActive(true);
                    Pistol.SetActive(PistolSelected != null && canUsePistol);
                    WOM_Pistol.SetActive(PistolSelected != null && canUsePistol);
                }
            }
            else if (showRapire > 1.6f)
            {
                // When unequipping, everything is hidden 0.6 s in.
                Rapire.SetActive(false);
                Pistol.SetActive(false);
                WOM_Rapire.SetActive(false);
                WOM_Pistol.SetActive(false);
            }
            // The animation ends once more than a second has passed; showRapire back at 0 allows
            // new actions.
            if (showRapire > 2)
            {
                showRapire = 0;
                Pers.SetLayerWeight(1, showAimWeight);
            }
        }
        // Layer 1 carries both the aim pose and the equip gesture, so their weights are added.
        Pers.SetLayerWeight(1, showAimWeight + showRapireWeight);

        // Sword hitboxes are live only from 0.15 s into an attack until 65% of the clip. Both
        // models' groups switch together, whichever is visible.
        bool swordActive = Attack > 1.15f && Weapon && Pers.GetCurrentAnimatorStateInfo(0).normalizedTime < 0.65f;
        MySwordDamageGroupLeg.SetActive(swordActive);
        MySwordDamageGroup.SetActive(swordActive);
        WOM_MySwordDamageGroupLeg.SetActive(swordActive);
        WOM_MySwordDamageGroup.SetActive(swordActive);
    }

    /// <summary>
    /// Runs each free-play frame after CharacterControlls. Once per second it reassesses whether
    /// the sword should be out. Every frame it updates the level logic, the cannon salvo, the
    /// cannon charge and the pistol reload. While a chest is being opened or the boarding result is
    /// shown, only the cannon charge continues.
    /// </summary>
    private void BackgroundMechanics()
    {
        if (!LockForChest && !NewControlling.singletone.BoardingResult.activeSelf)
        {
            // The proximity checks below run once per second, not every frame.
            EquipUnequipDecide += Time.deltaTime;
            if (EquipUnequipDecide > 1)
            {
                EquipUnequipDecide = 0;
                EnemyNear = false;
                if (AllEnemOrAllay != null)
                {
                    foreach (Skeleton enemy in AllEnemOrAllay)
                    {
                        // AgrRadius must be positive. A live, active hostile within squared
                        // distance 0.7 (about 0.84 units) counts as near; the first one found ends
                        // the loop.
                        if (AgrRadius > 0 && enemy != null && enemy.gameObject.activeSelf && !enemy.Allay && enemy.HP > 0)
                        {
                            if ((enemy.transform.position - Personague.position).sqrMagnitude < 0.7f)
                            {
                                EnemyNear = true;
                                break;
                            }
                        }
                    }
                }

                // With no enemy near on land, an unopened chest within squared 0.02 (about 0.14)
                // keeps the sword away so the chest can be opened.
                bool nearChest = false;
                if (!EnemyNear && !AbordageMode && AllChests != null)
                {
                    foreach (ChestOpening chest in AllChests)
                    {
                        if (chest != null && !chest.Take1)
                        {
                            if ((chest.OpenArea.position - Personague.position).sqrMagnitude < 0.02f)
                            {
                                nearChest = true;
                                break;
                            }
                        }
                    }
                }

                // Live destructible foliage within squared 0.03 (about 0.17) also draws the sword,
                // unless a chest is near.
                if (!nearChest && !AbordageMode && AllFoliageDestr != null)
                {
                    foreach (FoliageDestr foliage in AllFoliageDestr)
                    {
                        if (foliage != null && foliage.gameObject.activeSelf && foliage.HP > 0)
                        {
                            if ((foliage.transform.position - Personague.position).sqrMagnitude < 0.03f)
                            {
                                EnemyNear = true;
                                break;
                            }
                        }
                    }
                }

                // On level type 2 the sword is forced out past z 1.98 until the level is won.
                if (!nearChest && Level_Type == 2 && !Winner && Personague.position.z > 1.98f)
                {
                    EnemyNear = true;
                }
            }

            if (exploreLogic != null)
            {
                exploreLogic.UpdateBackgroundMechanics();
            }

            // Follow-up cannon hits of a salvo
            if (setSeveralCnt > 0)
            {
                // Follow-up hits of a cannon salvo. Each waits a random 0.15-0.6 s, and
                // setSeveralCnt counts the hits still to come.
                setSeveral -= Time.deltaTime;
                if (setSeveral < 0)
                {
                    setSeveralCnt--;
                    // Fort level (type 8 with the fort standing): each hit picks a random child of
                    // FortShootTo and spawns a double-size telegraph turned 90 degrees on x.
                    if (Level_Type == 8 && LandFortHP > 0)
                    {
                        setSeveral = Random.Range(0.15f, 0.6f);
                        trace = FortShootTo.transform.GetChild(Random.Range(0, FortShootTo.transform.childCount)).position;
                        GameObject telegraph = Instantiate(HitFromShipTelegraph, trace, Quaternion.Euler(90, 0, 0));
                        telegraph.transform.localScale *= 2f;
                    }
                    else
                    {
                        setSeveral = Random.Range(0.15f, 0.6f);
                        // Elsewhere each hit moves the previous point by up to ±0.35 × Scaler
                        // (about ±0.083) on x and z. The offsets build on each other, so a salvo
                        // wanders from hit to hit.
                        trace.x += Random.Range(-0.35f, 0.35f) * Scaler;
                        trace.z += Random.Range(-0.35f, 0.35f) * Scaler;
                        // The point is then set 0.00119 above the terrain or the level profile.
                        if (FREE_EXPLORE)
                        {
                            trace = SetZcoordTerra(trace, ConnectedToTerrian, 0.00119f, false);
                        }
                        else
                        {
                            trace.y = SetZcoord(trace) + 0.00119f;
                        }
                        Instantiate(HitFromShipTelegraph, trace, H_math.ZeroAngle);
                    }
                }
            }

            // Call ship cannons
            if (!AbordageMode && CanonsReload.fillAmount >= 1 && canUseCannons)
            {
                // Firing needs a full charge, a level that allows cannons, no boarding, and either
                // cannon key, the UI signal or the mapped gamepad button.
                if (Input.GetKeyDown(settings.keys[4]) || Input.GetKeyDown(settings.keys[14]) || UIBTN_SignalCanons
                    || H_input.Gamepad_Downed[SingletonMonoBehaviour<SavesManager>.Instance.Settings.gamepadMap[12]])
                {
                    if (Level_Type == 8 && LandFortHP > 0)
                    {
                        CanonsIcon.color = Color.white * 0.7f;
                        CanonsReload.fillAmount = 0;
                        trace = FortShootTo.transform.GetChild(Random.Range(0, FortShootTo.transform.childCount)).position;
                        setSeveral = Random.Range(0.15f, 0.6f);
                        // The fort salvo is the first hit plus 7 follow-ups, 8 telegraphs in
                        // total.
                        setSeveralCnt = 7;
                        GameObject telegraph = Instantiate(HitFromShipTelegraph, trace, Quaternion.Euler(90, 0, 0));
                        telegraph.transform.localScale *= 2f;
                    }
                    else
                    {
                        bool inRange = true;
                        if (FREE_EXPLORE)
                        {
                            // In free explore the ship must be within squared 575 (about 24 units)
                            // of the character, otherwise a "too far" notice appears.
                            inRange = (T_Core.MyShip.transform.position - Personague.position).sqrMagnitude < 575f;
                        }
                        if (inRange)
                        {
                            CanonsIcon.color = Color.white * 0.7f;
                            CanonsReload.fillAmount = 0;
                            // The aim point is 0.65 × Scaler ahead and 2 × Scaler up, with up to
                            // ±0.07 × Scaler of scatter. The height step below replaces y with the
                            // ground height.
                            trace = Personague.position + Personague.forward * 0.65f * Scaler + Vector3.up * 2f * Scaler;
                            trace.x += Random.Range(-0.07f, 0.07f) * Scaler;
                            trace.z += Random.Range(-0.07f, 0.07f) * Scaler;
                            if (FREE_EXPLORE)
                            {
                                trace = SetZcoordTerra(trace, ConnectedToTerrian, 0.00119f, false);
                            }
                            else
                            {
                                trace.y = SetZcoord(trace) + 0.00119f;
                            }
                            setSeveral = Random.Range(0.15f, 0.6f);
                            // 4 follow-ups, 5 telegraphs in total.
                            setSeveralCnt = 4;
                            Instantiate(HitFromShipTelegraph, trace, H_math.ZeroAngle);
                        }
                        else
                        {
                            H_Notify.AddNotify(H_Notify.singletone.No_targ, 3f, false, "notf_toofar", false, true, false, -1, false);
                        }
                    }
                }
            }
            else
            {
                // Recharges 0.05 per second, 20 s from empty. This branch also runs when the
                // charge is full but cannons cannot fire; Image.fillAmount clamps itself to 1.
                CanonsReload.fillAmount += 0.05f * Time.deltaTime;
                if (CanonsReload.fillAmount >= 1)
                {
                    CanonsIcon.color = Color.white;
                }
            }

            // Pistol reload
            if (PistolSelected != null)
            {
                // Fades the short cooldown set by each shot.
                H_math.Fade(ref MicroRelaod, 0f, 1f, false);
                if (NeedRelaod)
                {
                    // Refills at 1/Reload per second, so Reload is the seconds from empty to full.
                    // Example: Reload 2 gives 0.5 per second.
                    Relaod += 1f / PistolSelected.Reload * Time.deltaTime;
                    if (Relaod >= 1)
                    {
                        NeedRelaod = false;
                        Relaod = 1;
                        UI_ShootIcon.color = Color.white;
                    }
                }
                UI_ShootReload.fillAmount = Relaod;
            }
        }
        else if (!AbordageMode && CanonsReload.fillAmount < 1)
        {
            // While a chest is being opened or the boarding result is shown, cannons still
            // recharge.
            CanonsReload.fillAmount += 0.05f * Time.deltaTime;
            if (CanonsReload.fillAmount >= 1)
            {
                CanonsIcon.color = Color.white;
            }
        }
    }

    /// <summary>
    /// Returns the point on the camera's forward ray that lies as far from the camera as the front
    /// of the character's capsule. Shots then start in front of the character but along the
    /// crosshair line. Example: capsule front 0.3 from the camera gives an origin 0.3 along the
    /// camera forward.
    /// </summary>
    private Vector3 GetShootOrigin()
    {
        Vector3 front = PersonagueCol.bounds.center + Personague.forward * PersonagueCol.radius;
        float distance = (front - ExplorCamera.transform.position).magnitude;
        return ExplorCamera.transform.position + ExplorCamera.transform.forward * distance;
    }

    /// <summary>
    /// Codes from the on-screen buttons. 0 attack and 2 cannons are one-frame pulses that Update
    /// clears at the end of each frame. Block (1 / -1) and shoot (3 / 4) stay set until the release
    /// code arrives.
    /// </summary>
    public void SetUISignal(int a)
    {
        if (a == 0) UIBTN_SignalAttakc = true;
        if (a == 1) UIBTN_SignalBlock = true;
        if (a == -1) UIBTN_SignalBlock = false;
        if (a == 2) UIBTN_SignalCanons = true;
        if (a == 3) UIBTN_SignalShoot = true;
        if (a == 4) UIBTN_SignalShoot = false;
    }

    /// <summary>
    /// Damages every live Skeleton, ally or not, within radius × Scaler × 2.3. Example: radius 0.15
    /// reaches about 0.082.
    /// </summary>
    public void SplashDamage(Vector3 coord, float radius, float Damage, bool Burn = false)
    {
        foreach (Skeleton skel in AllEnemOrAllay)
        {
            if (skel != null && skel.transform != null && skel.gameObject.activeSelf && skel.HP > 0)
            {
                if ((skel.transform.position - coord).magnitude < radius * Scaler * 2.3f)
                {
                    skel.DamageIt(Damage, false, false, null, true);
                }
            }
        }

        if (Level_Type == 2)
        {
            // On level type 2, fire trails within radius × 2.2 × Scaler ignite when Burn is set,
            // and otherwise with a 2% chance.
            if (Burn || Random.value > 0.98f)
            {
                foreach (FireTrail fire in FindObjectsOfType(typeof(FireTrail)))
                {
                    if (fire != null && fire.gameObject.activeSelf && !fire.Trail)
                    {
                        if ((fire.transform.position - coord).magnitude < radius * 1.1f * Scaler * 2f)
                        {
                            fire.BurnIt();
                        }
                    }
                }
            }
        }

        // The physics push uses the unscaled radius × 0.8 for the overlap and radius × 1.2 for the
        // force falloff. Barrels caught in it explode with a 50% chance, which can chain.
        Collider[] hits = Physics.OverlapSphere(coord, radius * 0.8f);
        foreach (Collider col in hits)
        {
            if (col != null && col.GetComponent<Rigidbody>() != null)
            {
                col.GetComponent<Rigidbody>().AddExplosionForce(0.4f, coord, radius * 1.2f, 0.02f, ForceMode.Impulse);
                if (IsBarrel(col.gameObject) && Random.value > 0.5f)
                {
                    ExplodeBarrel(col.transform);
                }
            }
        }

        // The player within the same scaled radius takes 30 damage as a shot, which a block does
        // not stop.
        if ((Personague.position - coord).magnitude < radius * Scaler * 2.3f)
        {
            DamagePlayer(30f, true, true);
        }
    }

    /// <summary>
    /// A barrel is any object whose name starts with "BOC". Reading three characters means the name
    /// must be at least three characters long.
    /// </summary>
    private static bool IsBarrel(GameObject obj)
    {
        return obj.name[0] == 'B' && obj.name[1] == 'O' && obj.name[2] == 'C';
    }

    /// <summary>
    /// Spawns the explosion, removes the barrel, flashes light, shakes the camera and plays a
    /// sound.
    /// </summary>
    private void ExplodeBarrel(Transform barrel)
    {
        Instantiate(ExplosionPrefab, barrel.position, H_math.ZeroAngle);
        // Deactivated before the splash so the overlap inside SplashDamage cannot find the same
        // barrel again; inactive objects are not returned. This keeps chain reactions finite.
        barrel.gameObject.SetActive(false);
        H_light.PutLight(barrel.position + Vector3.up * 0.01f, 0.595f, 5f, H_light.colorBarrelExplosion);
        // Splash damage only while the fight is on.
        if (ExitAreaInited == null && !BoardingFinished)
        {
            Singletone.SplashDamage(barrel.position, 0.15f, 70f, true);
        }
        if (ExitAreaInited == null && !BoardingFinished && !AbordageMode)
        {
            // Foliage reaction point 1 moves to the blast. Update resets it to the origin each
            // frame.
            Singletone.FoliageReactOnIt[1].transform.position = barrel.position;
        }
        H_camera.ShakeOnce(20f);
        H_Sound_Music.PlayClipAt(Explosions[Random.Range(0, Explosions.Length)], barrel.position, 1f, 0.3f, 1.8f);
    }

    /// <summary>
    /// Works only when no attack, block, aim or equip animation runs, so automatic toggling from
    /// Update waits until the current action ends.
    /// </summary>
    public void EquipToggle()
    {
        if (Attack == 0 && !Block && !AIM && showRapire == 0)
        {
            if (!Weapon)
            {
                Weapon = true;
                H_Sound_Music.PlayClipAt(Singletone.Equip, Singletone.Personague.position, 0.8f, 0.05f, 0.5f);
            }
            else
            {
                Weapon = false;
                H_Sound_Music.PlayClipAt(Singletone.UnEquip, Singletone.Personague.position, 0.8f, 0.05f, 0.5f);
            }

            if (Weapon)
            {
                // Drawing the sword with no music playing (PlayIt -1) outside boarding starts one
                // of two battle tracks.
                if (H_Sound_Music.singletone.PlayIt == -1 && !AbordageMode)
                {
                    if (Random.value > 0.5f)
                        H_Sound_Music.playTrack(17);
                    else
                        H_Sound_Music.playTrack(18);
                }
                // Starts the equip animation, and shows the pistol button only when a pistol is
                // selected and allowed.
                showRapire = 1;
                UI_Shoot.gameObject.SetActive(PistolSelected != null && canUsePistol);
                UI_block.SetActive(true);
                UI_hit.SetActive(true);
                UI_hitL.SetActive(true);
            }
            else
            {
                // Sheathing stops the music in free explore and fully cancels aiming: timers, IK,
                // aim layer and field of view.
                if (FREE_EXPLORE)
                {
                    H_Sound_Music.playTrack(-1);
                }
                showRapire = 1;
                MinShootTimer = 0;
                AIM_breaked = true;
                IK_hand.WeightIK = 0;
                showAimWeight = 0;
                AIM = false;
                MicroRelaod = 0;
                H_camera.CurCamera.GetComponent<Camera>().fieldOfView = 57f;
                UI_Shoot.gameObject.SetActive(false);
                UI_block.SetActive(false);
                UI_hit.SetActive(false);
                UI_hitL.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Called by a pistol button, or with null when none is owned. Restores the HUD hidden by
    /// ShowExploerSelectScreen and locks the cursor for play.
    /// </summary>
    public void SelectPistol(PistolData choose)
    {
        PistolSelected = choose;
        UI_PistolsPanel.gameObject.SetActive(false);
        TransformExtensions.DestroyChildren(UI_PistolsPanel);
        for (int i = 0; i < UI_HideShow.Length; i++)
        {
            UI_HideShow[i].SetActive(true);
        }
        // Index 2 of UI_HideShow is hidden during boarding and in levels without cannons.
        if (AbordageMode || !canUseCannons)
        {
            UI_HideShow[2].SetActive(false);
        }
        SwitchPers.SetActive(false);
        UI_Target.gameObject.SetActive(true);
        // A pistol change while aiming cancels the aim, so no shot fires with the new pistol.
        if (AIM)
        {
            AIM_breaked = true;
        }
        UI_ShootReload.fillAmount = 1;
        UI_Shoot.gameObject.SetActive(PistolSelected != null && canUsePistol);
        if (!Weapon)
        {
            UI_block.SetActive(false);
            UI_hit.SetActive(false);
            UI_hitL.SetActive(false);
        }
        if (PistolSelected != null && canUsePistol)
        {
            UI_ShootIcon.sprite = PistolSelected.Icon;
        }
        H_input.Hide_Cursor();
        Cursor.lockState = CursorLockMode.Locked;
        // Foliage reactors from index 2 on are switched on; indices 0 and 1 stay as they are.
        for (int i = 2; i < FoliageReactOnIt.Length; i++)
        {
            FoliageReactOnIt[i].gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Sets y to the terrain sample minus the fixed 15.7 and 0.19929 offsets, plus offset. Example:
    /// a sample of 16 gives 0.10071.
    /// </summary>
    public Vector3 SetZcoordTerra(Vector3 what, Terrain terr, float offset = 0, bool CheckPirs = false)
    {
        float height = terr.SampleHeight(what) - 15.7f - 0.19929f;
        // With CheckPirs in a town, a 40-unit ray cast down from 20 above hits the PirsTown
        // layers. A hit above the terrain wins, so the character stands on piers.
        if (CheckPirs && TerrianIniterDet.Nearest != null && TerrianIniterDet.Nearest.Town)
        {
            RaycastHit hit;
            if (Physics.Raycast(what + Vector3.up * 20f, Vector3.down, out hit, 40f, PirsTown))
            {
                if (hit.point.y > height)
                {
                    height = hit.point.y;
                }
            }
        }
        what.y = height + offset;
        return what;
    }

    /// <summary>
    /// Pins a transform's height, using one of three models: the terrain in free explore, per-hull
    /// deck profiles while boarding, and the fixed level profile otherwise.
    /// </summary>
    public void SetZcoord(Transform what, float offset = 0, bool CheckPirs = false)
    {
        if (FREE_EXPLORE)
        {
            // Without a connected terrain the transform is left unchanged.
            if (ConnectedToTerrian != null)
            {
                what.position = SetZcoordTerra(what.position, ConnectedToTerrian, offset, CheckPirs);
            }
        }
        else if (AbordageMode)
        {
            // Deck height of the ship the character stands on
            Vector3 local = what.position - T_Core.MyShip.transform.position;
            // Default deck height, also used for hull indices with no profile below.
            float height = 0.2293f;
            bool onOwnShip = true;
            int caseIndex = T_Core.MyShip.CaseIndex;
            // Left of the boarding line, the enemy ship's profile applies. Its z is mirrored
            // because InitBoarding turns that ship 180 degrees.
            if (local.x < T_Core.MyShip.BoardingSizer.localPosition.x)
            {
                caseIndex = T_Core.MyShip.UnderAbordage.CaseIndex;
                local.z = -local.z;
                onOwnShip = false;
            }
            // Each profile below is a piecewise-linear height along z: flat deck, ramps up to
            // raised stern or bow levels, flat beyond.
            float z = local.z;

            // Example for hull 2: z 0.32 gives 0.2293 + 1.4763942 × 0.025 = 0.2662.
            if (caseIndex == 2)
            {
                if (z >= 0.295f && z <= 0.3416f)
                    height = 0.2293f + 1.4763942f * (z - 0.295f);
                else if (z > 0.3416f)
                    height = 0.295f;
            }
            else if (caseIndex == 3)
            {
                // Ramp example for hull 3: z 0.32 gives 0.2293 + (0.0687 / 0.0675) × 0.033 ≈
                // 0.2629.
                float deck = 0.2293f, stern = 0.298f, rampStart = 0.287f, rampEnd = 0.3545f;
                if (z >= rampStart && z <= rampEnd)
                    height = deck + (stern - deck) / (rampEnd - rampStart) * (z - rampStart);
                else if (z > rampEnd)
                    height = stern;
            }
            else if (caseIndex == 4)
            {
                float deck = 0.2303f, stern = 0.294f, rampStart = 0.318f, rampEnd = 0.3832f;
                if (z >= rampStart && z <= rampEnd)
                    height = deck + (stern - deck) / (rampEnd - rampStart) * (z - rampStart);
                else if (z > rampEnd)
                    height = stern;
            }
            else if (caseIndex == 5)
            {
                // The bow ramp runs toward negative z, with bowEnd below bowStart. Dividing by the
                // negative length keeps the height rising toward the bow. Example: z -0.355 gives
                // 0.229 + (-0.92184) × (-0.0247) ≈ 0.2518.
                float deck = 0.229f, stern = 0.297f, bow = 0.275f;
                float sternStart = 0.3175f, sternEnd = 0.3879f;
                float bowStart = -0.3303f, bowEnd = -0.3802f;
                if (z >= sternStart && z <= sternEnd)
                    height = deck + (stern - deck) / (sternEnd - sternStart) * (z - sternStart);
                else if (z >= bowEnd && z <= bowStart)
                    height = deck + (bow - deck) / (bowEnd - bowStart) * (z - bowStart);
                else if (z > sternEnd)
                    height = stern;
                else if (z < bowEnd)
                    height = bow;
            }
            else if (caseIndex == 6)
            {
                // Two stern steps plus a bow. Past ramp2Start the height is stern2, between the
                // ramps stern1.
                float deck = 0.2285f, stern1 = 0.305f, bow = 0.28f, stern2 = 0.354f;
                float ramp1Start = 0.3384f, ramp1End = 0.4153f, ramp2Start = 0.5547f, ramp2End = 0.6091f;
                float bowStart = -0.4153f, bowEnd = -0.4719f;
                if (z >= ramp1Start && z <= ramp1End)
                    height = deck + (stern1 - deck) / (ramp1End - ramp1Start) * (z - ramp1Start);
                else if (z >= ramp2Start && z <= ramp2End)
                    height = stern1 + (stern2 - stern1) / (ramp2End - ramp2Start) * (z - ramp2Start);
                else if (z >= bowEnd && z <= bowStart)
                    height = deck + (bow - deck) / (bowEnd - bowStart) * (z - bowStart);
                else if (z > ramp2Start)
                    height = stern2;
                else if (z > ramp1End)
                    height = stern1;
                else if (z < bowEnd)
                    height = bow;
            }
            else if (caseIndex == 7)
            {
                float deck = 0.2293f, stern1 = 0.313f, bow = 0.2889f, stern2 = 0.366f;
                float ramp1Start = 0.502f, ramp1End = 0.597f, ramp2Start = 0.728f, ramp2End = 0.797f;
                float bowStart = -0.4727f, bowEnd = -0.54f;
                if (z >= ramp1Start && z <= ramp1End)
                    height = deck + (stern1 - deck) / (ramp1End - ramp1Start) * (z - ramp1Start);
                else if (z >= ramp2Start && z <= ramp2End)
                    height = stern1 + (stern2 - stern1) / (ramp2End - ramp2Start) * (z - ramp2Start);
                else if (z >= bowEnd && z <= bowStart)
                    height = deck + (bow - deck) / (bowEnd - bowStart) * (z - bowStart);
                else if (z > ramp2Start)
                    height = stern2;
                else if (z > ramp1End)
                    height = stern1;
                else if (z < bowEnd)
                    height = bow;
            }
            else if (caseIndex == 8)
            {
                float deck = 0.2293f, stern1 = 0.316f, bow = 0.2913f, stern2 = 0.3707f;
                float ramp1Start = 0.4949f, ramp1End = 0.5848f, ramp2Start = 0.7226f, ramp2End = 0.7986f;
                float bowStart = -0.4992f, bowEnd = -0.5679f;
                if (z >= ramp1Start && z <= ramp1End)
                    height = deck + (stern1 - deck) / (ramp1End - ramp1Start) * (z - ramp1Start);
                else if (z >= ramp2Start && z <= ramp2End)
                    height = stern1 + (stern2 - stern1) / (ramp2End - ramp2Start) * (z - ramp2Start);
                else if (z >= bowEnd && z <= bowStart)
                    height = deck + (bow - deck) / (bowEnd - bowStart) * (z - bowStart);
                else if (z > ramp2Start)
                    height = stern2;
                else if (z > ramp1End)
                    height = stern1;
                else if (z < bowEnd)
                    height = bow;
            }
            else if (caseIndex == 10)
            {
                // Four raised levels. The fourth ramp starts exactly where the third ends.
                float deck = 0.2263f, level1 = 0.313f, bow = 0.313f, level2 = 0.3511f, level3 = 0.4294f, level4 = 0.4433f;
                float ramp1Start = -0.0342f, ramp1End = 0.0388f;
                float ramp2Start = 0.4271f, ramp2End = 0.4627f;
                float ramp3Start = 0.5208f, ramp3End = 0.5862f;
                float ramp4End = 0.8243f;
                float bowStart = -0.3286f, bowEnd = -0.4022f;
                if (z >= ramp1Start && z <= ramp1End)
                    height = deck + (level1 - deck) / (ramp1End - ramp1Start) * (z - ramp1Start);
                else if (z >= ramp2Start && z <= ramp2End)
                    height = level1 + (level2 - level1) / (ramp2End - ramp2Start) * (z - ramp2Start);
                else if (z >= ramp3Start && z <= ramp3End)
                    height = level2 + (level3 - level2) / (ramp3End - ramp3Start) * (z - ramp3Start);
                else if (z >= ramp3End && z <= ramp4End)
                    height = level3 + (level4 - level3) / (ramp4End - ramp3End) * (z - ramp3End);
                else if (z >= bowEnd && z <= bowStart)
                    height = deck + (bow - deck) / (bowEnd - bowStart) * (z - bowStart);
                else if (z > ramp2Start)
                    height = level2;
                else if (z > ramp1End)
                    height = level1;
                else if (z < bowEnd)
                    height = bow;

                // When both ships use this hull, the enemy ship sits lower by TwoGaleonsHeightFix
                // (see InitBoarding), so its deck heights are lowered to match.
                if (!onOwnShip && T_Core.MyShip.CaseIndex == caseIndex)
                {
                    height -= TwoGaleonsHeightFix;
                }
            }
            else if (caseIndex == 11)
            {
                float deck = 0.2293f, level1 = 0.2417f, bow = 0.2461f, level2 = 0.3079f;
                float ramp1Start = 0.006f, ramp1End = 0.0165f, ramp2Start = 0.2622f, ramp2End = 0.2924f;
                float bowStart = -0.3673f, bowEnd = -0.4654f;
                if (z >= ramp1Start && z <= ramp1End)
                    height = deck + (level1 - deck) / (ramp1End - ramp1Start) * (z - ramp1Start);
                else if (z >= ramp2Start && z <= ramp2End)
                    height = level1 + (level2 - level1) / (ramp2End - ramp2Start) * (z - ramp2Start);
                else if (z >= bowEnd && z <= bowStart)
                    height = deck + (bow - deck) / (bowEnd - bowStart) * (z - bowStart);
                else if (z > ramp2Start)
                    height = level2;
                else if (z > ramp1End)
                    height = level1;
                else if (z < bowEnd)
                    height = bow;
            }
            else if (caseIndex == 12)
            {
                // The first bow ramp runs from -0.0302 to -0.5066, and the second continues past
                // -0.5066 with no upper limit.
                float deck = 0.2293f, stern = 0.3155f, bow1 = 0.2869f, bow2 = 0.3213f;
                float sternStart = 0.187f, sternEnd = 0.3196f;
                float bow1Start = -0.0302f, bow1End = -0.5066f;
                float bow2Start = -0.5066f, bow2End = -0.7143f;
                if (z >= sternStart && z <= sternEnd)
                    height = deck + (stern - deck) / (sternEnd - sternStart) * (z - sternStart);
                else if (z >= bow1End && z <= bow1Start)
                    height = deck + (bow1 - deck) / (bow1End - bow1Start) * (z - bow1Start);
                else if (z <= bow2Start)
                    height = bow1 + (bow2 - bow1) / (bow2End - bow2Start) * (z - bow2Start);
                else if (z > sternEnd)
                    height = stern;
            }

            // Raise the character near the boarding gap between the ships
            if (height <= 0.2417f)
            {
                // Near the boarding line, low decks get a small lift to cover the gap between the
                // ships: within 0.07 in x the height rises by (0.07 - distance) × 0.45. Example:
                // 0.03 away gives +0.018.
                float gap = Mathf.Abs(T_Core.MyShip.BoardingSizer.localPosition.x - local.x);
                gap = 0.07f - gap;
                if (gap < 0)
                {
                    gap = 0;
                }
                height += gap * 0.45f;
            }

            Vector3 pos = what.position;
            pos.y = height + offset;
            what.position = pos;
        }
        else
        {
            Vector3 pos = what.position;
            // Ordinary landings use the fixed profile of SetZcoord(Vector3).
            pos.y = SetZcoord(what.position) + offset;
            what.position = pos;
        }
    }

    /// <summary>
    /// Height of the fixed landing profile, worked in unscaled units: ground 0.1, a ramp to 0.321
    /// at z 5.227-5.391, a ramp to 0.537 at 8.214-8.386, a bridge at 12.492-14.509 rising toward
    /// 1.121, flat beyond. Example: world z 1.2614 becomes z 5.3, giving 0.1 + 0.221 / 0.164 ×
    /// 0.073 ≈ 0.198, times Scaler ≈ 0.047.
    /// </summary>
    public float SetZcoord(Vector3 what)
    {
        float upperLevel = 0.537f;
        float middleLevel = 0.321f;
        float level = 0.1f;
        // Converts to unscaled units; the result is scaled back on return.
        what /= Scaler;
        if (what.z >= 5.227f && what.z <= 5.391f)
        {
            level = 0.1f + (middleLevel - 0.1f) / 0.16399956f * (what.z - 5.227f);
        }
        else if (what.z >= 8.214f && what.z <= 8.386f)
        {
            level = middleLevel + (upperLevel - middleLevel) / 0.17199993f * (what.z - 8.214f);
        }
        else if (what.z >= 12.492f && what.z <= 14.509f)
        {
            // bridge
            level = upperLevel + (1.121f - upperLevel) / 2.0170002f * (what.z - 12.492f);
            // Lowers the bridge's straight slope by 0.2 × RADsin of its position along the span
            // times H_math.PI.
            level -= H_math.RADsin((what.z - 12.492f) / 2.017f * H_math.PI) * 0.2f;
        }
        else if (what.z > 14.509f)
        {
            level = 1.121f;
        }
        else if (what.z > 8.386f)
        {
            level = upperLevel;
        }
        else if (what.z > 5.391f)
        {
            level = middleLevel;
        }
        return level * Scaler;
    }

    /// <summary>
    /// Applies damage unless dead or opening a chest. During the equip animation no damage applies
    /// at all.
    /// </summary>
    public void DamagePlayer(float Value, bool IsShoot = false, bool Ouch = true)
    {
        // The tutorial zeroes Value, but the blocked-hit chip below does not depend on Value.
        if (TUT.TUT_enabled)
        {
            Value = 0;
        }
        if (!PlayerDied && !LockForChest)
        {
            // A block stops melee hits only, not shots. It costs a random 1-2 HP and plays a
            // blocked-hit reaction.
            if (Block && !IsShoot && showRapire == 0)
            {
                BlockAction = 1;
                UI_HP.value -= Random.Range(1f, 2f);
                RefreshForcesBar();
                // Death while blocking clears both reactions so the death clip is not overridden.
                if (UI_HP.value <= 0)
                {
                    DamageAction = 0;
                    BlockAction = 0;
                    PlayerDied = true;
                    ResetDeathFieldOfView();
                }
            }
            else if (showRapire == 0)
            {
                if (!IsShoot)
                {
                    H_Sound_Music.PlayClipAt(Singletone.SwordHit[Random.Range(0, Singletone.SwordHit.Length)], Personague.position, 1f, 0.3f, 1f);
                }
                // RefreshForcesBar can end a boarding fight, so it runs right after HP drops.
                UI_HP.value -= Value;
                RefreshForcesBar();
                // Ouch plays the hurt reaction and cancels any attack and aim. Without it, there
                // is a 50% chance of a grunt only.
                if (Ouch)
                {
                    if (DamageAction == 0)
                    {
                        DamageAction = 1;
                    }
                    Attack = 0;
                    if (AIM)
                    {
                        MinShootTimer = 0;
                        AIM_breaked = true;
                        IK_hand.WeightIK = 0;
                        showAimWeight = 0;
                        showRapireWeight = 0;
                        AIM = false;
                        MicroRelaod = 0;
                    }
                }
                else if (Random.value > 0.5f)
                {
                    if (WOMAN_PERS)
                    {
                        H_Sound_Music.PlayClipAt(HurtWoman[Random.Range(0, HurtWoman.Length)], Personague.position, 1f, 0.08f, 0.25f);
                    }
                    else
                    {
                        H_Sound_Music.PlayClipAt(Hurt[Random.Range(0, Hurt.Length)], Personague.position, 0.9f, 0.08f, 0.25f);
                    }
                }
                // HP at or below 0 kills; Update then runs the death sequence after 3.5 s.
                if (UI_HP.value <= 0)
                {
                    PlayerDied = true;
                    ResetDeathFieldOfView();
                }
            }
        }
    }

    /// <summary>
    /// Puts the main and stereo eye fields of view back to the default 57 so the death camera does
    /// not keep an aim zoom.
    /// </summary>
    private void ResetDeathFieldOfView()
    {
        H_camera.CurCamera.GetComponent<Camera>().fieldOfView = 57f;
        if (H_camera.Stereo3D)
        {
            H_camera.CurCamera.FirstEyeCamera.GetComponent<Camera>().fieldOfView = 57f;
            H_camera.CurCamera.SecondEyeCamera.GetComponent<Camera>().fieldOfView = 57f;
        }
    }

    private TerrianIniter currentIsland;
    [SerializeField] private GameObject arenaUI;
    [SerializeField] private Text arenaPointsText;
    [SerializeField] private Text arenaTimeLeftText;
    [SerializeField] private List<EnemySettings> arenaEnemyList;
    [SerializeField] private List<Vector3> arenaSpounPoints;
    [SerializeField] private List<EnemiesRankPrefabs> enemiesTypes;

    public List<EnemiesRankPrefabs> EnemiesTypes
    {
        get => enemiesTypes;
        set => enemiesTypes = value;
    }

    public Text ArenaPointsText
    {
        get => arenaPointsText;
        set => arenaPointsText = value;
    }

    public GameObject ArenaUI
    {
        get => arenaUI;
        set => arenaUI = value;
    }

    public Text ArenaTimeLeftText
    {
        get => arenaTimeLeftText;
        set => arenaTimeLeftText = value;
    }

    public List<EnemySettings> ArenaEnemyList
    {
        get => arenaEnemyList;
        set => arenaEnemyList = value;
    }

    public List<Vector3> ArenaSpounPoints
    {
        get => arenaSpounPoints;
        set => arenaSpounPoints = value;
    }

    /// <summary>
    /// Height difference when both ships use hull 10. It is used in InitBoarding to place the enemy
    /// ship and in SetZcoord for its deck.
    /// </summary>
    const float TwoGaleonsHeightFix = 0.08f;

    /// <summary>
    /// Yaw lag computed in CharacterControlls. It drives the turn-in-place clips and the idle test.
    /// </summary>
    private float RotDelta;
    public GameObject TotLightL, TotLightR, TotLightBOTH;
    /// <summary>
    /// Switches the totem lights. On success it also grants a buff chosen from slots 0-8 (int Range
    /// excludes 9), once per instance, for 140. The success and failure events are set so only the
    /// matching one is enabled, and both are reset to their first step.
    /// </summary>
    public void EnaTotPow(bool Get = true)
    {
        TotLightBOTH.SetActive(Get);
        TotLightL.SetActive(Get);
        TotLightR.SetActive(Get);
        if (AwaitTotEnergy == -1)
        {
            AwaitTotEnergy = (int)UnityEngine.Random.Range(0, 9);
        }

        if (Get)
        {
            SavesManager.Profile.totemBuffs[AwaitTotEnergy].Set(140);
            ConfigPanel.Singleton.RefreshBufs();
        }

        foreach (NewEvent nw in Events.Singletone.NewEventsList)
        {
            if (nw.ID == "DLC_TotPowerGET" || nw.ID == "DLC_TotPowerFAIL")
            {
                if (Get == true)
                {
                    if (nw.ID == "DLC_TotPowerGET") nw.ENABLE.Set(1);
                    else nw.ENABLE.Set(0);
                }
                if (Get == false)
                {
                    if (nw.ID == "DLC_TotPowerFAIL") nw.ENABLE.Set(1);
                    else nw.ENABLE.Set(0);
                }
                nw.EXE.Set(0);
                nw.debug_EXE = 0;
            }
        }
    }
    public Image TotPower;
    public Sprite[] TotPowIcons;
    public Sprite KeyIcon;
    /// <summary>
    /// Static level counters shared with the level logic.
    /// </summary>
    public static int LandQwestWaves, LandQwestKeys;
    /// <summary>
    /// Fort health on fort levels; while above 0, cannon fire targets FortShootTo's children.
    /// </summary>
    public static int LandFortHP = 100;
    float FortShootUsTimer, FortShootUsSubTimer;
    int FortShootUsCount;
    public static GameObject FortShootFrom;
    public GameObject FortShootTo;
    public GameObject SupportPrefab;
    public GameObject SupportPrefabWillage;

    /// <summary>
    /// Finishes a level: shows the last child of the current central background and opens the main
    /// gate, looking it up by name on first use. It also spawns the exit area, which stops further
    /// damage and lets Update watch for the player reaching it.
    /// </summary>
    public void OpenGates()
    {
        Transform t = exploreLogic.GetMainLand().GetComponent<TotemsMissionAdditionalData>().CentralBG[LocationBG_Type].transform;
        t.GetChild(t.childCount - 1).gameObject.SetActive(true);
        if (MainGate == null)
        {
            MainGate = GameObject.Find("MainGateFnd").GetComponent<Gates>();
        }
        MainGate.Opened = true;
        ExitAreaInited = Instantiate(ExitAreaPrefLand, new Vector3(-0.12f, 0.2872f, 4.283f), H_math.ZeroAngle);
    }

    public GameObject LandQwestWin;
    public Text LandQwestTitle;
    public Text LandQwestDescribe;
    public GameObject LandQwestCounter;
    public Slider CntBar;
    public Text LandQwestCounterTitle;
    /// <summary>
    /// Set while a chest opens. It pauses the chest-dependent checks, the movement input and damage
    /// taken.
    /// </summary>
    public static bool LockForChest;
    /// <summary>
    /// ExitAreaInited is non-null once a level is won and the exit appears.
    /// </summary>
    public GameObject ExitAreaPref, ExitAreaPrefLand, ExitAreaInited;

    float timerCheckWin;
    public GameObject SkelSpounPref;
    public AudioSource JungleSound, BoardingSound, SeaAmbient;
    public GameObject ForcesBar;
    public Slider ForcesSlider;
    public GameObject Totems;
    public Slider TotemL, TotemR;
    public static bool SpounFX, SpounSFX;
    /// <summary>
    /// Seconds since death; above 3.5 the death outcome runs once, and it is then parked at 5.5.
    /// </summary>
    public static float CameraSetTimer;

    /// <summary>
    /// True only during boarding, between InitBoarding and ExitBoarding.
    /// </summary>
    public static bool AbordageMode;
    public GameObject[] CrewPrefab;
    public GameObject CrewPrefabSkel;
    public GameObject CradPrefab;
    public bool PlayerDied;

    public static bool PlayerExitFromLocation;
    /// <summary>
    /// Scale between the level's unscaled design units and world units, used by the movement
    /// speeds, ranges and SetZcoord.
    /// </summary>
    public const float Scaler = 0.238f;

    public RectTransform Pimpa;
    /// <summary>
    /// Virtual stick offset: a touch drag times -750, or ±50 from the gamepad d-pad. Values above
    /// 20 count as input and above 44 as running.
    /// </summary>
    public Vector2 PimpaOffset;
    public ReflectionProbe SeaReflector;
    /// <summary>
    /// One-frame UI pulses (attack, cannons, directions) are cleared at the end of every Update;
    /// block and shoot are held flags.
    /// </summary>
    public bool UIBTN_SignalAttakc, UIBTN_SignalBlock, UIBTN_SignalShoot, UIBTN_SignalCanons;
    public bool UIBTN_SignalW, UIBTN_SignalA, UIBTN_SignalS, UIBTN_SignalD, UIBTN_SignalSLOW_walk;
    public RectTransform UI_CanonZalp, UI_Shoot;
    public GameObject UI_HPbar, UI_block, UI_hit, UI_hitL, UI_HPbarShadow;
    public RectTransform UI_Target;
    public AudioClip[] Footstep, FootstepStone, FootstepSand, FootstepBridge, FootstepBoarding;
    public AudioClip[] SwordHit, SwordWhoos, Leaves, BlockHit, Hurt, Might, Explosions;
    public AudioClip[] SkelIdle, SkelHrrr, SkelDestroy, SkelStep, HurtWoman, MightWoman;
    public AudioClip Equip, UnEquip, AIMing, VictoryCrowd;
    /// <summary>
    /// Timer for the once-per-second proximity check.
    /// </summary>
    private float EquipUnequipDecide;
    /// <summary>
    /// Step countdown; see the footstep code in CharacterControlls.
    /// </summary>
    private float footstepFreq;
    public GameObject UI_Land;
    public Transform UI_PistolsPanel;
    public PistolSelect UI_PistolSelectPrefab;
    public PistolData[] PistolsData;
    /// <summary>
    /// HUD elements hidden while choosing a character or pistol; index 2 is the cannon button.
    /// </summary>
    public GameObject[] UI_HideShow;
    /// <summary>
    /// The fill amount doubles as the cannon charge, 0 to 1.
    /// </summary>
    public Image CanonsReload, CanonsIcon;
    public GameObject ExplosionPrefab, ExplosionPrefabHuge, HitFromShipTelegraph, HitFromShip;
    public Image UI_ShootIcon, UI_ShootReload;
    public Slider UI_HP;
    /// <summary>
    /// Static, so the selected pistol persists between instances. It is cleared on every exit.
    /// </summary>
    private static PistolData PistolSelected;
    /// <summary>
    /// Seconds of cooldown between shots.
    /// </summary>
    public static float MicroRelaod;
    private static bool NeedRelaod;
    /// <summary>
    /// Loaded fraction of the magazine, 1 = full.
    /// </summary>
    private static float Relaod = 1f;
    public Animator Pers, PersWoman, PersMen;
    public Gates MainGate;
    public GameObject Fonar, Rapire;
    public ParticleSystem BulletTrail, BulletHit;
    public GameObject Pistol, WOM_Fonar, WOM_Rapire, WOM_Pistol;
    public ParticleSystem ShootPFX;
    /// <summary>
    /// Equip animation timer: 0 idle, then 1 to 2 while the gesture plays.
    /// </summary>
    [SerializeField] private float showRapire;
    /// <summary>
    /// Attack is 0 idle, 1 on the first frame, then 1 plus elapsed seconds. The two weights feed
    /// animator layer 1.
    /// </summary>
    public static float showRapireWeight, showAimWeight, Attack;
    public bool Block;
    public ParticleSystem BlockSparks, WOM_BlockSparks;
    public bool AIM;
    /// <summary>
    /// Minimum aim time left; see the aim code.
    /// </summary>
    public static float MinShootTimer;
    /// <summary>
    /// Set to cancel an aim so the release does not fire a shot.
    /// </summary>
    public bool AIM_breaked;
    public GameObject MySwordDamageGroup, MySwordDamageGroupLeg, WOM_MySwordDamageGroup, WOM_MySwordDamageGroupLeg;
    public bool Weapon;
    /// <summary>
    /// Same timing scheme as Attack: 1 on the first frame, then 1 plus elapsed seconds, 0 when
    /// done.
    /// </summary>
    private float DamageAction, BlockAction;
    [SerializeField] private LayerMask PirsTown;
    /// <summary>
    /// Index into the main land's CentralBG array used by OpenGates.
    /// </summary>
    public static int LocationBG_Type;
    /// <summary>
    /// Non-empty when a mainland scene was loaded additively; ExitBoarding unloads it and returns
    /// to mainScene.
    /// </summary>
    [HideInInspector] public string mainlandScene;
    private Scene mainScene;
    private bool sceneLoaded;
    /// <summary>
    /// Ship position and yaw restored in ExitBoarding when a mainland scene is unloaded.
    /// </summary>
    private Vector3 ShipWasCoord;
    private float ShipWasRot;
    [HideInInspector] public bool Winner;
    /// <summary>
    /// Set in Awake; static helpers and callbacks reach the live instance through it.
    /// </summary>
    public static Explore Singletone;
    /// <summary>
    /// True while the on-foot mode runs, for boarding or landing. Update switches between sea
    /// handling and character control on it.
    /// </summary>
    public static bool ExploreMode;
    public H_camera ExplorCamera;
    public Transform Personague;
    public Rigidbody PersonagueRig;
    public CapsuleCollider PersonagueCol;
    public Transform PersonagueSubRot;
    /// <summary>
    /// Rot is the target yaw from input and auto-aim, SmoothRot eases toward it, and SubRot turns
    /// the body inside it toward the movement direction.
    /// </summary>
    private float SubRot, Rot;
    /// <summary>
    /// Camera pitch accumulated from touch drags, clamped in Update.
    /// </summary>
    public static float RotCZ;
    private float SmoothRot;
    /// <summary>
    /// Reaction points for foliage; index 1 follows explosions for one frame.
    /// </summary>
    public Transform[] FoliageReactOnIt;
    public GameObject Barrel, BushCircle, BushLine;
    public GameObject[] Fol_Low, Fol_Mid, Fol_Big, Fol_Larg, Fol_Huge;
    [SerializeField] public GameObject mainHero;
    public static bool BoardingFinished;
    /// <summary>
    /// Every Skeleton gathered at the start of a boarding fight, allies and enemies together. The
    /// forces bar, auto-aim and splash damage all read it.
    /// </summary>
    public static Skeleton[] AllEnemOrAllay;
    public static FoliageDestr[] AllFoliageDestr;
    public static ChestOpening[] AllChests;
    /// <summary>
    /// One-shot request flags set elsewhere. Update consumes each one to start the matching
    /// landing; the Ansver events receive the outcome in ExitBoarding.
    /// </summary>
    public static bool ExploreSignal;
    public static NewEvent ExploreAnsver;
    public static bool QuestExploreSignal;
    public static NewEvent QuestExploreAnsver;
    public static bool ArenaSignal;
    public static NewEvent ArenaAnsver;
    /// <summary>
    /// Level-specific logic for the current landing. At most one exists, created by a GoLanding
    /// coroutine and destroyed in OnExit3rdPerson.
    /// </summary>
    private AbstractExploreLogic exploreLogic;
    /// <summary>
    /// Last accepted position in free explore; Update moves the character back to it when a step is
    /// too steep.
    /// </summary>
    public static Vector3 WasPersCoord;
    /// <summary>
    /// Per-level permissions set from quest or arena data after loading, and reset to true on exit.
    /// </summary>
    private bool canUsePistol = true;
    private bool canUseCannons = true;
    /// <summary>
    /// Totem buff slot, -1 until EnaTotPow first picks one.
    /// </summary>
    public int AwaitTotEnergy = -1;
    private GameObject[] NewAzt = new GameObject[8];
    public bool NoDeaths = true;
    /// <summary>
    /// Seconds counted near an exit, reset to 1 on every exit. Attacks need it above 0.2.
    /// </summary>
    public static float ExitTimer = 1f;
    /// <summary>
    /// 2.42 during boarding, 0.42 on land. Here it only has to be positive for enemies to draw the
    /// sword.
    /// </summary>
    public static float AgrRadius = 0.42f;

    /// <summary>
    /// Registers the singleton and hides every weapon model. settings stays unset until the
    /// profile-loaded callback runs.
    /// </summary>
    private void Awake()
    {
        Singletone = this;

        MiniMapDLC.SetActive(false);

        Rapire.SetActive(false);
        Pistol.SetActive(false);
        WOM_Rapire.SetActive(false);
        WOM_Pistol.SetActive(false);

        mainlandScene = null;
        ExplorCamera.transform.localPosition = new Vector3(0.01f, 0.051f, -0.0557f);

        SavesManager.Subscribe(OnProfileLoaded);
    }

    private void OnProfileLoaded(object obj)
    {
        settings = SingletonMonoBehaviour<SavesManager>.Instance.Settings;
    }

    /// <summary>
    /// Boarding only. The bar shows the share of total HP on the player's side: player HP (floored
    /// at 0) plus living allies, against living enemies. Example: 60 + 2 × 100 = 260 against 3 ×
    /// 110 = 330 gives about 0.44. The first time one side runs out, the fight is decided.
    /// </summary>
    public void RefreshForcesBar()
    {
        if (AbordageMode)
        {
            float A1 = UI_HP.value;
            if (A1 < 0)
            {
                A1 = 0;
            }

            float B2 = 0;
            foreach (Skeleton ss in AllEnemOrAllay)
            {
                if (ss.HP > 0)
                {
                    if (ss.Allay)
                    {
                        A1 += ss.HP;
                    }
                    else
                    {
                        B2 += ss.HP;
                    }
                }
            }

            ForcesSlider.value = A1 / (A1 + B2);

            if (!BoardingFinished)
            {
                // The fight is lost only when the player and all allies are out while enemies
                // remain. A dead player with living allies keeps the fight going.
                if (B2 > 0 && A1 <= 0)
                {
                    BoardingFinished = true;
                    // Crew HP is zeroed and the failure counted once, then the mode exits.
                    if (T_Core.MyShip.team_HP.Get() > 0)
                    {
                        T_Core.MyShip.team_HP.Set(0);
                        SavesManager.Statictics.abordagesFailed += 1;
                    }
                    H_camera.ChangeCamera("H_Camera_Main");
                    ExitBoarding(true);
                }

                else if (B2 <= 0)
                {
                    // Enemies die
                    H_Sound_Music.PlayClipAt(VictoryCrowd, Personague.position, 0.9f, 0.7f, 5);
                    // Survivors switch to their victory state.
                    for (int i = 0; i < AllEnemOrAllay.Length; i++)
                    {
                        if (AllEnemOrAllay[i] != null)
                        {
                            if (AllEnemOrAllay[i].HP > 0)
                            {
                                AllEnemOrAllay[i].Victory = 1;
                            }
                        }
                    }

                    BoardingFinished = true;
                    NewControlling.singletone.WasUnderBoarding = T_Core.MyShip.UnderAbordage;
                    // "Cannot repair" shows when sails and hull are at full HP.
                    NewControlling.singletone.BRcannotRepair.SetActive(
                        T_Core.MyShip.parus_HP.Get() == T_Core.MyShip.Max_HP_parus.Get() &&
                        T_Core.MyShip.case_HP.Get() == T_Core.MyShip.Max_HP_case.Get()
                    );

                    // Crew of every role is summed; "cannot recruit" shows when the total has
                    // reached the maximum.
                    int curNewTeamCount = SavesManager.Profile.GetTowarCountTypeUNIVERSAL(AWE_global.SlotType.Team_Abordage);

                    curNewTeamCount += SavesManager.Profile.GetTowarCountTypeUNIVERSAL(AWE_global.SlotType.Team_Canon);
                    curNewTeamCount += SavesManager.Profile.GetTowarCountTypeUNIVERSAL(AWE_global.SlotType.Team_Parus);
                    curNewTeamCount += SavesManager.Profile.GetTowarCountTypeUNIVERSAL(AWE_global.SlotType.Team_wunded);

                    NewControlling.singletone.BRcannotDobor.SetActive((curNewTeamCount >= ConfigPanel.__TeamMAX));

                    int shipCaseId = -1;
                    // The scan starts at index 30 and stops at the first ship item whose hull
                    // index matches the boarded ship. That item gives the analytics event and the
                    // trophy icon.
                    for (int i = 30; i < ConfigPanel.Singleton.TowarListLoad.Tovars.Count; i++)
                    {
                        Tovar t = ConfigPanel.Singleton.TowarListLoad.Tovars[i];
                        if (t._Type == AWE_global.SlotType.SHIP)
                            if (t._UnvrsalSysIndex == T_Core.MyShip.UnderAbordage.ParamsLink.CaseIndex)
                            {
                                Analytics.singletone.EventShipAchived(t._ID);
                                shipCaseId = t._UnvrsalSysIndex + 1;
                                NewControlling.singletone.TrophyShipIcon.sprite = ConfigPanel.GetIconTovar(t);
                                break;
                            }
                    }

                    // With neither repair nor recruitment possible and ships not unlocked, the
                    // result offers destroying the ship, bound to the mobile back action.
                    bool destroyShip = NewControlling.singletone.BRcannotDobor.activeSelf
                                       && NewControlling.singletone.BRcannotRepair.activeSelf
                                       && !Purchaser.Instance.IsShipsUnlocked();

                    if (destroyShip)
                    {
                        ConfigPanel.Singleton.PushBackActionMobile(NewControlling.singletone.EndBoardingWithDestroy);
                        NewControlling.singletone.boardingExitButton.SetActive(true);
                    }

                    NewControlling.singletone.BoardingResult.SetActive(true);
                    if (SingletonMonoBehaviour<SavesManager>.Instance.Settings.lockCursorInWindow)
                    {
                        // Setting None before Confined makes the cursor release first, then
                        // confine to the window.
                        Cursor.lockState = CursorLockMode.None;
                        Cursor.lockState = CursorLockMode.Confined;
                    }
                    else
                    {
                        Cursor.lockState = CursorLockMode.None;
                    }

                    H_input.Show_Cursor();
                    SavesManager.Statictics.abordagesTotal += 1;

                    T_Core.MyShip.UnderAbordage.COuntItQuest(true, true, true);

                    // The flawless-boarding achievement counts only when NoDeaths is still true.
                    if (NoDeaths)
                    {
                        SavesManager.Profile.achievements.UpdateAchievement(Achievement.Boarding, 1);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Current land level; -1 during boarding. Types 2 and 8 get special handling in this class,
    /// and the value keys the localized texts.
    /// </summary>
    public static int Level_Type = -1;
    /// <summary>
    /// Subscribed in LoadLandingScene and unsubscribed in OnExit3rdPerson.
    /// </summary>
    public void OnLanguageChanged()
    {
        LandQwestTitle.text = H_Localization.GetTextLang("Land_Title_" + Level_Type.ToString());
        LandQwestDescribe.text = H_Localization.GetTextLang("Land_Desc_" + Level_Type.ToString());
        LandQwestCounterTitle.text = H_Localization.GetTextLang("Land_Cnt_" + Level_Type.ToString());
    }
    /// <summary>
    /// Sets up a boarding fight between T_Core.MyShip and the ship under boarding. Combat state is
    /// reset, both ships are frozen and placed side by side, a wall collider is built around the
    /// shared deck, both crews are spawned, and the camera, cursor and UI are switched over. It
    /// ends on the character and pistol selection.
    /// </summary>
    public void InitBoarding()
    {
        FREE_EXPLORE = false;
        Totems.SetActive(false);
        ArenaUI.SetActive(false);
        Level_Type = -1;
        LandQwestWin.SetActive(false);

        if (NewControlling.zoom)
        {
            NewControlling.SetZoom(false);
        }
        if (UnityEngine.Random.value > 0.5f)
            H_Sound_Music.playTrack(15);
        else
            H_Sound_Music.playTrack(16);

        CameraSetTimer = 0;
        Weapon = false;
        NoDeaths = true;
        Attack = 0;
        DamageAction = 0;
        showRapire = 0;
        Block = false;
        AIM = false;
        MinShootTimer = 0;
        AIM_breaked = false;
        showAimWeight = 0;
        showRapireWeight = 0;
        Pers.SetLayerWeight(1, 0);
        // Boarding uses the wider aggro radius.
        AgrRadius = 2.42f;
        BoardingFinished = false;
        ForcesBar.SetActive(true);
        Personague.gameObject.SetActive(true);
        JungleSound.Stop();
        BoardingSound.Play();
        SeaAmbient.volume = 0.22f;
        AbordageMode = true;
        PlayerDied = false;
        SeaReflector.enabled = false;

        bool nightTime = SavesManager.Profile.map.IsNightTime();
        Fonar.SetActive(nightTime);
        WOM_Fonar.SetActive(nightTime);

        // Both ships become kinematic, lose their colliders and are disabled, so ship physics and
        // logic stop. The enemy ship is turned 180 degrees to face the player's ship.
        Ship YOUwas = T_Core.MyShip;
        Ship YOUuna = T_Core.MyShip.UnderAbordage;
        YOUwas.Telegraph_LEFT.SetVisible(false);
        YOUwas.Telegraph_RIGHT.SetVisible(false);
        YOUwas.BoardingArea1.SetActive(false);
        YOUwas.BoardingArea2.SetActive(false);
        YOUwas.Ship_CurrentSpeed = 0;
        YOUwas.Ship_TargetSpeed = 0;
        YOUwas.JunkParusRefresh();
        YOUwas.MinimizeSailsView();
        YOUwas.GetComponent<Rigidbody>().isKinematic = true;
        YOUwas.GetComponent<CapsuleCollider>().enabled = false;
        YOUwas.enabled = false;
        YOUwas.MyNewVisualTransform.localRotation = Quaternion.Euler(0, 0, 0);
        YOUwas.MyVisualTransform.localRotation = Quaternion.Euler(90, 0, 0);
        YOUwas.SetShipView(Ship.ViewType.Boarding);
        YOUwas.transform.rotation = H_math.ZeroAngle;
        YOUwas.MyFireSound.Pause();
        if (YOUwas.MyMarker != null)
        {
            YOUwas.MyMarker.SetActive(false);
        }
        YOUuna.Telegraph_LEFT.SetVisible(false);
        YOUuna.Telegraph_RIGHT.SetVisible(false);
        YOUuna.BoardingArea1.SetActive(false);
        YOUuna.BoardingArea2.SetActive(false);
        YOUuna.Ship_CurrentSpeed = 0;
        YOUuna.Ship_TargetSpeed = 0;
        YOUuna.GetComponent<Rigidbody>().isKinematic = true;
        YOUuna.GetComponent<CapsuleCollider>().enabled = false;
        YOUuna.enabled = false;
        YOUuna.MyNewVisualTransform.localRotation = Quaternion.Euler(0, 0, 0);
        YOUuna.MyVisualTransform.localRotation = Quaternion.Euler(90, 0, 0);
        YOUuna.SetShipView(Ship.ViewType.Boarding);
        YOUuna.transform.rotation = Quaternion.Euler(0, 180, 0f);
        YOUuna.MyFireSound.Pause();

        // Each ship is set to its hull's fixed height from GetShipHeight.
        Vector3 target = YOUwas.transform.position;
        target.y = GetShipHeight(YOUwas.CaseIndex);
        YOUwas.transform.position = target;

        // The enemy ship's position adds both ships' BoardingSizer offsets to the player's ship,
        // putting the boarding sides together.
        target = YOUwas.transform.position + YOUwas.BoardingSizer.localPosition + YOUuna.BoardingSizer.localPosition;
        target.y = GetShipHeight(YOUuna.CaseIndex);
        if (YOUwas.CaseIndex == 10 && YOUuna.CaseIndex == 10)
        {
            target.y -= TwoGaleonsHeightFix;
        }
        YOUuna.transform.position = target;

        PolygonCollider playerBoardingCollider = YOUwas.boardingCollider;
        PolygonCollider enemyBoardingCollider = YOUuna.boardingCollider;
        Vector3[] boardingArea;
        // Same hull uses the player's own boarding area; different hulls use the smaller area
        // between the two colliders.
        if (YOUwas.CaseIndex == YOUuna.CaseIndex)
        {
            boardingArea = playerBoardingCollider.GetBoardingAreaAsPolygon();
        }
        else
        {
            boardingArea = playerBoardingCollider.GetSmallestBoardingAreaAsPolygon(enemyBoardingCollider);
        }

        Vector3[] origin = playerBoardingCollider.GetPoints();
        // The walkable outline is the player's deck joined with the boarding area, then with the
        // enemy's polygon in the player's collider space. Walls are built from it.
        List<Vector3> polygonUnion = playerBoardingCollider.FindPolygonUnion(boardingArea);
        playerBoardingCollider.SetPoints(polygonUnion.ToArray());
        polygonUnion = playerBoardingCollider.FindPolygonUnion(enemyBoardingCollider.GetPolygonTransformed(playerBoardingCollider));
        playerBoardingCollider.SetPoints(polygonUnion.ToArray());
        playerBoardingCollider.BuildWallCollider(polygonUnion.ToArray());
        // Original points are restored after the walls are built, so the collider's own outline
        // stays as before.
        playerBoardingCollider.SetPoints(origin);

        Personague.position = T_Core.MyShip.FirstPersonCampos.position;
        target = Personague.position;
        Personague.position = target;
        // The character starts at the ship's first-person camera point, pinned to the deck height.
        SetZcoord(Personague);

        ExplorCamera.Rot_X = 0;
        // Faces yaw 180 with level pitch.
        SmoothRot = Rot = 180;
        Personague.rotation = Quaternion.Euler(0, SmoothRot, 0);

        // Crew spoun RANDOMIZER
        int Counter1 = SavesManager.Profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_A1._SysIndex),
        Counter2 = SavesManager.Profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_A2._SysIndex),
        Counter3 = SavesManager.Profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_A3._SysIndex),
        Counter4 = SavesManager.Profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_A4._SysIndex),
        Counter5 = SavesManager.Profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_A5._SysIndex);

        // Ally HP starts at 120 and drops as crew health falls: -20 below 80%, 75% and 50%, and
        // -15 below 40% and 25%. Example: 45% gives 60, 20% gives 30.
        int hp = T_Core.MyShip.team_HP.Get(),
        max = T_Core.MyShip.Max_HP_team.Get();
        int setHp = 120;
        if (hp < (float)max * 0.8f)
        {
            setHp -= 20;
        }
        if (hp < (float)max * 0.75f)
        {
            setHp -= 20;
        }
        if (hp < (float)max * 0.5f)
        {
            setHp -= 20;
        }
        if (hp < (float)max * 0.4f)
        {
            setHp -= 15;
        }
        if (hp < (float)max * 0.25f)
        {
            setHp -= 15;
        }

        // Spawn points fill highest rank first: the first Counter5 points get prefab 8 or 9, the
        // next Counter4 6 or 7, then 4-5, 2-3, and prefab 1 for rank 1. Points beyond the total
        // crew stay empty. Example: Counter5 2 and Counter4 3 fill points 0-1 and 2-4.
        for (int i = 0; i < T_Core.MyShip.CrewSpounPoints.childCount; i++)
        {
            GameObject newSkel = null;
            if (i < Counter5) newSkel = Instantiate(Singletone.CrewPrefab[Random.Range(8, 10)], T_Core.MyShip.CrewSpounPoints.GetChild(i).position + Vector3.up * 0.01f, H_math.ZeroAngle);
            else if (i < Counter5 + Counter4) newSkel = Instantiate(Singletone.CrewPrefab[Random.Range(6, 8)], T_Core.MyShip.CrewSpounPoints.GetChild(i).position + Vector3.up * 0.01f, H_math.ZeroAngle);
            else if (i < Counter5 + Counter4 + Counter3) newSkel = Instantiate(Singletone.CrewPrefab[Random.Range(4, 6)], T_Core.MyShip.CrewSpounPoints.GetChild(i).position + Vector3.up * 0.01f, H_math.ZeroAngle);
            else if (i < Counter5 + Counter4 + Counter3 + Counter2) newSkel = Instantiate(Singletone.CrewPrefab[Random.Range(2, 4)], T_Core.MyShip.CrewSpounPoints.GetChild(i).position + Vector3.up * 0.01f, H_math.ZeroAngle);
            else if (i < Counter5 + Counter4 + Counter3 + Counter2 + Counter1) newSkel = Instantiate(Singletone.CrewPrefab[1], T_Core.MyShip.CrewSpounPoints.GetChild(i).position + Vector3.up * 0.01f, H_math.ZeroAngle);

            if (newSkel != null)
            {
                newSkel.GetComponent<Skeleton>().Allay = true;
                newSkel.GetComponent<Skeleton>().HP = setHp;
            }
        }
        // Enemy spoun RANDOMIZER
        int cntCommon = T_Core.MyShip.UnderAbordage.CrewSpounPoints.childCount / 5;
        // Enemy ranks split the spawn points evenly, with the remainder in rank 5. Example: 12
        // points gives 2, 2, 2, 2 and 4 for rank 5.
        Counter1 = cntCommon;
        Counter2 = cntCommon;
        Counter3 = cntCommon;
        Counter4 = cntCommon;
        Counter5 = T_Core.MyShip.UnderAbordage.CrewSpounPoints.childCount - Counter1 - Counter2 - Counter3 - Counter4;

        hp = T_Core.MyShip.UnderAbordage.team_HP.Get();
        max = T_Core.MyShip.UnderAbordage.Max_HP_team.Get();
        // Enemy HP starts at 130 and loses 20 at each of the same five thresholds, down to 30.
        setHp = 130;
        if (hp < (float)max * 0.8f)
        {
            setHp -= 20;
        }
        if (hp < (float)max * 0.75f)
        {
            setHp -= 20;
        }
        if (hp < (float)max * 0.5f)
        {
            setHp -= 20;
        }
        if (hp < (float)max * 0.4f)
        {
            setHp -= 20;
        }
        if (hp < (float)max * 0.25f)
        {
            setHp -= 20;
        }
        if (T_Core.MyShip.UnderAbordage.CrewSpounPoints != null)
        {
            // major loop for enemy
            for (int i = 0; i <= T_Core.MyShip.UnderAbordage.CrewSpounPoints.childCount; i++)
            {
                // one extra iteration to spawn captain
                bool spawnAtWheel = false;
                GameObject newSkel = null;
                // The loop runs one past the spawn points. For factions whose index mod 100 is not
                // 1, that last pass adds a captain 0.1 behind the wheel.
                if (T_Core.MyShip.UnderAbordage.FracIndex % 100 != 1)
                {
                    // last extra iteration to spawn captain
                    if (i == T_Core.MyShip.UnderAbordage.CrewSpounPoints.childCount)
                    {
                        spawnAtWheel = true;
                        newSkel = Instantiate(Singletone.CrewPrefab[10], T_Core.MyShip.UnderAbordage.Wheel.transform.position - (Vector3.forward * 0.1f), H_math.ZeroAngle);
                    }
                    else if (i < Counter5) newSkel = Instantiate(Singletone.CrewPrefab[Random.Range(8, 10)], T_Core.MyShip.UnderAbordage.CrewSpounPoints.GetChild(i).position + Vector3.up * 0.01f, H_math.ZeroAngle);
                    else if (i < Counter5 + Counter4) newSkel = Instantiate(Singletone.CrewPrefab[Random.Range(6, 8)], T_Core.MyShip.UnderAbordage.CrewSpounPoints.GetChild(i).position + Vector3.up * 0.01f, H_math.ZeroAngle);
                    else if (i < Counter5 + Counter4 + Counter3) newSkel = Instantiate(Singletone.CrewPrefab[Random.Range(4, 6)], T_Core.MyShip.UnderAbordage.CrewSpounPoints.GetChild(i).position + Vector3.up * 0.01f, H_math.ZeroAngle);
                    else if (i < Counter5 + Counter4 + Counter3 + Counter2) newSkel = Instantiate(Singletone.CrewPrefab[Random.Range(2, 4)], T_Core.MyShip.UnderAbordage.CrewSpounPoints.GetChild(i).position + Vector3.up * 0.01f, H_math.ZeroAngle);
                    else if (i < Counter5 + Counter4 + Counter3 + Counter2 + Counter1) newSkel = Instantiate(Singletone.CrewPrefab[1], T_Core.MyShip.UnderAbordage.CrewSpounPoints.GetChild(i).position + Vector3.up * 0.01f, H_math.ZeroAngle);
                }
                // asasines spawn
                else
                {
                    // Faction index ending in 01: every point gets CrewPrefabSkel, and there is no
                    // captain.
                    if (i < T_Core.MyShip.UnderAbordage.CrewSpounPoints.childCount)
                    {
                        newSkel = Instantiate(Singletone.CrewPrefabSkel, T_Core.MyShip.UnderAbordage.CrewSpounPoints.GetChild(i).position + Vector3.up * 0.01f, H_math.ZeroAngle);
                    }
                }

                // Only spawns with a highlight are set up as enemies; others keep their prefab
                // values.
                if (newSkel != null && newSkel.GetComponent<Skeleton>().UnityHighlight != null)
                {
                    newSkel.GetComponent<Skeleton>().Allay = false;
                    if (spawnAtWheel)
                    {
                        // The captain gets the mean of 140 and setHp, e.g. 135 at full crew
                        // health.
                        newSkel.GetComponent<Skeleton>().HP = (140f + setHp) / 2f; // captain stronger
                    }
                    else
                    {
                        newSkel.GetComponent<Skeleton>().HP = setHp;
                    }
                    newSkel.GetComponent<Skeleton>().UnityHighlight.color = Color.red;
                    // Highlights with a child effect are recolored: green tones for non-human
                    // skeletons, red for human crews. Seven sub-sprites are expected.
                    if (newSkel.GetComponent<Skeleton>().UnityHighlight.transform.childCount > 0) // FireSample
                    {
                        if (!newSkel.GetComponent<Skeleton>().HumanMode)
                        {
                            newSkel.GetComponent<Skeleton>().UnityHighlight.color = new Color32(68, 118, 0, 255);
                            newSkel.GetComponent<Skeleton>().UnityHighlight.transform.GetChild(0).GetComponent<SpriteRenderer>().color = new Color32(83, 144, 0, 109);
                            for (int FF = 0; FF < 7; FF++)
                            {
                                newSkel.GetComponent<Skeleton>().UnityHighlight.transform.GetChild(0).GetChild(FF).GetComponent<SpriteRenderer>().color = new Color32(75, 167, 0, 144);
                            }
                        }
                        else
                        {
                            newSkel.GetComponent<Skeleton>().UnityHighlight.transform.GetChild(0).GetComponent<SpriteRenderer>().color = new Color32(255, 0, 0, 109);
                            for (int FF = 0; FF < 7; FF++)
                            {
                                newSkel.GetComponent<Skeleton>().UnityHighlight.transform.GetChild(0).GetChild(FF).GetComponent<SpriteRenderer>().color = new Color32(255, 16, 0, 144);
                            }
                        }
                    }
                }
            }
        }
        // END SPOUNS

        AllEnemOrAllay = FindObjectsOfType(typeof(Skeleton)) as Skeleton[];
        // The bar is filled from the spawned crews. FindObjectsOfType returns only active objects.
        RefreshForcesBar();
        T_Core.MyShip.SetShipView(Ship.ViewType.Boarding);

        H_camera.ChangeCamera("CameraEXPLORE");
        H_camera.CurCamera.Zoom = 0;

        H_input.Show_Cursor();
        Cursor.lockState = CursorLockMode.None;

        T_Core.MyShip.Ship_CurrentSpeed = 0;
        T_Core.MyShip.Ship_TargetSpeed = 0;
        T_Core.MyShip.JunkParusRefresh();
        Events.Singletone.enabled = false;

        // Short shadows and a sea scaled for close-up view.
        QualitySettings.shadowDistance = 1.5f;
        WeatherController.dirmain.shadowBias = 0.005f;
        T_Core.MySelf.Sea.transform.localScale = new Vector3(10, 3, 10);
        // On the top water quality the water is set for boarding, since AbordageMode is already
        // true here.
        if (SingletonMonoBehaviour<SavesManager>.Instance.Settings.waterQuality == 3)
        {
            if (AbordageMode)
            {
                WaterUltra.singletone.SetWaterTo(1, true);
            }
            else
            {
                WaterUltra.singletone.SetWaterTo(-1, true);
            }
        }
        // Sea-mode systems and HUD are disabled while on foot.
        NewGlobalMap.singletone.enabled = false;

        NewControlling.singletone.enabled = false;
        NEW_UI_aditional.singletne.enabled = false;
        NEW_UI_aditional.singletne.UI_town.SetActive(false);
        NEW_UI_aditional.singletne.UI_fight_controll.SetActive(false);
        NEW_UI_aditional.singletne.UI_fight.SetActive(false);
        NEW_UI_aditional.singletne.UI_morale.SetActive(false);
        NEW_UI_aditional.singletne.UI_artefact_btns.SetActive(false);
        NEW_UI_aditional.singletne.UI_conf.SetActive(false);
        NEW_UI_aditional.singletne.UI_journBtn.SetActive(false);
        NEW_UI_aditional.singletne.UI_SwitchToMap.SetActive(false);

        if (TUT.TUT_enabled)
        {
            TUT.singletone.gameObject.SetActive(true);
        }

        // Update keeps controls off and the cursor free until a pistol is chosen.
        ShowExploerSelectScreen();
        UI_Target.gameObject.SetActive(false);
        // Set last, after all setup, so Update's explore branch starts only now.
        ExploreMode = true;
    }

    /// <summary>
    /// Common exit for boarding and non-free landings. It restores the sea mode, clears the fight
    /// and reports the outcome to any waiting event. ChangeCamera false is used by the death path,
    /// which leaves the camera and some map steps to its caller. Victory only matters together with
    /// ChangeCamera for the landing event answer.
    /// </summary>
    public void ExitBoarding(bool ChangeCamera = true, bool Victory = true)
    {
        canUsePistol = true;
        canUseCannons = true;
        // Destroys the level logic and restores resolution and the language subscription first.
        OnExit3rdPerson();
        SeaAmbient.volume = 0.22f;
        H_Sound_Music.playTrack(-1);
        // DestroyImmediate removes the exit area and all skeletons at once, so nothing left over
        // is found later in this frame.
        if (ExitAreaInited)
            DestroyImmediate(ExitAreaInited);
        JungleSound.Stop();
        LandQwestWin.SetActive(false);
        Winner = false;
        ExitTimer = 1;
        PistolSelected = null;
        if (AllEnemOrAllay != null)
        {
            foreach (Skeleton ss in AllEnemOrAllay)
            {
                if (ss != null)
                {
                    DestroyImmediate(ss.gameObject);
                }
            }
        }
        Personague.gameObject.SetActive(false);

        // Leaving these flags true would keep Update in character control.
        AbordageMode = false;
        ExploreMode = false;

        Auto_camera.singletone.enabled = true;
        T_Core.MyShip.BoardingArea1.SetActive(false);
        T_Core.MyShip.BoardingArea2.SetActive(false);
        if (T_Core.MyShip.UnderAbordage != null)
        {
            T_Core.MyShip.UnderAbordage.BoardingArea1.SetActive(false);
            T_Core.MyShip.UnderAbordage.BoardingArea2.SetActive(false);
        }

        if (ChangeCamera)
        {
            H_camera.CurCamera.Exit_firstPerson();
        }

        // Ships get their colliders, physics and logic back. The boarded ship's links in both
        // directions are cleared.
        T_Core.MyShip.GetComponent<CapsuleCollider>().enabled = true;
        T_Core.MyShip.GetComponent<Rigidbody>().isKinematic = false;
        T_Core.MyShip.enabled = true;
        if (T_Core.MyShip.UnderAbordage != null)
        {
            T_Core.MyShip.UnderAbordage.GetComponent<CapsuleCollider>().enabled = true;
            T_Core.MyShip.UnderAbordage.GetComponent<Rigidbody>().isKinematic = false;
            T_Core.MyShip.UnderAbordage.enabled = true;
            T_Core.MyShip.UnderAbordage.UnderAbordage = null;
            T_Core.MyShip.UnderAbordage.SetShipView(Ship.ViewType.Default);
            T_Core.MyShip.UnderAbordage = null;
        }

        T_Core.MyShip.SetShipView(Ship.ViewType.Default);
        // Drops the wall collider built in InitBoarding.
        T_Core.MyShip.boardingCollider.Clean();

        ForcesBar.SetActive(false);

        // Shadow settings back to the sea values.
        QualitySettings.shadowDistance = 27;
        WeatherController.dirmain.shadowBias = 0.05f;

        Events.Singletone.enabled = true;

        NewGlobalMap.singletone.enabled = true;
        NewControlling.singletone.enabled = true;
        NEW_UI_aditional.singletne.enabled = true;

        UI_Land.SetActive(false);

        // HP and the death flag reset for the next fight.
        UI_HP.value = 100;
        PlayerDied = false;

        Pers.SetTrigger("idle");
        showAimWeight = 0;
        showRapireWeight = 0;
        Pers.SetLayerWeight(1, 0);
        ImStandWalkRun = 0;

        MinShootTimer = 0;
        AIM_breaked = true;
        IK_hand.WeightIK = 0;
        AIM = false;
        MicroRelaod = 0;

        if (Auto_camera.FirstPerson && ChangeCamera) H_camera.CurCamera.Exit_firstPerson();

        Debug.Log("mainlandScene=" + mainlandScene);
        // If a mainland scene was loaded, it is unloaded, the original scene becomes active again,
        // and the ship returns to its saved position and yaw.
        if (!string.IsNullOrEmpty(mainlandScene))
        {
            SceneManager.UnloadSceneAsync(mainlandScene);
            mainlandScene = null;
            SceneManager.SetActiveScene(mainScene);
            sceneLoaded = false;

            T_Core.MyShip.transform.position = ShipWasCoord;
            T_Core.MyShip.transform.rotation = Quaternion.Euler(0, ShipWasRot, 0);
            // With ChangeCamera the open world is reopened; otherwise it is cleared.
            if (ChangeCamera)
            {
                NewGlobalMap.singletone.OpenWorld(false);
            }
            else
            {
                NewGlobalMap.singletone.ClearOpenWorld();
            }
        }
        if (ExploreAnsver != null)
        {
            // The landing event is answered forward only on a normal exit that counts as a
            // victory.
            if (ChangeCamera && Victory)
            {
                ExploreAnsver.Answer_FORVARD = true;
                Events.Singletone.NEW_DisablingEnablingEventsPoint(ExploreAnsver, false, false, "Land_Win_" + Level_Type, "Land_Title_" + Level_Type);
            }
            ExploreAnsver = null;
        }

        if (QuestExploreAnsver != null)
        {
            // If the quest step's current condition is Victory, the next quest named there is
            // enabled and the quest moves on one step.
            if (QuestExploreAnsver.SCR[QuestExploreAnsver.EXE].landTasks.conditions[QuestExploreAnsver.SCR[QuestExploreAnsver.EXE].param_int_save].type == QuestConditions.Victory)
            {
                if (QuestExploreAnsver.SCR[QuestExploreAnsver.EXE].landTasks.nextQuest != string.Empty)
                {
                    Events.Singletone.EnableQuest(QuestExploreAnsver.SCR[QuestExploreAnsver.EXE].landTasks.nextQuest);
                }

                QuestExploreAnsver.EXE++;
                QuestExploreAnsver.debug_EXE++;
            }
            // The nextQuest of the step now current is cleared, and the quest link dropped.
            QuestExploreAnsver.SCR[QuestExploreAnsver.EXE].landTasks.nextQuest = string.Empty;
            QuestExploreAnsver = null;
        }

        if (ArenaAnsver != null)
        {
            // The arena shows its total points on victory, otherwise the points earned so far; the
            // same number goes to the leaderboard.
            if (ArenaAnsver.SCR[ArenaAnsver.EXE].landTasks.conditions[ArenaAnsver.SCR[ArenaAnsver.EXE].param_int_save].type == QuestConditions.Victory)
            {
                H_Message.ShowMessage(H_Localization.GetTextLang("arena_win_msg") + ExploreLandingArena.PointsTotal, "OK");
                LeaderboardIos.AddScoreToLeaderboard(ExploreLandingArena.PointsTotal);
            }
            else
            {
                LeaderboardIos.AddScoreToLeaderboard(ExploreLandingArena.GetPoints());
                H_Message.ShowMessage(H_Localization.GetTextLang("arena_lost_msg") + ExploreLandingArena.GetPoints(), "OK");
            }
            ArenaAnsver = null;
        }
        
        // Unloads the island's detail locations if an island landing was active.
        if (currentIsland != null && currentIsland.InitedDetail != null)
        {
            currentIsland.InitedDetail.GetComponent<TerrianIniterDet>().UnloadAllLocations();
        }
    }

    /// <summary>
    /// Ends a free-explore island landing. Skeletons are removed, the world shift is undone by
    /// adding DeltaCoordWrld back to the island, ship and character, map chunks are reactivated,
    /// and the ship and sea mode are restored. currentIsland must be set, and is cleared at the
    /// end.
    /// </summary>
    public void sysExitDLCLanding()
    {
        JungleSound.Stop();
        H_Sound_Music.playTrack(-1);
        ExitTimer = 1;
        PistolSelected = null;
        if (AllEnemOrAllay != null)
        {
            foreach (Skeleton ss in AllEnemOrAllay)
            {
                if (ss != null)
                {
                    DestroyImmediate(ss.gameObject);
                }
            }
        }
        Personague.gameObject.SetActive(false);

        AbordageMode = false;
        ExploreMode = false;

        MiniMapDLC.SetActive(false);

        currentIsland.transform.position += DeltaCoordWrld;
        T_Core.MyShip.PrevMustBeHere += DeltaCoordWrld;
        T_Core.MyShip.MustBeHereSmooth += DeltaCoordWrld;
        T_Core.MyShip.MustBeHere += DeltaCoordWrld;
        T_Core.MyShip.transform.position += DeltaCoordWrld;
        Personague.position += DeltaCoordWrld;
        // Chunks are turned back on and islands refreshed around the map controller's position.
        MapController currentMap = SingletonMonoBehaviour<MapController>.Instance;
        currentMap.SetChunksControllerActive(true);
        currentMap.UpdateIslands(currentMap.transform.position);

        Auto_camera.singletone.enabled = true;
        T_Core.MyShip.BoardingArea1.SetActive(false);
        T_Core.MyShip.BoardingArea2.SetActive(false);
        if (T_Core.MyShip.UnderAbordage != null)
        {
            T_Core.MyShip.UnderAbordage.BoardingArea1.SetActive(false);
            T_Core.MyShip.UnderAbordage.BoardingArea2.SetActive(false);
        }

        // The camera is moved to the ship only when the global map is not showing.
        if (!NewGlobalMap.MapShowed)
        {
            H_camera.CurCamera.Exit_firstPerson();
            H_camera.CurCamera.PaningX = H_camera.CurCamera.PaningX_targ = T_Core.MyShip.transform.position.x;
            H_camera.CurCamera.PaningZ = H_camera.CurCamera.PaningZ_targ = T_Core.MyShip.transform.position.z;
        }

        T_Core.MyShip.GetComponent<CapsuleCollider>().enabled = true;
        T_Core.MyShip.GetComponent<Rigidbody>().isKinematic = false;
        T_Core.MyShip.enabled = true;

        T_Core.MyShip.SetShipView(Ship.ViewType.Default);

        QualitySettings.shadowDistance = 27;
        WeatherController.dirmain.shadowBias = 0.05f;

        Events.Singletone.enabled = true;

        NewGlobalMap.singletone.enabled = true;
        NewControlling.singletone.enabled = true;
        NEW_UI_aditional.singletne.enabled = true;

        UI_Land.SetActive(false);

        UI_HP.value = 100;
        PlayerDied = false;

        Pers.SetTrigger("idle");
        showAimWeight = 0;
        showRapireWeight = 0;
        Pers.SetLayerWeight(1, 0);
        ImStandWalkRun = 0;

        MinShootTimer = 0;
        AIM_breaked = true;
        IK_hand.WeightIK = 0;
        AIM = false;
        MicroRelaod = 0;

        if (!NewGlobalMap.MapShowed && Auto_camera.FirstPerson) H_camera.CurCamera.Exit_firstPerson();

        FREE_EXPLORE = false;
        // The island undoes its own landing setup before the link is dropped.
        currentIsland.ExitLandingAditionalSetup();
        currentIsland = null;
    }
    /// <summary>
    /// Keeps ExitLandDLC from queuing a second black screen while one exit runs.
    /// </summary>
    bool isExitInitiated = false;
    /// <summary>
    /// Ignored while a chest opens or an exit is already in progress. The work happens in
    /// ExitLandDLC2 behind the black screen.
    /// </summary>
    public void ExitLandDLC()
    {
        if (!LockForChest && !(isExitInitiated))
        {
            isExitInitiated = true;
            H_blackScreen.CallBlackScreen(ExitLandDLC2);
        }
    }

    /// <summary>
    /// Behind the black screen: chunk loading stops, the fight is marked finished, the level logic
    /// is destroyed, map textures and resources reload, the camera switches, the landing is undone,
    /// and unused assets are freed. The guard flag is cleared last.
    /// </summary>
    private void ExitLandDLC2()
    {
        if (currentIsland != null && currentIsland.GetInitedDetail != null)
        {
            currentIsland.GetInitedDetail.GetComponent<TerrianIniterDet>().GetChunksController.active = false;
        }
        BoardingFinished = true;
        ExitToShipFromFreeLanding.SetActive(false);
        OnExit3rdPerson();

        MapLoader.singletone.LoadMapTexture();
        Location_Load.singletone.LoadResources();
        SingletonMonoBehaviour<ColossusAttack>.Instance.Preload();
        H_camera.ChangeCamera("H_Camera_Main");
        sysExitDLCLanding();
        Resources.UnloadUnusedAssets();
        isExitInitiated = false;
    }

    /// <summary>
    /// Starts an island landing. It does nothing if a level logic already exists.
    /// </summary>
    private IEnumerator GoLandingChina()
    {
        if (exploreLogic != null)
        {
            yield break;
        }
        GameObject go = new GameObject("LandingChina", typeof(ExploreLandingChina));
        exploreLogic = go.GetComponent<ExploreLandingChina>();
        // The logic stays disabled until LoadLandingScene has prepared the level, so it does not
        // run early.
        exploreLogic.enabled = false;

        NewControlling.SetZoom(false);

        yield return LoadLandingScene();
    }

    /// <summary>
    /// Teardown shared by all exits: language callback, resolution and level logic.
    /// </summary>
    private void OnExit3rdPerson()
    {
        H_Localization.LanguageChanged -= OnLanguageChanged;

        H_Settings.singletone.SetResolution(this.resolutionBackup);

        if (exploreLogic != null)
        {
            exploreLogic.gameObject.SetActive(false);
            Destroy(exploreLogic.gameObject);
            exploreLogic = null;
        }
    }

    /// <summary>
    /// Destroys every ship except the player's and towers, plus all reparentIt objects. Destroy is
    /// deferred to the end of the frame.
    /// </summary>
    public static void DestroySeaContent()
    {
        int normalShipsLength = Ship.ShipsArray.Length;
        for (int i = 0; i < normalShipsLength; i++)
        {
            if (Ship.ShipsArray[i] != T_Core.MyShip && !Ship.ShipsArray[i].IsTower)
            {
                GameObject.Destroy(Ship.ShipsArray[i].gameObject);
            }
        }
        reparentIt[] fns = GameObject.FindObjectsOfType(typeof(reparentIt)) as reparentIt[];
        foreach (reparentIt f in fns)
        {
            GameObject.Destroy(f.gameObject);
        }
    }

    /// <summary>
    /// Last cannon target; each follow-up hit scatters from it.
    /// </summary>
    public Vector3 trace = new Vector3();

    /// <summary>
    /// Seconds until the next follow-up hit.
    /// </summary>
    float setSeveral;
    /// <summary>
    /// Follow-up hits left.
    /// </summary>
    int setSeveralCnt;

    [SerializeField] private GameObject fraction;

    /// <summary>
    /// Per-frame hub. At sea it watches for landing requests. On foot it keeps the cursor free
    /// while a selection panel is open, handles input, camera, body turn and the per-frame steps
    /// during play, and runs the death outcome. Every frame it clears the one-frame UI pulses and
    /// checks exits; in free explore it also rejects steep steps.
    /// </summary>
    private void Update()
    {
        // The fraction object is hidden whenever an on-foot mode is active.
        if (fraction.activeSelf)
        {
            if (AbordageMode || ExploreMode)
            {
                fraction.SetActive(false);
            }
        }
        if (ExploreMode)
        {
            // Hotkeys work only when no map or management panel is open: UI toggle, slow motion
            // and free camera.
            if (!NewGlobalMap.MapShowed && !NEW_UI_aditional.singletne.UI_trum_storage_market.activeSelf && !NEW_UI_aditional.singletne.UI_conf_team.activeSelf && !NEW_UI_aditional.singletne.UI_conf_skill.activeSelf)
            {
                if (Input.GetKeyDown(settings.keys[38]) || Input.GetKeyDown(settings.keys[39]))
                {
                    NEW_UI_aditional.ToggleUiDisplay();
                    UI_Land.SetActive(NEW_UI_aditional.singletne.gameObject.activeSelf);
                }

                if (Input.GetKeyDown(settings.keys[40]) || Input.GetKeyDown(settings.keys[41]))
                {
                    H_Core.ToggleSlowMo();
                }

                if (Input.GetKeyDown(settings.keys[42]) || Input.GetKeyDown(settings.keys[43]))
                {
                    H_camera.ToggleFreeCamera();
                }
            }

            if (PlayerDied)
            {
                // 3.5 s after death the outcome runs once; the timer is then parked at 5.5 so it
                // does not repeat.
                if (CameraSetTimer < 5)
                {
                    CameraSetTimer += Time.deltaTime;

                    if (CameraSetTimer > 3.5f)
                    {
                        CameraSetTimer = 5.5f;
                        Winner = false;
                        // Boarding death: a killed camera over the player's ship at crew height
                        // and a free cursor. The fight result itself comes from RefreshForcesBar.
                        if (AbordageMode)
                        {
                            UI_Target.gameObject.SetActive(false);
                            H_camera.ChangeCamera("H_Camera_Killed");
                            Vector3 CamSpoun = T_Core.MyShip.transform.position;
                            CamSpoun.y = T_Core.MyShip.CrewSpounPoints.GetChild(0).transform.position.y;
                            Auto_camera.singletone.transform.position = CamSpoun;
                            if (SingletonMonoBehaviour<SavesManager>.Instance.Settings.lockCursorInWindow)
                            {
                                Cursor.lockState = CursorLockMode.None;
                                Cursor.lockState = CursorLockMode.Confined;
                            }
                            else
                            {
                                Cursor.lockState = CursorLockMode.None;
                            }
                            H_input.Show_Cursor();
                        }
                        else
                        {
                            // Land death: the player respawns, the sea assets reload, any free
                            // landing is undone, and the map opens. Its callback exits, saves and
                            // flags a port visit.
                            Ship.PlayerRespoun();

                            BoardingFinished = true;

                            //TEXTURE RELOAD
                            MapLoader.singletone.LoadMapTexture();
                            Location_Load.singletone.LoadResources();
                            SingletonMonoBehaviour<ColossusAttack>.Instance.Preload();

                            if (FREE_EXPLORE)
                            {
                                sysExitDLCLanding();
                            }

                            H_Core.H_delegate action = delegate ()
                            {
                                ExitBoarding(false);
                                NewGlobalMap.singletone.ClearOpenWorld();
                                H_Message.ShowMessage("loser_text", "ok");
                                H_Core.GLOBAL_SAVE(true, true, true, true);
                                AdvCnfg.RequirePortEnter = true;
                                NewGlobalMap.AnyMapMovement = true;
                                NewGlobalMap.AllowSpounLoot = true;
                            };

                            NewGlobalMap.singletone.ShowMap(true, action);
                        }
                    }
                }
            }
        }

        // At sea on map 3, with no fight UI and no island landing active, an island landing starts
        // when the ship is within squared 0.7 (about 0.84) of an active landing point.
        if (!ExploreMode)
        {
            if (!NEW_UI_aditional.singletne.UI_fight.activeSelf && SavesManager.Profile.map.currentMapNumber == 3 && SingletonMonoBehaviour<MapController>.Instance != null && currentIsland == null)
            {
                int cnt = SingletonMonoBehaviour<MapController>.Instance.GetIslandsCount();
                for (int i = 0; i < cnt; ++i)
                {
                    Island island = SingletonMonoBehaviour<MapController>.Instance.GetIsland(i);
                    if (island.terrainIniter != null && island.terrainIniter.NearestLanding != null &&
                        island.terrainIniter.NearestLanding.gameObject.activeSelf)
                    {
                        if (((T_Core.MyShip.transform.position - island.terrainIniter.NearestLanding.transform.position)
                            .sqrMagnitude < 0.7f))
                        {
                            // Remembers the island, stops slow motion, clears other ships and
                            // links the terrain before the black screen starts the landing.
                            currentIsland = island.terrainIniter;
                            H_Core.SetSlowMo(1f);
                            NEW_UI_aditional.singletne.UI_fight_victory_speedUP.SetActive(false);
                            DestroySeaContent();
                            ConnectedToTerrian = currentIsland.terrain;
                            SpounFX = false;
                            H_blackScreen.ShowBlackScreen(LoadIslandScene);
                        }
                    }
                }
            }

            // Each request flag is consumed once. All of them reset slow motion and clear the sea
            // before the black screen calls the matching loader.
            if (ExploreSignal)
            {
                ExploreSignal = false;
                H_Core.SetSlowMo(1f);
                NEW_UI_aditional.singletne.UI_fight_victory_speedUP.SetActive(false);
                DestroySeaContent();
                SpounFX = false;
                // The level's task window is shown for ordinary landings, not for free explore.
                if (!FREE_EXPLORE)
                {
                    LandQwestWin.SetActive(true);
                }

                H_blackScreen.ShowBlackScreen(LandingLoad);
            }
            if (QuestExploreSignal)
            {
                QuestExploreSignal = false;
                H_Core.SetSlowMo(1f);
                NEW_UI_aditional.singletne.UI_fight_victory_speedUP.SetActive(false);
                DestroySeaContent();
                SpounFX = false;
                H_blackScreen.ShowBlackScreen(LandingQuestLoad);
            }
            if (ArenaSignal)
            {
                ArenaSignal = false;
                H_Core.SetSlowMo(1f);
                NEW_UI_aditional.singletne.UI_fight_victory_speedUP.SetActive(false);
                DestroySeaContent();
                SpounFX = false;
                H_blackScreen.ShowBlackScreen(LandingArenaLoad);
            }
        }
        else if (UI_PistolsPanel.gameObject.activeSelf || SwitchPers.gameObject.activeSelf)
        {
            // While the character or pistol panel is open, the cursor stays free and controls do
            // not run.
            if (Cursor.lockState != CursorLockMode.None)
            {
                H_input.Show_Cursor();
                Cursor.lockState = CursorLockMode.None;
            }
        }
        else if (!(H_Core.Pause) && !PlayerDied)
        {
            // Touches starting in the left half drive the virtual stick: the drag delta times
            // -750. It is zeroed when no such touch exists or a back button is active.
            if (!ConfigPanel.Singleton.AnyBackButtonsActive)
            {
                if (H_input.Downed[0] && H_input.start[0].x < 0.5f)
                {
                    PimpaOffset = Pimpa.anchoredPosition =
                        new Vector2(H_input.delta[0].x * -750, H_input.delta[0].y * -750);
                }
                else if (H_input.Downed[1] && H_input.start[1].x < 0.5f)
                {
                    PimpaOffset = Pimpa.anchoredPosition =
                        new Vector2(H_input.delta[1].x * -750, H_input.delta[1].y * -750);
                }
                else {
                    PimpaOffset = Pimpa.anchoredPosition = new Vector2(0, 0);
                }
            }

            else
            {
                PimpaOffset = Pimpa.anchoredPosition = new Vector2(0, 0);
            }

            // D-pad buttons force the stick to ±50, past the 44 running threshold.
            if (H_input.Gamepad_Downed[SingletonMonoBehaviour<SavesManager>.Instance.Settings.gamepadMap[18]])
            {
                PimpaOffset.x = -50;
            }
            if (H_input.Gamepad_Downed[SingletonMonoBehaviour<SavesManager>.Instance.Settings.gamepadMap[19]])
            {
                PimpaOffset.x = 50;
            }
            if (H_input.Gamepad_Downed[SingletonMonoBehaviour<SavesManager>.Instance.Settings.gamepadMap[16]])
            {
                PimpaOffset.y = 50;
            }
            if (H_input.Gamepad_Downed[SingletonMonoBehaviour<SavesManager>.Instance.Settings.gamepadMap[17]])
            {
                PimpaOffset.y = -50;
            }

            if (!ConfigPanel.Singleton.AnyBackButtonsActive)
            {
                // Touches starting in the right half turn the camera: yaw 520 and pitch 280 times
                // (0.7 + sensitivity) per unit of frame delta, with optional inversion. Example:
                // sensitivity 0.3 and a frame delta of 0.01 turn yaw 5.2 degrees.
                if (H_input.Moving[0] && H_input.start[0].x > 0.5f)
                {
                    if (settings.invertedY)
                    {
                        RotCZ += H_input.Frame_delta[0].y * 280f * 
                                 (0.7f + settings.mainCameraSensitivity);
                    }
                    else
                    {
                        RotCZ -= H_input.Frame_delta[0].y * 280f * 
                                 (0.7f + settings.mainCameraSensitivity);
                    }
                    if (settings.invertedX)
                    {
                        Rot -= H_input.Frame_delta[0].x * 520f * 
                               (0.7f + settings.mainCameraSensitivity);
                    }
                    else
                    {
                        Rot += H_input.Frame_delta[0].x * 520f * 
                               (0.7f + settings.mainCameraSensitivity);
                    }
                }

                if (H_input.Moving[1] && H_input.start[1].x > 0.5f)
                {
                    if (settings.invertedY)
                    {
                        RotCZ += H_input.Frame_delta[1].y * 280f * 
                                 (0.7f + settings.mainCameraSensitivity);
                    }
                    else
                    {
                        RotCZ -= H_input.Frame_delta[1].y * 280f * 
                                 (0.7f + settings.mainCameraSensitivity);
                    }
                    if (settings.invertedX)
                    {
                        Rot -= H_input.Frame_delta[1].x * 520f * 
                               (0.7f + settings.mainCameraSensitivity);
                    }
                    else
                    {
                        Rot += H_input.Frame_delta[1].x * 520f * 
                               (0.7f + settings.mainCameraSensitivity);
                    }
                }
            }
            // Pitch clamp; see minRot and maxRot.
            if (RotCZ > minRot) RotCZ = minRot;
            if (RotCZ < maxRot) RotCZ = maxRot;

            ExplorCamera.Rot_X = RotCZ;
            // Three easing steps per frame make the body follow the target yaw quickly but
            // smoothly.
            H_math.AngularFlow_GRAD(ref SmoothRot, Rot);
            H_math.AngularFlow_GRAD(ref SmoothRot, Rot);
            H_math.AngularFlow_GRAD(ref SmoothRot, Rot);
            Personague.rotation = Quaternion.Euler(0, SmoothRot, 0);

            // Armed or aiming, the body faces straight ahead and movement strafes. Unarmed, it
            // turns toward the pressed direction: 45 degrees for diagonals, 90 for sideways, 135
            // for back diagonals.
            if (AIM || Weapon)
            {
                H_math.AngularFlow_GRAD(ref SubRot, 0);
                H_math.AngularFlow_GRAD(ref SubRot, 0);
            }
            else
            if ((Input.GetKey(settings.keys[2]) || Input.GetKey(settings.keys[12]) || PimpaOffset.x < -20))
            {
                if (Input.GetKey(settings.keys[0]) || Input.GetKey(settings.keys[10]) || PimpaOffset.y > 20)
                {
                    H_math.AngularFlow_GRAD(ref SubRot, -45);
                    H_math.AngularFlow_GRAD(ref SubRot, -45);
                }
                else if (Input.GetKey(settings.keys[1]) || Input.GetKey(settings.keys[11]) || PimpaOffset.y < -20)
                {
                    H_math.AngularFlow_GRAD(ref SubRot, -135);
                    H_math.AngularFlow_GRAD(ref SubRot, -135);
                }
                else
                {
                    H_math.AngularFlow_GRAD(ref SubRot, -90);
                    H_math.AngularFlow_GRAD(ref SubRot, -90);
                }
            }
            else
            if ((Input.GetKey(settings.keys[3]) || Input.GetKey(settings.keys[13]) || PimpaOffset.x > 20))
            {
                if (Input.GetKey(settings.keys[0]) || Input.GetKey(settings.keys[10]) || PimpaOffset.y > 20)
                {
                    H_math.AngularFlow_GRAD(ref SubRot, 45);
                    H_math.AngularFlow_GRAD(ref SubRot, 45);
                }
                else if (Input.GetKey(settings.keys[1]) || Input.GetKey(settings.keys[11]) || PimpaOffset.y < -20)
                {
                    H_math.AngularFlow_GRAD(ref SubRot, 135);
                    H_math.AngularFlow_GRAD(ref SubRot, 135);
                }
                else
                {
                    H_math.AngularFlow_GRAD(ref SubRot, 90);
                    H_math.AngularFlow_GRAD(ref SubRot, 90);
                }
            }
            else
            if ((Input.GetKey(settings.keys[1]) || Input.GetKey(settings.keys[11]) || PimpaOffset.y < -20))
            {
                // Straight back eases to -180 or 180 depending on the current sign, so the body
                // keeps turning on the side it is already on.
                if (SubRot <= 0)
                {
                    H_math.AngularFlow_GRAD(ref SubRot, -180);
                    H_math.AngularFlow_GRAD(ref SubRot, -180);
                }
                else
                {
                    H_math.AngularFlow_GRAD(ref SubRot, 180);
                    H_math.AngularFlow_GRAD(ref SubRot, 180);
                }
            }
            else
            {
                H_math.AngularFlow_GRAD(ref SubRot, 0);
                H_math.AngularFlow_GRAD(ref SubRot, 0);
            }
            // Applied on top of the yaw, plus the fixed CameraOffset.
            PersonagueSubRot.localRotation = Quaternion.Euler(0, SubRot + CameraOffset, 0);

            // Sword follows enemy proximity; EquipToggle itself waits until no action runs.
            if (EnemyNear != Weapon)
            {
                EquipToggle();
            }

            CharacterControlls();
            // Height is pinned after movement, with pier checks enabled.
            SetZcoord(Personague, 0, true);
            // Foliage reaction point 1 returns to the origin each frame; explosions move it for a
            // moment.
            FoliageReactOnIt[1].transform.position = Vector3.zero;

            BackgroundMechanics();
        }
        else
        {
            // Paused or dead: only the animation-side logic runs, so death plays out, but no input
            // or background steps run.
            CharacterControlls();
        }

        UIBTN_SignalAttakc = false;
        UIBTN_SignalCanons = false;
        UIBTN_SignalW = false;
        UIBTN_SignalA = false;
        UIBTN_SignalS = false;
        UIBTN_SignalD = false;
        UIBTN_SignalSLOW_walk = false;

        // Free explore exits through the exit button's key bindings or gamepad button while it is
        // visible. It also exits within squared 0.003 (about 0.055) of the nearest exit landing's
        // third child, or after a finished death.
        if (FREE_EXPLORE)
        {
            if (ExitToShipFromFreeLanding.activeSelf)
                if (Input.GetKeyDown(settings.keys[9]) || Input.GetKeyDown(settings.keys[19]) || H_input.Gamepad_Down[SingletonMonoBehaviour<SavesManager>.Instance.Settings.gamepadMap[13]])
                {
                    ExitLandDLC();
                }

            if (TerrianIniter.NearestExitLanding != null)
            {
                ExitTimer += 1 * Time.deltaTime;
                float a = (TerrianIniter.NearestExitLanding.GetChild(2).position - Personague.position).sqrMagnitude;

                if (a < 0.003f || (PlayerDied && BoardingFinished))
                {
                    ExitLandDLC();
                }
            }
        }
        else
        {
            // Ordinary landings exit on reaching the spawned exit area with the same threshold,
            // counting the level's achievement first.
            if (ExitAreaInited != null)
            {
                ExitTimer += 1 * Time.deltaTime;
                float a = (ExitAreaInited.transform.position - Personague.position).sqrMagnitude;

                if (a < 0.003f || (PlayerDied && BoardingFinished))
                {
                    if (Level_Type != -1)
                    {
                        SavesManager.Profile.achievements.UpdateLandGameplayAchivement(Level_Type);
                    }
                    H_camera.ChangeCamera("H_Camera_Main");
                    ExitBoarding(true, Victory: true);
                }
            }
        }

        // Slope guard. A move is kept only if the new ground is above -0.035 or higher than
        // before, and the height change is under 0.025. Otherwise the character is put back and
        // stopped. Example: ground going from 0.10 to 0.14 changes by 0.04, so the step is undone.
        // DEV_MODE skips the guard.
        if (FREE_EXPLORE)
        {
            if (ConnectedToTerrian != null)
            {
                float Floor = -0.035f;
                Vector3 was = SetZcoordTerra(WasPersCoord, ConnectedToTerrian, 0, true),
                is1 = SetZcoordTerra(Personague.position, ConnectedToTerrian, 0, true);
                bool cancelMove = ((is1.y > Floor || is1.y > was.y) && Mathf.Abs(was.y - is1.y) < 0.025f);
                if (!cancelMove && !H_Core.DEV_MODE)
                {
                    PersonagueRig.velocity = Vector3.zero;
                    Personague.position = WasPersCoord;
                }
                WasPersCoord = Personague.position;
            }
        }
    }
    /// <summary>
    /// Fixed waterline height per hull index used to place both ships when boarding. Unlisted hulls
    /// log an error and return 0.
    /// </summary>
    private float GetShipHeight(int caseIndex)
    {
        if (caseIndex == 1) return 0.1905f;
        else if (caseIndex == 2) return 0.19f;
        else if (caseIndex == 3) return 0.1855f;
        else if (caseIndex == 4) return 0.1491f;
        else if (caseIndex == 5) return 0.1514f;
        else if (caseIndex == 6) return 0.0908f;
        else if (caseIndex == 7) return 0.088f;
        else if (caseIndex == 8) return 0.0196f;
        else if (caseIndex == 10) return 0.1168f;
        else if (caseIndex == 11) return 0.1939f;
        else if (caseIndex == 12) return 0.1918f;
        else { Debug.LogError("Please add ship height for caseIndex " + caseIndex); return 0; }
    }
    /// <summary>
    /// Black-screen callbacks; each starts its landing coroutine.
    /// </summary>
    private void LandingLoad()
    {
        StartCoroutine(GoLandingTotems());
    }
    private void LandingQuestLoad()
    {
        StartCoroutine(GoLandingQuest());
    }
    private void LandingArenaLoad()
    {
        StartCoroutine(GoLandingArena());
    }

    /// <summary>
    /// Totem landing. Like the other GoLanding coroutines, it does nothing while a level logic
    /// exists and creates its logic disabled before loading.
    /// </summary>
    private IEnumerator GoLandingTotems()
    {
        if (exploreLogic != null)
        {
            yield break;
        }
        GameObject go = new GameObject("LandingTotemLogic", typeof(ExploreLandingTotems));
        exploreLogic = go.GetComponent<ExploreLandingTotems>();
        exploreLogic.enabled = false;

        yield return LoadLandingScene();
    }

    private IEnumerator GoLandingQuest()
    {
        if (exploreLogic != null)
        {
            yield break;
        }
        GameObject go = new GameObject("LandingQuestLogic", typeof(ExploreLandingQuest));
        exploreLogic = go.GetComponent<ExploreLandingQuest>();
        exploreLogic.enabled = false;

        yield return LoadLandingScene();

        // After loading, the quest step's first flag allows cannons and the second allows pistols.
        // The cannon button is hidden again if needed, because the select screen has already been
        // shown.
        canUseCannons = QuestExploreAnsver.SCR[QuestExploreAnsver.EXE].param_bool[0];
        canUsePistol = QuestExploreAnsver.SCR[QuestExploreAnsver.EXE].param_bool[1];

        if (AbordageMode || !canUseCannons)
        {
            UI_HideShow[2].SetActive(false);
        }
    }

    private IEnumerator GoLandingArena()
    {
        if (exploreLogic != null)
        {
            yield break;
        }
        GameObject go = new GameObject("LandingQuestLogic", typeof(ExploreLandingArena));
        exploreLogic = go.GetComponent<ExploreLandingArena>();
        exploreLogic.enabled = false;

        yield return LoadLandingScene();

        // Arena cannons come from its event step; pistols are always allowed.
        canUseCannons = ArenaAnsver.SCR[ArenaAnsver.EXE].param_bool[0];
        canUsePistol = true;

        if (AbordageMode || !canUseCannons)
        {
            UI_HideShow[2].SetActive(false);
        }
    }

    // Here all changes had to be done before Start() of main script!
    private IEnumerator LoadLandingScene()
    {
        // Common setup for every landing, run before the level logic is enabled. Language updates
        // are registered, and the resolution is dropped to index ResoultionCount - 2 when it is
        // lower and more than two options exist (e.g. 5 options, index 1 becomes 3). The scene and
        // render settings are saved, then after one frame the sea and ship are reset and sea
        // systems disabled. The select screen is shown, the level logic prepared and enabled,
        // render settings restored, and the black screen hidden.
        H_Localization.LanguageChanged += OnLanguageChanged;

        resolutionBackup = H_Settings.singletone.GetCurrentResolution();
        if (resolutionBackup < H_Settings.ResoultionCount - 2 && H_Settings.ResoultionCount > 2)
        {
            H_Settings.singletone.SetResolution(H_Settings.ResoultionCount - 2); // Downgrade Landing Resoultion!
        }

        // Kept so ExitBoarding can make it active again after unloading a mainland scene.
        mainScene = SceneManager.GetActiveScene();

        SingletonMonoBehaviour<RenderSettingsSaver>.Instance.SaveSettings();

        BoardingFinished = false;
        PlayerDied = false;

        // Waits one frame before clearing the sea.
        yield return null;

        DestroySeaContent();

        Attack = 0;
        DamageAction = 0;

        // Water Thing
        Events.HighWATER = false;
        // High water is turned off for the landing.
        T_Core.MySelf.Sea.SetHighWater(false);
        if (SingletonMonoBehaviour<SavesManager>.Instance.Settings.waterQuality == 3)
        {
            WaterUltra.singletone.SetWaterTo(-1, true);
        }

        H_Sound_Music.playTrack(-1);
        H_Core.SetSlowMo(1f);
        // Land aggro radius.
        AgrRadius = 0.42f;
        SeaReflector.enabled = false;

        CameraSetTimer = 0;

        AbordageMode = false;
        ForcesBar.SetActive(false);
        bool nightTime = SavesManager.Profile.map.IsNightTime();
        Fonar.SetActive(nightTime);
        WOM_Fonar.SetActive(nightTime);

        ExploreMode = true;
        T_Core.MyShip.SetShipView(Ship.ViewType.Default);

        NewGlobalMap.singletone.ClearOpenWorld();

        Singletone.Personague.gameObject.SetActive(true);

        ExplorCamera.Rot_X = 0;
        // Starts facing yaw -45 with level pitch.
        SmoothRot = Rot = -45;

        Personague.rotation = Quaternion.Euler(0, SmoothRot, 0);

        H_camera.ChangeCamera("CameraEXPLORE");
        H_input.Show_Cursor();
        Cursor.lockState = CursorLockMode.None;

        // The ship moves to the origin, and its target positions with it, so it does not drift
        // back.
        T_Core.MyShip.transform.position = T_Core.MyShip.MustBeHereSmooth = T_Core.MyShip.MustBeHere = T_Core.MyShip.PrevMustBeHere = Vector3.zero;
        T_Core.MyShip.Telegraph_LEFT.SetVisible(false);
        T_Core.MyShip.Telegraph_RIGHT.SetVisible(false);
        T_Core.MyShip.BoardingArea1.SetActive(false);
        T_Core.MyShip.BoardingArea2.SetActive(false);
        T_Core.MyShip.Ship_CurrentSpeed = 0;
        T_Core.MyShip.Ship_TargetSpeed = 0;
        T_Core.MyShip.Ship_RotationChange = 0;
        T_Core.MyShip.JunkParusRefresh();
        T_Core.MyShip.MinimizeSailsView();

        Events.Singletone.enabled = false;

        QualitySettings.shadowDistance = 1.5f;
        WeatherController.dirmain.shadowBias = 0.005f;
        T_Core.MySelf.Sea.transform.localScale = new Vector3(10, 3, 10);
        // AbordageMode is false here, so the top water quality takes the landing setting.
        if (SingletonMonoBehaviour<SavesManager>.Instance.Settings.waterQuality == 3)
        {
            if (AbordageMode)
            {
                WaterUltra.singletone.SetWaterTo(1, true);
            }
            else
            {
                WaterUltra.singletone.SetWaterTo(-1, true);
            }
        }
        T_Core.MySelf.Sea.MyWind.Pause();

        NewGlobalMap.singletone.enabled = false;

        NewControlling.singletone.enabled = false;
        NEW_UI_aditional.singletne.enabled = false;
        NEW_UI_aditional.singletne.UI_town.SetActive(false);
        NEW_UI_aditional.singletne.UI_fight_controll.SetActive(false);
        NEW_UI_aditional.singletne.UI_fight.SetActive(false);
        NEW_UI_aditional.singletne.UI_morale.SetActive(false);
        NEW_UI_aditional.singletne.UI_artefact_btns.SetActive(false);
        NEW_UI_aditional.singletne.UI_conf.SetActive(false);
        NEW_UI_aditional.singletne.UI_journBtn.SetActive(false);
        NEW_UI_aditional.singletne.UI_SwitchToMap.SetActive(false);
        NEW_UI_aditional.singletne.UI_fight_victory_speedUP.SetActive(false);
        ShowExploerSelectScreen();

        // Waits for the level logic to build the level; for island landings it gets the island.
        yield return exploreLogic.Prepare(currentIsland);

        // Enabled only after preparation, so its update never sees a half-built level.
        exploreLogic.enabled = true;

        showAimWeight = 0;
        showRapireWeight = 0;
        Pers.SetLayerWeight(1, 0);

        SingletonMonoBehaviour<RenderSettingsSaver>.Instance.RestoreSettings();
        // Landing fog is set after the saved render settings are restored, so it is not
        // overwritten.
        RenderSettings.fogDensity = 0.3f;
        // The respawn point is saved once the level is ready.
        NewGlobalMap.singletone.SaveRespawnParameters();
        H_blackScreen.HideBlackScreen();
    }

    /// <summary>
    /// Black-screen callback for island landings.
    /// </summary>
    private void LoadIslandScene()
    {
        StartCoroutine(GoLandingChina());
    }

    /// <summary>
    /// Back to the man model without touching layer weights or the pistol panel.
    /// </summary>
    public void ResetCharacter()
    {
        WOMAN_PERS = false;
        Pers = PersMen;
        PersWoman.gameObject.SetActive(false);
        PersMen.gameObject.SetActive(true);
    }
    /// <summary>
    /// Same steps as the callback in Update's land death path: exit without a camera change, clear
    /// the open world, show the loss message, save, and set the port and map flags.
    /// </summary>
    void alt()
    {
        ExitBoarding(false);
        NewGlobalMap.singletone.ClearOpenWorld();
        H_Message.ShowMessage("loser_text", "ok");
        H_Core.GLOBAL_SAVE(true, true, true, true);
        AdvCnfg.RequirePortEnter = true;
        NewGlobalMap.AnyMapMovement = true;
        NewGlobalMap.AllowSpounLoot = true;
    }
}

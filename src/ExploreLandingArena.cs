/*
 * Runs an arena landing as a wave-based quest. Prepare resets the static score and wave counter,
 * loads the arena scene additively, parks the ship at the origin and hides some map UI. Each
 * Update checks whether the character has reached the escape point, then QuestsUpdate reads the
 * current condition index (param_int_save) of the selected arena script entry and dispatches on
 * its type. Handlers advance by writing a new index into param_int_save, so that field is the
 * shared state that orders the sequence. Wave tasks spawn enemies bought from a point budget, and
 * end-of-wave tasks heal, award points and raise the wave number that GetPoints turns into a
 * checkpointed score.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using UnityEngine.Assertions;
using UnityEngine.SceneManagement;
using System;
using UnityEngine.UI;

public class ExploreLandingArena : ExploreLandingQuest
{
    /// <summary>
    /// Bonus multiplied by the wave number in ArenaEndWave, and the per-wave unit that
    /// GetPointsForWave sums.
    /// </summary>
    private static readonly int incPointsPerWave = 1000;
    /// <summary>
    /// GetPoints rounds the wave number down to a multiple of this before scoring.
    /// </summary>
    private static readonly int checkPointWaves = 5;

    private GameObject mainland;
    private float timerWaitLandQuest = 0f;
    /// <summary>
    /// Counts down in LandQuestSetTime; LandQuestCheckForCompleteWave treats a negative value as
    /// timeout, and LandQuestCountPoints divides it by the task's full wave time for the time
    /// bonus.
    /// </summary>
    private float timerForWave = 0f;
    /// <summary>
    /// Static, so the score and wave survive beyond this instance and the static GetPoints can read
    /// them; Prepare resets both.
    /// </summary>
    private static int pointsTotal;
    private bool waveStarted;
    private static int waveNumber;
    public static int PointsTotal { get { return pointsTotal; } set { pointsTotal = value; } }
    public static int WaveNumber { get { return waveNumber; } set { waveNumber = value; } }
    /// <summary>
    /// Must finish before Update runs, since Update and the quest handlers use the escaper, the
    /// arena scene and a quest index that this sets to 0.
    /// </summary>
    public override IEnumerator Prepare(TerrianIniter currentIsland_)
    {
        this.waveStarted = false;
        pointsTotal = 0;
        this.timerForWave = 0f;
        this.timerWaitLandQuest = 0f;
        waveNumber = 1;
        this.explore = Explore.Singletone;
        this.explore.ArenaUI.SetActive(true);
        this.explore.ArenaPointsText.text = pointsTotal.ToString();
        // At this point the label shows the wave number (1), not a time; ArenaEndWave later writes
        // WaveNumber + 1 into the same label.
        this.explore.ArenaTimeLeftText.text = WaveNumber.ToString();

        this.explore.Totems.SetActive(false);

        if (Explore.ArenaAnsver != null)
        {
            // Index 0 makes QuestsUpdate start from the first condition of the arena script.
            Explore.ArenaAnsver.SCR[(int)Explore.ArenaAnsver.EXE].param_int_save = 0;
            Explore.ArenaAnsver.SCR[(int)Explore.ArenaAnsver.EXE].landTasks.lvlOfLandGameplay = 0;
        }

        this.timerWaitLandQuest = -1f;
        // Starting aggro radius; an AgroEnemies task raises it to 3.42.
        Explore.AgrRadius = 2.42f;

        this.explore.LandQwestWin.SetActive(false);
        this.explore.mainlandScene = Explore.ArenaAnsver.SCR[(int)Explore.ArenaAnsver.EXE].param_strLOC;

        // The scene named by param_strLOC is loaded additively, so the current scenes stay loaded
        // alongside it.
        yield return SceneManager.LoadSceneAsync(this.explore.mainlandScene, LoadSceneMode.Additive);

        Explore.Level_Type = 1;
        this.explore.mainlandScene = "LOCATION_LAND_arena";
        // The lookup uses this fixed name rather than param_strLOC, so the active-scene switch and
        // the root lookup below depend on a scene with this name being loaded.
        var exploreScene = SceneManager.GetSceneByName(this.explore.mainlandScene);
        if (!exploreScene.isLoaded)
        {
            Debug.LogError("exploreSceneNotLoaded");
        }
        SceneManager.SetActiveScene(exploreScene);

        // The first root object of the arena scene is kept as the mainland.
        mainland = exploreScene.GetRootGameObjects()[0];


        // Fire camp and escaper are looked up by name only when not already assigned;
        // GameObject.Find returns null for a missing or inactive object.
        if (this.fire_camp == null)
        {
            this.fire_camp = GameObject.Find("FireCamp").transform;
        }
        if (this.escaper == null)
        {
            this.escaper = GameObject.Find("EscapeLand").transform;
        }
        this.explore.Personague.transform.position = new Vector3(-0.43f, 0.03f, 1.07f);

        // Every position tracker is zeroed together so the ship's smoothing does not pull it back
        // toward an old position.
        T_Core.MyShip.PrevMustBeHere = T_Core.MyShip.MustBeHere = T_Core.MyShip.MustBeHereSmooth = T_Core.MyShip.transform.position = Vector3.zero;
        float visualTexTrans = 0.085f;
        if (!T_Core.MyShip.IsJunk())
        {
            if (T_Core.MyShip.ParusesModelCloth != null)
            {
                // The offset works out to -0.85 + 0.085 = -0.765 on both maps; the cloth renderer
                // is used when present, otherwise the plain sail model.
                T_Core.MyShip.ParusesModelCloth.material.SetTextureOffset("_MainTex", new Vector2(0.0f, -0.85f + visualTexTrans));
                T_Core.MyShip.ParusesModelCloth.material.SetTextureOffset("_DetailAlbedoMap", new Vector2(0.0f, -0.85f + visualTexTrans));
            }
            else if (T_Core.MyShip.ParusesModel != null)
            {
                T_Core.MyShip.ParusesModel.material.SetTextureOffset("_MainTex", new Vector2(0.0f, -0.85f + visualTexTrans));
                T_Core.MyShip.ParusesModel.material.SetTextureOffset("_DetailAlbedoMap", new Vector2(0.0f, -0.85f + visualTexTrans));
            }
        }
        (T_Core.MyShip.GetComponent<Rigidbody>()).isKinematic = true;
        (T_Core.MyShip.GetComponent<CapsuleCollider>() as Collider).enabled = false;
        T_Core.MyShip.enabled = false;
        T_Core.MyShip.MyNewVisualTransform.localRotation = Quaternion.Euler(0, 0, 0);
        T_Core.MyShip.MyVisualTransform.localRotation = Quaternion.Euler(90f, 0f, 0f);
        T_Core.MyShip.transform.rotation = Quaternion.Euler(0, -95.5f, 0f);

        this.explore.JungleSound.Play();
        this.explore.SeaAmbient.volume = 0.11f;

        this.explore.BoardingSound.Stop();

        // Caches every Skeleton in the loaded scenes; the cache is refreshed after each spawn.
        Explore.AllEnemOrAllay = FindObjectsOfType(typeof(Skeleton)) as Skeleton[];
        NEW_UI_aditional.singletne.UI_Compass.SetActive(false);
        NEW_UI_aditional.singletne.UI_top_title_parent.gameObject.SetActive(false);
        NEW_UI_aditional.singletne.UI_fight_pickup.SetActive(false);
    }

    public override void Update()
    {
        if (this.escaper != null)
        {
            if (this.escaper.gameObject.activeSelf)
            {
                // Squared distance, so 0.0025 means within 0.05 units of the escape point.
                float dist = (this.escaper.transform.position - this.explore.Personague.transform.position).sqrMagnitude;
                if (dist < 0.0025f)
                {
                    if (!this.explore.Weapon)
                    {
                        // Deactivating the escaper stops this check from running again on later
                        // frames.
                        this.escaper.gameObject.SetActive(false);
                        if (dist < 0.003f || (this.explore.PlayerDied && Explore.BoardingFinished))
                        {
                            Explore.PlayerExitFromLocation = true;
                            H_camera.ChangeCamera("H_Camera_Main");
                            this.explore.ExitBoarding(true);
                            Events.Singletone.NEW_DisablingEnablingEventsPoint();
                        }
                    }
                }
            }
        }

        // Quest logic runs every frame, after the escape check.
        QuestsUpdate();
    }

    public override void UpdateBackgroundMechanics()
    {
    }

    /// <summary>
    /// Runs the handler for the current condition once per frame; a handler that does not change
    /// param_int_save runs again on the next frame.
    /// </summary>
    protected override void QuestsUpdate()
    {
        if (Explore.ArenaAnsver == null) return;
        List<LandTaskCondition> conditions = Explore.ArenaAnsver.SCR[(int)Explore.ArenaAnsver.EXE].landTasks.conditions;
        int currentTaskIndex = Explore.ArenaAnsver.SCR[(int)Explore.ArenaAnsver.EXE].param_int_save;
        // An index at or past the end of the list means the script is finished, so nothing runs.
        if (currentTaskIndex >= conditions.Count) return;

        switch (conditions[currentTaskIndex].type)
        {
            case LandTaskTypes.ShowMessage:
                LandQuestMessage(conditions[currentTaskIndex]);
                break;

            case LandTaskTypes.AgroEnemies:
                LandQuestAgroEnemies();
                break;

            case LandTaskTypes.VisitPoint:
                LandQuestVisitPoint(conditions[currentTaskIndex]);
                break;

            case LandTaskTypes.DefeatEnemies:
                LandQuestDefeatEnemies();
                break;

            case LandTaskTypes.BranchingToDifOptions:
                // The same condition as conditions[currentTaskIndex], passing its options list to
                // the branching handler.
                var condition = Explore.ArenaAnsver.SCR[(int)Explore.ArenaAnsver.EXE].landTasks.conditions[Explore.ArenaAnsver.SCR[(int)Explore.ArenaAnsver.EXE].param_int_save].options;
                LandQuestBranchingToDifOptions(condition);
                break;

            case LandTaskTypes.AddItem:
                LandQuestAddItem(conditions[currentTaskIndex]);
                break;

            case LandTaskTypes.SpounEnemy:
                LandQuestSpounEnemy(conditions[currentTaskIndex]);
                break;

            case LandTaskTypes.HealPlayer:
                LandQuestHealPlayer(conditions[currentTaskIndex]);
                break;

            case LandTaskTypes.WaitTime:
                LandQuestWaitTime(conditions[currentTaskIndex]);
                break;

            case LandTaskTypes.ArenaWave:
                LandQuestArenaWave(conditions[currentTaskIndex]);
                break;

            case LandTaskTypes.ShowMultiChoiceWindow:
                LandQuestShowMultiChoiceWindkw(conditions[currentTaskIndex]);
                break;

            case LandTaskTypes.KillEnemies:
                LandQuestKillEnemies();
                break;

            case LandTaskTypes.EndWave:
                ArenaEndWave(conditions[currentTaskIndex]);
                break;
        }
    }

    protected void LandQuestArenaWave(LandTaskCondition task)
    {
        // One ArenaWave task spawns the whole wave and advances within the same frame.
        LandQuestSpounForArena(task);
    }
    /// <summary>
    /// Counts down one frame and formats the rest as minutes:seconds, e.g. 75.4 gives " 01:15";
    /// under 10 seconds the label turns red.
    /// </summary>
    private void LandQuestSetTime()
    {
        timerForWave -= Time.deltaTime;
        int minutes = (int)(timerForWave / 60f);
        int seconds = (int)(timerForWave % 60f);
        explore.ArenaTimeLeftText.text = string.Format(" {0:D2}:{1:D2}", minutes, seconds);
        if (timerForWave < 10f)
            explore.ArenaTimeLeftText.color = Color.red;
        else
            explore.ArenaTimeLeftText.color = Color.green;
    }
    /// <summary>
    /// All enemies gone scores the wave and jumps to intParams[0]; a negative timer jumps to
    /// intParams[1]. If both hold in one call, the second write wins.
    /// </summary>
    private void LandQuestCheckForCompleteWave(LandTaskCondition task)
    {
        if (!CheckForEnemies())
        {
            LandQuestCountPoints(task);
            waveStarted = false;
            LandQuestNextStep(task.intParams[0]);
        }
        if (timerForWave < 0f)
        {
            waveStarted = false;
            LandQuestNextStep(task.intParams[1]);
        }
    }

    /// <summary>
    /// Half the maximum scales with HP percent and half with the share of time left. With
    /// floatParams[1] = 1000, HP 80 and 30 of floatParams[0] = 60 seconds left, 500*0.8 + 500*0.5 =
    /// 650. maxwavePoints / 2 is integer division.
    /// </summary>
    private void LandQuestCountPoints(LandTaskCondition task)
    {
        int maxwavePoints = (int)task.floatParams[1];
        pointsTotal += (int)((maxwavePoints / 2) * (explore.UI_HP.value / 100f) + (maxwavePoints / 2) * (timerForWave / task.floatParams[0]));
        explore.ArenaPointsText.text = pointsTotal.ToString();
    }

    /// <summary>
    /// Progress only moves through param_int_save, which QuestsUpdate reads on the next frame.
    /// </summary>
    protected override void LandQuestNextStep(int step)
    {
        Explore.ArenaAnsver.SCR[(int)Explore.ArenaAnsver.EXE].param_int_save = step;
    }

    /// <summary>
    /// Follows the nextTask link of the current condition.
    /// </summary>
    protected override void LandQuestNextStep()
    {
        LandQuestNextStep(Explore.ArenaAnsver.SCR[(int)Explore.ArenaAnsver.EXE].landTasks.conditions[Explore.ArenaAnsver.SCR[(int)Explore.ArenaAnsver.EXE].param_int_save].nextTask);
    }
    protected override void LandQuestAgroEnemies()
    {
        Explore.AgrRadius = 3.42f;
        LandQuestNextStep();
    }
    /// <summary>
    /// Uses the first EnemiesTypes entry whose rank matches; with no match the task is skipped.
    /// floatParams[0..2] give the position, and intParams give shots, block chance and fast reload
    /// (nonzero means true).
    /// </summary>
    protected override void LandQuestSpounEnemy(LandTaskCondition task)
    {
        EnemiesRankPrefabs enemiesRankPrefabs = null;
        for (int i = 0; i < this.explore.EnemiesTypes.Count; i++)
        {
            if (this.explore.EnemiesTypes[i].Rank == task.enemyRank)
            {
                enemiesRankPrefabs = this.explore.EnemiesTypes[i];
                break;
            }
        }
        if (enemiesRankPrefabs == null)
        {
            LandQuestNextStep();
            return;
        }
        int random = UnityEngine.Random.Range(0, enemiesRankPrefabs.Prefabs.Count);
        GameObject enemie = UnityEngine.Object.Instantiate(enemiesRankPrefabs.Prefabs[random], new Vector3(task.floatParams[0], task.floatParams[1], task.floatParams[2]), H_math.ZeroAngle) as GameObject;
        enemie.transform.LookAt(this.explore.Personague.transform.position);

        Skeleton enemieSkeleton = enemie.GetComponent<Skeleton>();
        enemieSkeleton.Shoots = task.intParams[0];
        enemieSkeleton.BlockChance = task.intParams[1];
        enemieSkeleton.FastReload = task.intParams[2] != 0;

        Explore.AllEnemOrAllay = FindObjectsOfType(typeof(Skeleton)) as Skeleton[];
        LandQuestNextStep();
    }
    /// <summary>
    /// The three choice buttons share one layout: choice n reads stringParams[2n-1] as an optional
    /// nextQuest override (skipped when empty) and intParams[n-1] as the next condition index. The
    /// cursor is then hidden and locked again.
    /// </summary>
    protected override void OnMultiChoiceFirstChoiceBtn()
    {
        var conditions = Explore.ArenaAnsver.SCR[(int)Explore.ArenaAnsver.EXE].landTasks.conditions;
        int cond_number = Explore.ArenaAnsver.SCR[(int)Explore.ArenaAnsver.EXE].param_int_save;
        if (conditions[cond_number].stringParams[1] != string.Empty)
        {
            Explore.ArenaAnsver.SCR[(int)Explore.ArenaAnsver.EXE].landTasks.nextQuest = conditions[cond_number].stringParams[1];
        }
        Explore.ArenaAnsver.SCR[(int)Explore.ArenaAnsver.EXE].param_int_save = conditions[cond_number].intParams[0];

        H_input.Hide_Cursor();
        Cursor.lockState = CursorLockMode.Locked;
    }
    protected override void OnMultiChoiceSecondChioceBtn()
    {
        var conditions = Explore.ArenaAnsver.SCR[(int)Explore.ArenaAnsver.EXE].landTasks.conditions;
        int cond_number = Explore.ArenaAnsver.SCR[(int)Explore.ArenaAnsver.EXE].param_int_save;
        if (conditions[cond_number].stringParams[3] != string.Empty)
        {
            Explore.ArenaAnsver.SCR[(int)Explore.ArenaAnsver.EXE].landTasks.nextQuest = conditions[cond_number].stringParams[3];
        }
        Explore.ArenaAnsver.SCR[(int)Explore.ArenaAnsver.EXE].param_int_save = conditions[cond_number].intParams[1];

        H_input.Hide_Cursor();
        Cursor.lockState = CursorLockMode.Locked;
    }
    protected override void OnMultiChoiceThirdChioceBtn()
    {
        var conditions = Explore.ArenaAnsver.SCR[(int)Explore.ArenaAnsver.EXE].landTasks.conditions;
        int cond_number = Explore.ArenaAnsver.SCR[(int)Explore.ArenaAnsver.EXE].param_int_save;
        if (conditions[cond_number].stringParams[5] != string.Empty)
        {
            Explore.ArenaAnsver.SCR[(int)Explore.ArenaAnsver.EXE].landTasks.nextQuest = conditions[cond_number].stringParams[5];
        }
        Explore.ArenaAnsver.SCR[(int)Explore.ArenaAnsver.EXE].param_int_save = conditions[cond_number].intParams[2];

        H_input.Hide_Cursor();
        Cursor.lockState = CursorLockMode.Locked;
    }
    private void LandQuestSpounForArena(LandTaskCondition task)
    {

        LandQuestSpounWave(task);

        Explore.AllEnemOrAllay = FindObjectsOfType(typeof(Skeleton)) as Skeleton[];
        LandQuestNextStep();
    }
    /// <summary>
    /// The budget is waveNumber * 4 + 5, so wave 1 gets 9 points and wave 3 gets 17. Each pass
    /// picks a random affordable unit, pays its CostPoints and spawns it at a random spawn point;
    /// the loop ends only when no unit qualifies.
    /// </summary>
    private void LandQuestSpounWave(LandTaskCondition task)
    {
        int pointsForWave = waveNumber * 4 + 5;
        while (true)
        {
            List<int> UnitsMax = LandQuestGetMaxUnitRang(pointsForWave);
            if (UnitsMax.Count == 0)
            {
                break;
            }
            int rndUnit = UnityEngine.Random.Range(0, UnitsMax.Count);
            EnemySettings enemySettings = explore.ArenaEnemyList[UnitsMax[rndUnit]];
            pointsForWave -= enemySettings.CostPoints;

            Quaternion quat = H_math.ZeroAngle;
            Vector3 enemyPos = this.explore.ArenaSpounPoints[UnityEngine.Random.Range(0, this.explore.ArenaSpounPoints.Count)];
            GameObject enemie = UnityEngine.Object.Instantiate(enemySettings.GetRandomModel(), enemyPos, H_math.ZeroAngle) as GameObject;
            enemie.transform.LookAt(this.explore.Personague.transform.position);
            var skeleton = enemie.GetComponent<Skeleton>();
            // Damage and HP grow 1% per wave past the first, so wave 11 gets a DmgBuff of 1.1 and
            // 110% of base HP.
            skeleton.DmgBuff = 1f + ((float)waveNumber - 1) / 100f;
            skeleton.HP = enemySettings.HP + enemySettings.HP * (((float)waveNumber - 1) / 100f);
            skeleton.BlockChance = enemySettings.BlockChance;
            skeleton.Shoots = enemySettings.Shots;
            skeleton.FastReload = enemySettings.FastReload;
        }
    }

    /// <summary>
    /// Returns indices into ArenaEnemyList, not settings, and may be empty.
    /// </summary>
    private List<int> LandQuestGetMaxUnitRang(int pointsForWave)
    {
        List<int> maxRangUnits = new List<int>();
        for (int i = 0; i < explore.ArenaEnemyList.Count; i++)
        {
            if (explore.ArenaEnemyList[i].CanGetThisUnit(waveNumber, pointsForWave))
            {
                maxRangUnits.Add(i);
            }
        }
        return maxRangUnits;
    }

    private void ArenaEndWave(LandTaskCondition task)
    {
        // The bonus uses the wave number before it is raised, so ending wave 3 adds 3000.
        LandQuestHealPlayer(task);
        PointsTotal += waveNumber * incPointsPerWave;
        explore.ArenaPointsText.text = pointsTotal.ToString();
        waveNumber++;
        explore.ArenaTimeLeftText.text = (WaveNumber + 1).ToString();
    }

    /// <summary>
    /// Evaluated left to right as the sum of 1000*k for k = 1..wave; wave 5 gives 1000*6/2*5 =
    /// 15000. 1000*(wave+1) is always even, so the division is exact; wave 0 gives 0.
    /// </summary>
    public static int GetPointsForWave(int wave)
    {
        return incPointsPerWave * (wave + 1) / 2 * wave;
    }

    /// <summary>
    /// On a ShowMessage condition the exact total is returned. Otherwise the score falls back to
    /// the last completed 5-wave checkpoint: wave 7 becomes 5, giving 15000, and wave 4 becomes 0,
    /// giving 0.
    /// </summary>
    public static int GetPoints()
    {
        List<LandTaskCondition> conditions = Explore.ArenaAnsver.SCR[(int)Explore.ArenaAnsver.EXE].landTasks.conditions;
        int currentTaskIndex = Explore.ArenaAnsver.SCR[(int)Explore.ArenaAnsver.EXE].param_int_save;
        if (conditions[currentTaskIndex].type == LandTaskTypes.ShowMessage)
        {
            return PointsTotal;
        }
        else
        {
            return GetPointsForWave(waveNumber - (waveNumber % checkPointWaves));
        }
    }

}

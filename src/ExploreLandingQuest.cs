using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Quest landing (cmd 359): loads the step's location, starts the player at its fire camp and runs
/// the step's land task script from task 0, one task at a time; param_int_save holds the task
/// index. The player leaves by walking unarmed to the escape point; the quest step is completed
/// only if the script stands on Victory then (Explore.ExitBoarding).
/// Task parameters: ShowMessage stringParams[0] the text; VisitPoint floatParams x, y, z, radius;
/// AddItem intParams goods index and count; SpounEnemy enemyRank, floatParams x, y, z and
/// intParams shots, block chance, fast reload; WaitTime floatParams[0] seconds;
/// ShowMultiChoiceWindow stringParams text, then per choice its next quest and button text
/// ([1]/[2], [3]/[4], [5]/[6], no third choice when [6] is missing or empty) and intParams the
/// choices' next tasks.
/// </summary>
public class ExploreLandingQuest : AbstractExploreLogic
{
    protected Explore explore;
    protected Transform escaper;
    protected Transform fire_camp;
    private GameObject mainland;
    private float waitTimer = -1f;

    private static CMD QuestStep
    {
        get { return Explore.QuestExploreAnsver.SCR[Explore.QuestExploreAnsver.EXE]; }
    }

    public override GameObject GetMainLand()
    {
        return mainland;
    }

    public override IEnumerator Prepare(TerrianIniter currentIsland_)
    {
        this.explore = Explore.Singletone;
        this.explore.ArenaUI.SetActive(false);
        this.explore.Totems.SetActive(false);
        this.explore.LandQwestWin.SetActive(false);

        QuestStep.param_int_save = 0;
        Explore.Level_Type = QuestStep.landTasks.lvlOfLandGameplay;
        this.explore.mainlandScene = QuestStep.param_strLOC;

        yield return SceneManager.LoadSceneAsync(this.explore.mainlandScene, LoadSceneMode.Additive);

        Scene exploreScene = SceneManager.GetSceneByName(this.explore.mainlandScene);
        SceneManager.SetActiveScene(exploreScene);
        mainland = exploreScene.GetRootGameObjects()[0];

        this.fire_camp = GameObject.Find("FireCamp").transform;
        this.escaper = GameObject.Find("EscapeLand").transform;
        this.explore.Personague.position = this.fire_camp.position;
        this.explore.SetZcoord(this.explore.Personague);

        // The ship waits parked at the origin; ExitBoarding gives it back its physics.
        T_Core.MyShip.GetComponent<Rigidbody>().isKinematic = true;
        T_Core.MyShip.GetComponent<CapsuleCollider>().enabled = false;
        T_Core.MyShip.enabled = false;

        StartLand(this.explore);
        NEW_UI_aditional.singletne.UI_Compass.SetActive(false);
        NEW_UI_aditional.singletne.UI_top_title_parent.gameObject.SetActive(false);
        NEW_UI_aditional.singletne.UI_fight_pickup.SetActive(false);
    }

    public override void Update()
    {
        // Reaching the escape point (within 0.05) unarmed leaves the landing.
        if (this.escaper != null && this.escaper.gameObject.activeSelf && !this.explore.Weapon
            && (this.escaper.position - this.explore.Personague.position).sqrMagnitude < 0.0025f)
        {
            this.escaper.gameObject.SetActive(false);
            Explore.PlayerExitFromLocation = true;
            H_camera.ChangeCamera("H_Camera_Main");
            this.explore.ExitBoarding(true);
            Events.Singletone.NEW_DisablingEnablingEventsPoint();
            return;
        }

        QuestsUpdate();
    }

    public override void UpdateBackgroundMechanics()
    {
    }

    protected virtual void QuestsUpdate()
    {
        if (Explore.QuestExploreAnsver == null) return;
        List<LandTaskCondition> conditions = QuestStep.landTasks.conditions;
        int currentTaskIndex = QuestStep.param_int_save;
        if (currentTaskIndex >= conditions.Count) return;

        LandTaskCondition task = conditions[currentTaskIndex];
        switch (task.type)
        {
            case LandTaskTypes.ShowMessage:
                LandQuestMessage(task);
                break;
            case LandTaskTypes.AgroEnemies:
                LandQuestAgroEnemies();
                break;
            case LandTaskTypes.VisitPoint:
                LandQuestVisitPoint(task);
                break;
            case LandTaskTypes.DefeatEnemies:
                LandQuestDefeatEnemies();
                break;
            case LandTaskTypes.BranchingToDifOptions:
                LandQuestBranchingToDifOptions(task.options);
                break;
            case LandTaskTypes.AddItem:
                LandQuestAddItem(task);
                break;
            case LandTaskTypes.SpounEnemy:
                LandQuestSpounEnemy(task);
                break;
            case LandTaskTypes.HealPlayer:
                LandQuestHealPlayer(task);
                break;
            case LandTaskTypes.WaitTime:
                LandQuestWaitTime(task);
                break;
            case LandTaskTypes.ShowMultiChoiceWindow:
                LandQuestShowMultiChoiceWindkw(task);
                break;
            case LandTaskTypes.KillEnemies:
                LandQuestKillEnemies();
                break;
        }
    }

    protected virtual void LandQuestNextStep(int step)
    {
        QuestStep.param_int_save = step;
    }

    /// <summary>
    /// Moves on to the nextTask of the task that runs now.
    /// </summary>
    protected virtual void LandQuestNextStep()
    {
        LandQuestNextStep(QuestStep.landTasks.conditions[QuestStep.param_int_save].nextTask);
    }

    /// <summary>
    /// True while an enemy of the player is alive.
    /// </summary>
    protected bool CheckForEnemies()
    {
        if (Explore.AllEnemOrAllay == null) return false;
        foreach (Skeleton enemy in Explore.AllEnemOrAllay)
        {
            if (enemy != null && !enemy.Allay && enemy.HP > 0)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Shows the message once; its OK button moves the script on.
    /// </summary>
    protected void LandQuestMessage(LandTaskCondition task)
    {
        if (!H_Message.singletone.IsOpened())
        {
            H_input.Show_Cursor();
            Cursor.lockState = CursorLockMode.None;
            H_Message.ShowMessage(task.stringParams[0], "ok", OnLandQuestMessageAccepted);
        }
    }

    private void OnLandQuestMessageAccepted()
    {
        H_input.Hide_Cursor();
        Cursor.lockState = CursorLockMode.Locked;
        LandQuestNextStep();
    }

    /// <summary>
    /// Enemies notice the player from further away.
    /// </summary>
    protected virtual void LandQuestAgroEnemies()
    {
        Explore.AgrRadius = 2.42f;
        LandQuestNextStep();
    }

    protected void LandQuestVisitPoint(LandTaskCondition task)
    {
        if (IsPlayerAt(task.floatParams))
        {
            LandQuestNextStep();
        }
    }

    private bool IsPlayerAt(List<float> point)
    {
        Vector3 pos = new Vector3(point[0], point[1], point[2]);
        return (pos - this.explore.Personague.position).sqrMagnitude < point[3] * point[3];
    }

    protected void LandQuestDefeatEnemies()
    {
        if (!CheckForEnemies())
        {
            LandQuestNextStep();
        }
    }

    /// <summary>
    /// Every living enemy falls at once.
    /// </summary>
    protected void LandQuestKillEnemies()
    {
        if (Explore.AllEnemOrAllay != null)
        {
            foreach (Skeleton enemy in Explore.AllEnemOrAllay)
            {
                if (enemy != null && !enemy.Allay && enemy.HP > 0)
                {
                    enemy.DamageIt(enemy.HP, false, true, null, true);
                }
            }
        }
        LandQuestNextStep();
    }

    /// <summary>
    /// The first option whose test holds gives the next task; while none holds the task waits.
    /// </summary>
    protected void LandQuestBranchingToDifOptions(List<LandTaskOption> options)
    {
        foreach (LandTaskOption option in options)
        {
            bool holds = true;
            if (option.type == LandTaskTypes.DefeatEnemies)
            {
                holds = !CheckForEnemies();
            }
            else if (option.type == LandTaskTypes.VisitPoint)
            {
                holds = IsPlayerAt(option.floatParams);
            }
            if (holds)
            {
                LandQuestNextStep(option.nextTask);
                return;
            }
        }
    }

    /// <summary>
    /// Gives (or with a negative count takes) the goods of intParams[0], intParams[1] of them.
    /// </summary>
    protected void LandQuestAddItem(LandTaskCondition task)
    {
        Tovar tovar = ConfigPanel.Singleton.TowarListLoad.Tovars[task.intParams[0]];
        int count = task.intParams[1];
        SavesManager.Profile.AddTovarUNIVERSAL(tovar._SysIndex, count);
        H_Notify.AddNotify(ConfigPanel.GetIconTovar(tovar), 5f, false, (count > 0 ? "+" : "") + count + " ");
        LandQuestNextStep();
    }

    protected virtual void LandQuestSpounEnemy(LandTaskCondition task)
    {
        EnemiesRankPrefabs rankPrefabs = this.explore.EnemiesTypes.Find(t => t.Rank == task.enemyRank);
        if (rankPrefabs != null)
        {
            GameObject enemy = Instantiate(rankPrefabs.Prefabs[Random.Range(0, rankPrefabs.Prefabs.Count)],
                new Vector3(task.floatParams[0], task.floatParams[1], task.floatParams[2]), H_math.ZeroAngle);
            enemy.transform.LookAt(this.explore.Personague.position);
            Skeleton skeleton = enemy.GetComponent<Skeleton>();
            skeleton.Shoots = task.intParams[0];
            skeleton.BlockChance = task.intParams[1];
            skeleton.FastReload = task.intParams[2] != 0;
            Explore.AllEnemOrAllay = FindObjectsOfType(typeof(Skeleton)) as Skeleton[];
        }
        LandQuestNextStep();
    }

    /// <summary>
    /// Restores the player's full health, then moves on.
    /// </summary>
    protected void LandQuestHealPlayer(LandTaskCondition task)
    {
        this.explore.UI_HP.value = 100;
        this.explore.RefreshForcesBar();
        LandQuestNextStep();
    }

    /// <summary>
    /// Waits floatParams[0] seconds; the countdown starts when the task is first run.
    /// </summary>
    protected void LandQuestWaitTime(LandTaskCondition task)
    {
        if (waitTimer < 0f)
        {
            waitTimer = task.floatParams[0];
        }
        waitTimer -= Time.deltaTime;
        if (waitTimer <= 0f)
        {
            waitTimer = -1f;
            LandQuestNextStep();
        }
    }

    /// <summary>
    /// Opens the choice window once; the pressed button decides the next task and quest.
    /// </summary>
    protected void LandQuestShowMultiChoiceWindkw(LandTaskCondition task)
    {
        if (H_Message.singletone.IsOpened())
        {
            return;
        }
        H_input.Show_Cursor();
        Cursor.lockState = CursorLockMode.None;
        List<string> texts = task.stringParams;
        if (texts.Count > 6 && texts[6] != string.Empty)
        {
            H_Message.ShowMessageChoice(texts[0], texts[2], texts[4], texts[6], OnMultiChoiceFirstChoiceBtn, OnMultiChoiceSecondChioceBtn, OnMultiChoiceThirdChioceBtn);
        }
        else
        {
            H_Message.ShowMessageChoice(texts[0], texts[2], texts[4], OnMultiChoiceFirstChoiceBtn, OnMultiChoiceSecondChioceBtn);
        }
    }

    protected virtual void OnMultiChoiceFirstChoiceBtn()
    {
        OnMultiChoiceBtn(0);
    }

    protected virtual void OnMultiChoiceSecondChioceBtn()
    {
        OnMultiChoiceBtn(1);
    }

    protected virtual void OnMultiChoiceThirdChioceBtn()
    {
        OnMultiChoiceBtn(2);
    }

    /// <summary>
    /// Choice n takes stringParams[2n+1] as the quest to enable on winning (empty keeps it) and
    /// jumps to task intParams[n].
    /// </summary>
    private void OnMultiChoiceBtn(int choice)
    {
        LandTaskCondition task = QuestStep.landTasks.conditions[QuestStep.param_int_save];
        if (task.stringParams[choice * 2 + 1] != string.Empty)
        {
            QuestStep.landTasks.nextQuest = task.stringParams[choice * 2 + 1];
        }
        QuestStep.param_int_save = task.intParams[choice];

        H_input.Hide_Cursor();
        Cursor.lockState = CursorLockMode.Locked;
    }
}

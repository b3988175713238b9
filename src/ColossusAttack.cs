/*
 * Runs a single Colossus attacker: Awake preloads one inactive Colossus from Resources, registers
 * this component with H_Network and seeds a random countdown. Each frame, Update sets the static
 * AttackCount from where the player's ship is (the zone limits, town, map number, micro events).
 * While AttackCount is positive and the Colossus is idle, Update counts the shared timer down. At
 * zero it calls StartAtack, which aims at a random ship and sends the position to the network.
 * OnAttackFinish and the busy branches reseed the timer, and Unload destroys the instance so that
 * Update stops.
 */
using UnityEngine;

public class ColossusAttack : SingletonMonoBehaviour<ColossusAttack> {

    /// <summary>
    /// Static and rewritten by Update: 2 outside the central zone, 0 in town, on map 3, during a
    /// micro event or while the map is shown. OnAttackFinish decrements it, and the countdown only
    /// ticks while it is above zero.
    /// </summary>
    public static int AttackCount = 0;//разрешённое количество атак Колоссов
    /// <summary>
    /// Seconds left before StartAtack; Update subtracts Time.deltaTime only while an attack is
    /// allowed and the Colossus is idle.
    /// </summary>
    public static float collosus_attack_timer;   //таймер атаки колоссов

    //--------Я человек просто оставил чтобы значения можно было менять-----------
    [SerializeField] float Collosus_Seconds_min;
    [SerializeField] float Collosus_Seconds_max;
    [SerializeField] private string prefabID;
    //-----------------------------------------------------------------------------

    Colossus colosus;

    protected override void Awake() {
        base.Awake();
        Preload();
        H_Network.SynchromizeIT_collosus = this;
        // Seeded after Preload, so the first countdown starts from a value between
        // Collosus_Seconds_min and Collosus_Seconds_max.
        collosus_attack_timer = Random.Range(Collosus_Seconds_min, Collosus_Seconds_max);
    }

    /// <summary>
    /// Instantiates the prefab named by prefabID as a child of this object and keeps it inactive
    /// until Atack is called; colosus stays the only instance this component drives.
    /// </summary>
    public void Preload() {
        GameObject o = Instantiate((Resources.Load(prefabID) as GameObject), transform);
        colosus = o.GetComponent<Colossus>();
        o.SetActive(false);
    }

    public void Unload() {
        // DestroyImmediate removes the object at once, and clearing the field makes Update return
        // early until Preload runs again.
        DestroyImmediate(colosus.gameObject);
        colosus = null;
    }


    /// <summary>
    /// Places the Colossus at a given point with a false first argument; if it is missing or
    /// already attacking, the countdown is pushed back instead.
    /// </summary>
    public void PutCollosus(Vector3 coord) {
        if (colosus != null && !colosus.attacking) {
            colosus.Atack(false, coord);
        }
        else {
            // The extra 10 seconds delays the retry: with min 30 and max 60 the new timer lies
            // between 40 and 70.
            collosus_attack_timer = Random.Range(Collosus_Seconds_min, Collosus_Seconds_max) + 10.0f;//подготавливаем таймер к спавну Колоса 

        }
    }


    public void OnAttackFinish() {
        collosus_attack_timer = Random.Range(Collosus_Seconds_min, Collosus_Seconds_max);//подготавливаем таймер к спавну Колоса 
        AttackCount--;
    }


    /// <summary>
    /// Picks one random slot of Ship.ShipsArray. If that slot is null, a tower or defeated, nothing
    /// happens and the timer stays below zero, so Update tries another random slot on the next
    /// frame.
    /// </summary>
    public void StartAtack() {
        if (colosus != null && !colosus.attacking) {
            int i = Random.Range(0, Ship.ShipsArray.Length);
            if (Ship.ShipsArray[i] != null && !Ship.ShipsArray[i].GetComponent<Ship>().IsTower && !Ship.ShipsArray[i].GetComponent<Ship>().DEFEATED) {
                bool is_ship = Ship.ShipsArray[i].GetComponent<Ship>().is_Me;
                // Aim point: the ship's x and z with y zeroed, plus jitter of up to 0.9 on each
                // axis, plus four times its velocity. A ship at (10, y, 20) moving at (1, 0, 0)
                // gives about (14, 0, 20) ± 0.9.
                Vector3 vec = new Vector3(Ship.ShipsArray[i].transform.position.x, 0, Ship.ShipsArray[i].transform.position.z) + new Vector3(Random.Range(-0.9f, 0.9f), 0, Random.Range(-0.9f, 0.9f)) + Ship.ShipsArray[i].GetComponent<Rigidbody>().velocity * 4f;

                colosus.Atack(is_ship, vec);
                // The network gets the aim point shifted by NewGlobalMap.OFFSET, while the local
                // Atack call uses the unshifted vector.
                H_Network.CallCollosus(vec + NewGlobalMap.OFFSET, AttackCount);
            }
        }
        else {
            collosus_attack_timer = Random.Range(Collosus_Seconds_min, Collosus_Seconds_max) + 10.0f;//подготавливаем таймер к спавну Колоса 
        }
    }


    private void Update() {
        if (colosus == null) {
            return;
        }

        if (!NewGlobalMap.MapShowed) {
            // Zone test on the offset position of the player's ship: an offset x of 800 (> 760) or
            // z of 400 (> 381) counts as outside.
            if (Mathf.Abs(T_Core.MyShip.transform.position.z + NewGlobalMap.OFFSET.z) > 381 || Mathf.Abs(T_Core.MyShip.transform.position.x + NewGlobalMap.OFFSET.x) > 760) //ограничиваем зону атаки колоссом на глобальной карте по координатам
            {
                if (!TUT.TUT_enabled && !H_Network.TournamentSpectator) {
                    AttackCount = 2; //разрешаем атаку на локации за боем
                }

                if (SavesManager.Profile.map.currentMapNumber == 2) {
                    // On map number 2, an offset x beyond 870 cancels the attack permission set
                    // just above.
                    if (T_Core.MyShip.transform.position.x + NewGlobalMap.OFFSET.x > (870.0f - 0.0f)) {
                        AttackCount = 0;
                    }
                }
            }
            else if (MicroEvent.ANY_MICRO_EVENT) {
                AttackCount = 0;
            }

            // Town and map 3 are checked last, so they override every earlier assignment.
            if (Events.InTown || SavesManager.Profile.map.currentMapNumber == 3)   //запечатываем атаку если игрок есть в городе
            {
                AttackCount = 0;
            }

            if (AttackCount > 0 && colosus != null && !colosus.attacking) {
                if (!Events.RAIN) {
                    // Rain starts once per attack window: it turns on emission of the camera's
                    // first child particle system and picks a skybox index from 0 to 3, since the
                    // integer Random.Range excludes its maximum.
                    Events.RAIN = true;
                    H_camera.CurCamera.transform.GetChild(0).GetComponent<ParticleSystem>().enableEmission = true;

                    Events.TargetSkyBox = Random.Range(0, 4);
                }

                collosus_attack_timer -= Time.deltaTime;
                if (collosus_attack_timer < 0) {
                    StartAtack();

                }
            }
        }
        else {
            // While the global map is shown, a running attack is hidden and the count cleared; the
            // AttackCount check keeps this from repeating every frame.
            if (AttackCount != 0) {
                if (colosus.attacking) {
                    colosus.Hide();
                }
                AttackCount = 0;
            }
        }
    }


}

/*
 * Draws a horizontal compass strip from the camera's target yaw Targ_Rot_Z. FixedUpdate converts
 * bearings to x offsets with ang_to_coord and places the N, S, W and E markers, pooled enemy and
 * ally markers, and markers for up to four nearby event visuals. CheckNearestPoints, run on
 * OnEnable or when called, picks those event visuals and copies their sprites. FixedUpdate only
 * re-places the ones already chosen, so the choice stays fixed until CheckNearestPoints runs
 * again. currentEnemies and currentAllies remember how many pooled markers are active, so only the
 * difference is toggled each step.
 */
using System.Collections.Generic;
using UnityEngine;

public class Compass : SingletonMonoBehaviour<Compass> {
    [SerializeField] UnityEngine.GameObject[] TownsPoints;
    [SerializeField] UnityEngine.GameObject[] Enemy;
    [SerializeField] UnityEngine.GameObject[] Allay;

    [SerializeField] UnityEngine.GameObject N;
    [SerializeField] UnityEngine.GameObject S;
    [SerializeField] UnityEngine.GameObject W;
    [SerializeField] UnityEngine.GameObject E;

    /// <summary>
    /// Pairs a squared distance with an event visual; CompareTo looks only at distance, so
    /// List.Sort puts the nearest first.
    /// </summary>
    private class CompassPoint : System.IComparable<CompassPoint> {
        public float distance;
        public GameObject point;

        public CompassPoint(float d, GameObject p) {
            this.distance = d;
            this.point = p;
        }

        public int CompareTo(CompassPoint other) {
            if (distance < other.distance) {
                return -1;
            }
            else if (distance > other.distance) {
                return 1;
            }
            else {
                return 0;
            }
        }
    }

    /// <summary>
    /// Count of Enemy and Allay markers left active by the previous FixedUpdate.
    /// </summary>
    int currentEnemies;
    int currentAllies;

    /// <summary>
    /// Holds at most four entries, enforced in CheckNearestPoints.
    /// </summary>
    List<CompassPoint> NearestmapPoints = new List<CompassPoint>();

    private void OnEnable() {
        CheckNearestPoints();
    }

    /// <summary>
    /// Takes away 360 up to three times while the angle is at least 180, then scales by -1.7. For
    /// example, 0 gives 0, 90 gives -153, and 270 becomes -90 and gives 153. Inputs below -180 are
    /// left unwrapped.
    /// </summary>
    float ang_to_coord(float ang) {
        float temp = ang;
        if (temp >= 180) {
            temp -= 360;
        }
        if (temp >= 180) {
            temp -= 360;
        }
        if (temp >= 180) {
            temp -= 360;
        }
        return -temp * 1.7f;
    }

    public void CheckNearestPoints() {
        NearestmapPoints.Clear();

        float myX = H_camera.CurCamera.transform.position.x;
        float myZ = H_camera.CurCamera.transform.position.z;

        foreach (NewEvent newEvent in Events.Singletone.NewEventsList) {
            if (newEvent.ENABLE.Get() == 1) {
                for (int i = 0; i < newEvent.SCR.Count; i++) {
                    if (newEvent.SCR[i].visualComponent != null && newEvent.SCR[i].visualComponent.activeSelf) {
                        Vector3 point = newEvent.SCR[i].visualComponent.transform.position;
                        // Squared distance in the x-z plane from
                        // NewGlobalMap.singletone.ShipPoint; squaring keeps the order and avoids a
                        // square root.
                        float sqrMagnitude = (new Vector2(NewGlobalMap.singletone.ShipPoint.transform.position.x, NewGlobalMap.singletone.ShipPoint.transform.position.z) - new Vector2(point.x, point.z)).sqrMagnitude;
                        // The first four visible visuals are taken as they come. After that the
                        // list is sorted and the farthest is swapped out when the new one is
                        // nearer. With 5, 9, 2, 7 and then 4: sorted to 2, 5, 7, 9; 4 < 9, so 9 is
                        // dropped, giving 2, 5, 7, 4.
                        if (NearestmapPoints.Count < 4) {
                            NearestmapPoints.Add(new CompassPoint(sqrMagnitude, newEvent.SCR[i].visualComponent));
                        }
                        else {
                            NearestmapPoints.Sort();
                            if (sqrMagnitude < NearestmapPoints[NearestmapPoints.Count - 1].distance) {
                                NearestmapPoints.RemoveAt(NearestmapPoints.Count - 1);
                                NearestmapPoints.Add(new CompassPoint(sqrMagnitude, newEvent.SCR[i].visualComponent));
                            }
                        }
                    }
                }
            }
        }

        int i1 = 0;

        // Hides every town marker and then shows one per chosen point, so TownsPoints needs at
        // least as many entries as NearestmapPoints can hold.
        for (i1 = 0; i1 < TownsPoints.Length; i1++) {
            TownsPoints[i1].SetActive(false);
        }

        i1 = 0;

        foreach (CompassPoint point in NearestmapPoints) {
            GameObject point1 = point.point;
            TownsPoints[i1].SetActive(true);
            // Copies the sprite from the visual's SpriteRenderer into the UI Image, so each chosen
            // visual needs a SpriteRenderer.
            TownsPoints[i1].GetComponent<UnityEngine.UI.Image>().sprite = point1.GetComponent<SpriteRenderer>().sprite;
            i1++;
        }
    }

    void FixedUpdate() {
        int i = 0;

        // The four markers sit at offsets of 0, +180, +90 and -90 degrees from Targ_Rot_Z, all on
        // the row at y 0.9.
        N.transform.localPosition = new Vector3(ang_to_coord(H_camera.CurCamera.Targ_Rot_Z), 0.9f, 0);
        S.transform.localPosition = new Vector3(ang_to_coord(H_camera.CurCamera.Targ_Rot_Z + 180), 0.9f, 0);
        W.transform.localPosition = new Vector3(ang_to_coord(H_camera.CurCamera.Targ_Rot_Z + 90), 0.9f, 0);
        E.transform.localPosition = new Vector3(ang_to_coord(H_camera.CurCamera.Targ_Rot_Z - 90), 0.9f, 0);

        float myX = H_camera.CurCamera.transform.position.x;
        float myZ = H_camera.CurCamera.transform.position.z;

        int myEnemies = 0;  //непркятель
        int myAllies = 0;

        for (int C = Ship.ShipsArray.Length, i1 = 0; i1 < C; i1++) {
            // Inactive ships, the player's own ship and defeated ships get no marker; each
            // ShipsArray entry is dereferenced here directly.
            if (Ship.ShipsArray[i1].gameObject.activeSelf && Ship.ShipsArray[i1].gameObject != T_Core.MyShip.gameObject && !Ship.ShipsArray[i1].DEFEATED) {
                // Bearing: GetAngle2D's radians are negated and converted to degrees, then the yaw
                // and 180 are added. C#'s % keeps the sign, so a negative result gets 360 added:
                // -30 becomes 330.
                float ang = -H_math.GetAngle2D(myX, myZ, Ship.ShipsArray[i1].transform.position.x, Ship.ShipsArray[i1].transform.position.z) * Mathf.Rad2Deg + H_camera.CurCamera.Targ_Rot_Z + 180;

                ang %= 360;
                if (ang < 0.0f) {
                    ang += 360;
                }

                // A FracIndex gap larger than 50 counts as an enemy; 10 against 70 differs by 60,
                // so enemy, while equal factions fall to allies.
                if (Mathf.Abs(Ship.ShipsArray[i1].FracIndex - T_Core.MyShip.FracIndex) > 50) {
                    // Ships beyond the pool size get no marker; the count stops at Enemy.Length,
                    // and likewise at Allay.Length.
                    if (myEnemies < Enemy.Length) {
                        Enemy[myEnemies].transform.localPosition = new Vector3(ang_to_coord(ang), 0.9f, 0);
                        myEnemies++;
                    }
                }
                else {
                    if (myAllies < Allay.Length) {
                        Allay[myAllies].transform.localPosition = new Vector3(ang_to_coord(ang), 0.9f, 0);
                        myAllies++;
                    }
                }
            }
        }

        // Toggles only the changed slots: going from 2 to 4 enemies activates slots 2 and 3, and
        // going from 4 to 1 deactivates slots 3, 2 and 1.
        if (myEnemies > currentEnemies) {
            i = currentEnemies;
            for (; i < myEnemies; i++) {
                Enemy[i].SetActive(true);
            }
        }
        if (myEnemies < currentEnemies) {
            i = currentEnemies - 1;
            for (; i >= myEnemies; i--) {
                Enemy[i].SetActive(false);
            }
        }
        currentEnemies = myEnemies;

        if (myAllies > currentAllies) {
            i = currentAllies;
            for (; i < myAllies; i++) {
                Allay[i].SetActive(true);
            }
        }
        if (myAllies < currentAllies) {
            i = currentAllies - 1;
            for (; i >= myAllies; i--) {
                Allay[i].SetActive(false);
            }
        }
        currentAllies = myAllies;


        int i2 = NearestmapPoints.Count;
        i = 0;

        for (; i < i2; i++) {
            GameObject point = NearestmapPoints[i].point;

            // Compares the camera position shifted by NewGlobalMap.OFFSET with the visual's
            // position scaled by NewGlobalMap.SCALE_COORD.
            Vector3 fromMapToReal = point.transform.position * NewGlobalMap.SCALE_COORD;

            float ang = -H_math.GetAngle2D((myX + NewGlobalMap.OFFSET.x), myZ + NewGlobalMap.OFFSET.z, fromMapToReal.x, fromMapToReal.z) * Mathf.Rad2Deg + H_camera.CurCamera.Targ_Rot_Z + 180;
            ang %= 360;
            if (ang < 0.0f) {
                ang += 360;
            }

            // Event markers use a lower row (y 0.30) than the ship and direction markers.
            TownsPoints[i].transform.localPosition = new Vector3(ang_to_coord(ang), 0.30f, 0);
        }
    }
}

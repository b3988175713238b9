using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Makes the events of the events asset ready to run: the events, goods, ships and loot their
/// commands name by ID are joined to the real ones, and the steps that show on the global map
/// (towns, forts, fights, sea battles, open-world locations) get their marker, a
/// Resources/Events/MapPoint instance under the map.
/// </summary>
public class New_Event_Loader
{
    const string MAP_POINT = "Events/MapPoint";
    const string ICONS = "Events/Icons/";

    static New_Event_Loader singleton;
    public static New_Event_Loader Singleton
    {
        get
        {
            if (singleton == null)
            {
                singleton = new New_Event_Loader();
            }
            return singleton;
        }
    }

    /// <summary>Markers made by the last ProcessEvents, removed when the events are loaded again.</summary>
    readonly List<GameObject> points = new List<GameObject>();

    public void ProcessEvents()
    {
        foreach (GameObject point in points)
        {
            if (point != null)
            {
                Object.Destroy(point);
            }
        }
        points.Clear();

        List<NewEvent> events = Events.Singletone.NewEventsList;
        List<Tovar> tovars = ConfigPanel.Singleton.TowarListLoad.Tovars;
        List<Loot> loots = T_Core.MySelf.TowarLootLoad.LootList;
        // The ship list fills in its Start; until then it is read here.
        List<ShipParams> ships = ShipListLoader.SingletoneEnemy.ShipParams;
        if (ships.Count == 0)
        {
            ships = ShipListLoader.GetShipParams(tovars, loots);
        }

        foreach (NewEvent eve in events)
        {
            for (int i = 0; i < eve.SCR.Count; i++)
            {
                CMD c = eve.SCR[i];
                foreach (string id in c.param_event_ids)
                {
                    c.param_event.Add(new NewEvent { ID = id });
                }
                Join(c.param_event, e => events.Find(x => x.ID == e.ID), e => e.ID, eve.ID);
                Join(c.param_tovar, t => tovars.Find(x => x._ID == t._ID), t => t._ID, eve.ID);
                Join(c.param_ship, s => ships.Find(x => x.ID == s.ID), s => s.ID, eve.ID);
                Join(c.param_loot, l => loots.Find(x => x.ID == l.ID), l => l.ID, eve.ID);
                foreach (WaterFightTasks task in c.waterMultiPhase.tasks)
                {
                    if (task.shipParams != null)
                    {
                        string id = task.shipParams.ID;
                        task.shipParams = ships.Find(x => x.ID == id);
                        if (task.shipParams == null)
                        {
                            Debug.LogError("Event " + eve.ID + ": no ship " + id);
                        }
                    }
                }
                c.waterMultiPhase.FillEmptyStatistics();

                if (HasMarker(c) && NewGlobalMap.singletone != null)
                {
                    c.visualComponent = MakePoint(eve, i);
                    points.Add(c.visualComponent);
                }
            }
        }
    }

    /// <summary>
    /// Replaces each entry written by ID with the loaded one of that ID; unknown IDs are dropped.
    /// </summary>
    static void Join<T>(List<T> list, System.Func<T, T> find, System.Func<T, string> id, string eventID) where T : class
    {
        for (int k = list.Count - 1; k >= 0; k--)
        {
            T found = find(list[k]);
            if (found == null)
            {
                Debug.LogError("Event " + eventID + ": no " + typeof(T).Name + " " + id(list[k]));
                list.RemoveAt(k);
            }
            else
            {
                list[k] = found;
            }
        }
    }

    /// <summary>
    /// Steps whose marker the player sails to and clicks, placed by param_flo[0], param_flo[1]; an area to visit is marked
    /// at the centre of its first circle.
    /// </summary>
    static bool HasMarker(CMD c)
    {
        bool marked = c.cmd == (int)CommandTypes.Town || c.cmd == (int)CommandTypes.Fort || c.cmd == (int)CommandTypes.Fight ||
            c.cmd == (int)CommandTypes.MultiPhaseSeaBattle || c.cmd == (int)CommandTypes.IfVisitLocationInOpenWorld;
        return marked && c.param_flo.Count >= 2 || c.cmd == (int)CommandTypes.IfVisitArea && c.param_vec3.Count > 0;
    }

    GameObject MakePoint(NewEvent eve, int index)
    {
        CMD c = eve.SCR[index];
        // Open-world locations keep world coordinates (map units times SCALE_COORD), the other
        // steps map units.
        Vector2 pos = c.cmd == (int)CommandTypes.IfVisitArea ? new Vector2(c.param_vec3[0].x, c.param_vec3[0].y) : new Vector2(c.param_flo[0], c.param_flo[1]);
        if (c.cmd == (int)CommandTypes.IfVisitLocationInOpenWorld)
        {
            pos /= NewGlobalMap.SCALE_COORD;
        }
        GameObject point = Object.Instantiate(Resources.Load<GameObject>(MAP_POINT), new Vector3(pos.x, 0f, pos.y), Quaternion.identity);
        point.transform.SetParent(NewGlobalMap.singletone.transform, true);
        point.name = eve.ID + "_" + index;
        if ((c.cmd == (int)CommandTypes.Town || c.cmd == (int)CommandTypes.Fort) && c.param_int.Count > 2)
        {
            point.GetComponent<SpriteRenderer>().sprite = GetEventIcon(c.param_int[2].ToEnum<EventIcons>());
        }
        PointOnMap pointOnMap = point.GetComponent<PointOnMap>();
        if (c.cmd == (int)CommandTypes.IfVisitArea)
        {
            // An area is not entered by a tap: its marker only shows where to sail, and the map's sail button puts to sea there.
            Object.DestroyImmediate(pointOnMap);
            Object.DestroyImmediate(point.GetComponent<Collider>());
        }
        else
        {
            pointOnMap.MyEvent = eve;
            pointOnMap.MyCMDindex = index;
            pointOnMap.mypos = pos;
        }
        point.SetActive(false);
        return point;
    }

    /// <summary>
    /// The map marker's picture for this kind of place, Resources/Events/Icons/&lt;icon&gt;.
    /// </summary>
    public Sprite GetEventIcon(EventIcons icon)
    {
        return Resources.Load<Sprite>(ICONS + icon.ToString());
    }
}

using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Aiming zone drawn on the water: a cone or a line (a strip of constant width) reaching Radius
/// along the object's forward axis, or a circle of Radius around it. Every frame the ships inside
/// are listed in MyTargets, nearest first, with the third of the range each one stands in (0 near,
/// 1 middle, 2 far) in MyTargZone. The ship that owns the zone is never listed. With WithDamage,
/// the ships inside are damaged from DmgStartAfterSec to DmgEndAfterSec after the zone is shown,
/// every DmgFrecSec; then the zone hides, and a zone placed on its own in the world is removed.
/// </summary>
public class Telegraph : MonoBehaviour
{
    public Ship[] MyTargets = new Ship[4];
    public int[] MyTargZone = new int[4];

    /// <summary>Reach of a cone or line, or the radius of a circle, in world units.</summary>
    public float Radius = 1f;
    /// <summary>Full width of a cone at its far end, or of a line, in world units.</summary>
    public float Width = 1f;
    public bool Circle;
    public bool StartVisiblity;

    public bool WithDamage;
    public float DmgStartAfterSec, DmgEndAfterSec, DmgFrecSec = 0.5f;
    /// <summary>Passed to DamageShip, so hits count as the player's.</summary>
    public bool DmgFromMe;
    public int DmgCase, DmgPars, DmgTeam;
    /// <summary>Runs once, when the damage starts.</summary>
    public Action DmgStartAditionalFunc;

    bool Line;
    bool Visible;
    float DmgTimer, DmgNextTick;
    bool DmgStarted;
    Ship Owner;
    readonly List<Ship> Inside = new List<Ship>();
    readonly List<float> InsideDst = new List<float>();

    public bool GetVisiblity { get { return Visible; } }

    void Awake()
    {
        Owner = GetComponentInParent<Ship>();
    }

    void Start()
    {
        BuildMesh();
        SetVisible(StartVisiblity);
    }

    public void SetParams_Cone(float distance, float width)
    {
        Circle = false; Line = false; Radius = distance; Width = width;
        BuildMesh();
    }

    public void SetParams_Line(float distance, float width)
    {
        Circle = false; Line = true; Radius = distance; Width = width;
        BuildMesh();
    }

    public void SetParams_Circle(float radius)
    {
        Circle = true; Line = false; Radius = radius;
        BuildMesh();
    }

    /// <summary>
    /// Shows the zone with H_Core's normal texture or hides it with its hide texture. Showing a
    /// hidden zone restarts its damage timing.
    /// </summary>
    public void SetVisible(bool visible)
    {
        if (visible && !Visible)
        {
            DmgTimer = 0f;
            DmgStarted = false;
        }
        Visible = visible;
        Renderer rend = GetComponent<Renderer>();
        if (rend != null && H_Core.Singletoon != null)
            rend.material.mainTexture = visible ? H_Core.Singletoon.TelegraphNormal : H_Core.Singletoon.TelegraphHide;
    }

    /// <summary>Sent to every telegraph when the game UI is hidden or shown again.</summary>
    public void AllowShow(bool allow)
    {
        Renderer rend = GetComponent<Renderer>();
        if (rend != null) rend.enabled = allow;
    }

    void Update()
    {
        RefreshTargets();
        if (WithDamage && Visible) UpdateDamage();
    }

    void RefreshTargets()
    {
        Inside.Clear();
        InsideDst.Clear();
        Vector3 origin = transform.position;
        Vector3 forward = transform.forward;
        forward.y = 0f;
        forward.Normalize();
        foreach (Ship ship in Ship.ShipsArray)
        {
            if (ship == null || ship == Owner || ship.Telegraph_LEFT == this || ship.Telegraph_RIGHT == this) continue;
            if (ship.DEFEATED || !ship.gameObject.activeInHierarchy) continue;
            Vector3 d = ship.transform.position - origin;
            d.y = 0f;
            float dst = Circle ? d.magnitude : Vector3.Dot(d, forward);
            if (dst < 0f || dst > Radius) continue;
            if (!Circle)
            {
                // Distance from the zone's axis, against half the width at that distance.
                float across = Mathf.Abs(d.x * forward.z - d.z * forward.x);
                float halfWidth = Width * 0.5f * (Line ? 1f : dst / Radius);
                if (across > halfWidth) continue;
            }
            int at = 0;
            while (at < InsideDst.Count && InsideDst[at] <= dst) at++;
            Inside.Insert(at, ship);
            InsideDst.Insert(at, dst);
        }
        for (int i = 0; i < MyTargets.Length; i++)
        {
            MyTargets[i] = i < Inside.Count ? Inside[i] : null;
            MyTargZone[i] = i < Inside.Count ? Mathf.Clamp((int)(InsideDst[i] / Radius * 3f), 0, 2) : 0;
        }
    }

    void UpdateDamage()
    {
        DmgTimer += Time.deltaTime;
        if (DmgTimer < DmgStartAfterSec) return;
        if (!DmgStarted)
        {
            DmgStarted = true;
            DmgNextTick = DmgStartAfterSec;
            if (DmgStartAditionalFunc != null) DmgStartAditionalFunc();
        }
        while (DmgNextTick <= DmgTimer && DmgNextTick <= DmgEndAfterSec)
        {
            foreach (Ship ship in Inside)
                if (ship != null) ship.DamageShip(DmgCase, DmgPars, DmgTeam, 0, true, DmgFromMe);
            if (DmgFrecSec <= 0f) break;
            DmgNextTick += DmgFrecSec;
        }
        if (DmgTimer >= DmgEndAfterSec)
        {
            SetVisible(false);
            if (transform.parent == null) Destroy(gameObject);
        }
    }

    /// <summary>Rebuilds the flat zone mesh (forward is +z) in the MeshFilter, if there is one.</summary>
    void BuildMesh()
    {
        MeshFilter filter = GetComponent<MeshFilter>();
        if (filter == null) return;
        Mesh mesh = new Mesh();
        Vector3[] v;
        Vector2[] uv;
        int[] tri;
        if (Circle)
        {
            const int seg = 24;
            v = new Vector3[seg + 1];
            uv = new Vector2[seg + 1];
            tri = new int[seg * 3];
            uv[0] = new Vector2(0.5f, 0.5f);
            for (int i = 0; i < seg; i++)
            {
                float a = i * H_math.PI2 / seg;
                v[i + 1] = new Vector3(Mathf.Sin(a), 0f, Mathf.Cos(a)) * Radius;
                uv[i + 1] = new Vector2(0.5f + 0.5f * Mathf.Sin(a), 0.5f + 0.5f * Mathf.Cos(a));
                tri[i * 3 + 1] = i + 1;
                tri[i * 3 + 2] = (i + 1) % seg + 1;
            }
        }
        else
        {
            float far = Width * 0.5f;
            float near = Line ? far : 0f;
            v = new[] { new Vector3(-near, 0f, 0f), new Vector3(near, 0f, 0f), new Vector3(-far, 0f, Radius), new Vector3(far, 0f, Radius) };
            uv = new[] { new Vector2(0f, 0f), new Vector2(1f, 0f), new Vector2(0f, 1f), new Vector2(1f, 1f) };
            tri = new[] { 0, 2, 1, 1, 2, 3 };
        }
        mesh.vertices = v;
        mesh.uv = uv;
        mesh.triangles = tri;
        mesh.RecalculateNormals();
        filter.mesh = mesh;
    }
}

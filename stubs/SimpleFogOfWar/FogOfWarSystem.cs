// Stand-in for the Simple Fog of War asset: a small working replacement holding the revealed cells of the global map (no rendering).
using System;
using System.IO;
using UnityEngine;

namespace SimpleFogOfWar
{
    public class FogOfWarSystem : MonoBehaviour
    {
        public static FogOfWarSystem Instance;
        public static bool initialized;

        /// <summary>The global map's rect in map coordinates (world / NewGlobalMap.SCALE_COORD), as the map grid spans it.</summary>
        public Vector2 mapMin = new Vector2(-2.21f, -1.07f);
        public Vector2 mapSize = new Vector2(4.452f, 2.17f);
        /// <summary>How far around the ship the fog opens, in map coordinates.</summary>
        public float revealRadius = 0.15f;

        private const byte Revealed = 255;

        public int Resolution { get; private set; } = 128;

        private byte[] cells;

        private void Awake()
        {
            Instance = this;
            if (cells == null) cells = new byte[Resolution * Resolution];
            initialized = true;
        }

        private void OnDestroy()
        {
            if (Instance == this)
            {
                Instance = null;
                initialized = false;
            }
        }

        /// <summary>Sets the grid size; the grid starts covered.</summary>
        public void SetResolution(int resolution)
        {
            Resolution = resolution;
            cells = new byte[resolution * resolution];
        }

        /// <summary>Opens the cells within revealRadius of a map position.</summary>
        public void ExternalUpdate(Vector3 position)
        {
            float cellW = mapSize.x / Resolution, cellH = mapSize.y / Resolution;
            int x0 = Mathf.Max(0, (int)((position.x - revealRadius - mapMin.x) / cellW));
            int x1 = Mathf.Min(Resolution - 1, (int)((position.x + revealRadius - mapMin.x) / cellW));
            int z0 = Mathf.Max(0, (int)((position.z - revealRadius - mapMin.y) / cellH));
            int z1 = Mathf.Min(Resolution - 1, (int)((position.z + revealRadius - mapMin.y) / cellH));
            for (int z = z0; z <= z1; z++)
            {
                for (int x = x0; x <= x1; x++)
                {
                    float dx = mapMin.x + (x + 0.5f) * cellW - position.x;
                    float dz = mapMin.y + (z + 0.5f) * cellH - position.z;
                    if (dx * dx + dz * dz <= revealRadius * revealRadius) cells[z * Resolution + x] = Revealed;
                }
            }
        }

        /// <summary>Share of the map opened, in percent.</summary>
        public float CalculateOpennedPercentage()
        {
            int open = 0;
            foreach (byte cell in cells) if (cell != 0) open++;
            return open * 100f / cells.Length;
        }

        /// <summary>The grid, one byte per cell, row by row from the map's lower edge.</summary>
        public byte[] GetPersistentData()
        {
            return (byte[])cells.Clone();
        }

        public void LoadPersistentData(byte[] data)
        {
            cells = new byte[Resolution * Resolution];
            Array.Copy(data, cells, Math.Min(data.Length, cells.Length));
        }

        /// <summary>The old text saves: 16 rows of 32 fog values over the same map, 1 = covered, 0 = open.</summary>
        public void LoadFromOldData(float[] oldData)
        {
            for (int z = 0; z < Resolution; z++)
            {
                for (int x = 0; x < Resolution; x++)
                {
                    float fog = oldData[(z * 16 / Resolution) * 32 + x * 32 / Resolution];
                    cells[z * Resolution + x] = fog < 0.5f ? Revealed : (byte)0;
                }
            }
        }

        /// <summary>The asset's own binary format, version 0: ship x, ship z, then the grid bytes at the current resolution.</summary>
        public void LoadFromSaveVersion(int version, BinaryReader reader, ref float x, ref float z)
        {
            if (version != 0) throw new NotSupportedException("Fog save version " + version);
            x = reader.ReadSingle();
            z = reader.ReadSingle();
            LoadPersistentData(reader.ReadBytes(Resolution * Resolution));
        }
    }
}

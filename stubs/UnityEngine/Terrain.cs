// Stand-in for UnityEngine.Terrain, TerrainData (size, heightmap, trees, detail layers), TerrainCollider
// (rays hit the height surface) and the tree/detail prototypes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum DetailRenderMode { GrassBillboard, VertexLit, Grass }

    public struct TreeInstance
    {
        public Vector3 position;
        public float widthScale, heightScale;
        public Color color, lightmapColor;
        public int prototypeIndex;
    }

    [Serializable]
    public partial class TreePrototype
    {
        public GameObject prefab;
    }

    [Serializable]
    public partial class DetailPrototype
    {
        public Texture2D prototypeTexture;
        public DetailRenderMode renderMode = DetailRenderMode.Grass;
        public float minWidth = 1, maxWidth = 2, minHeight = 1, maxHeight = 2, noiseSpread = 0.1f;
    }

    /// <summary>Heights are normalized 0..1 (times size.y) on a 33x33 grid (all 0: nothing here sets them); detail layers hold a density per cell.</summary>
    public partial class TerrainData : Object
    {
        int heightRes = 33, detailRes = 128;
        float[] heights = new float[33 * 33];
        int[][] details = new int[0][];
        DetailPrototype[] detailProtos = new DetailPrototype[0];
        public Vector3 size { get; set; } = new Vector3(1000, 600, 1000);
        public TreeInstance[] treeInstances { get; set; } = new TreeInstance[0];
        public TreePrototype[] treePrototypes { get; set; } = new TreePrototype[0];

        public float GetHeight(int x, int y) => heights[Mathf.Clamp(y, 0, heightRes - 1) * heightRes + Mathf.Clamp(x, 0, heightRes - 1)] * size.y;
        /// <summary>Height in world units at normalized (x, y) in 0..1, bilinear between grid points.</summary>
        public float GetInterpolatedHeight(float x, float y)
        {
            float fx = Mathf.Clamp01(x) * (heightRes - 1), fy = Mathf.Clamp01(y) * (heightRes - 1);
            int x0 = Mathf.FloorToInt(fx), y0 = Mathf.FloorToInt(fy);
            float tx = fx - x0, ty = fy - y0;
            return Mathf.Lerp(Mathf.Lerp(GetHeight(x0, y0), GetHeight(x0 + 1, y0), tx), Mathf.Lerp(GetHeight(x0, y0 + 1), GetHeight(x0 + 1, y0 + 1), tx), ty);
        }
        /// <summary>Surface height at a point given relative to the terrain's origin.</summary>
        internal float HeightAt(Vector3 local) => GetInterpolatedHeight(local.x / size.x, local.z / size.z);

        public int detailWidth => detailRes;
        public int detailHeight => detailRes;
        /// <summary>Setting the prototypes keeps one detail layer per prototype (existing layers stay, new ones are empty).</summary>
        public DetailPrototype[] detailPrototypes
        {
            get => detailProtos;
            set
            {
                detailProtos = value ?? new DetailPrototype[0];
                var old = details;
                details = new int[detailProtos.Length][];
                for (int i = 0; i < details.Length; i++) details[i] = i < old.Length ? old[i] : new int[detailRes * detailRes];
            }
        }
        /// <summary>Densities as [y, x] (y along z), from (xBase, yBase).</summary>
        public int[,] GetDetailLayer(int xBase, int yBase, int width, int height, int layer) => Read(details[layer], detailRes, xBase, yBase, width, height);
        public void SetDetailLayer(int xBase, int yBase, int layer, int[,] values) => Write(details[layer], detailRes, xBase, yBase, values, v => v);

        // Grids are kept flat (row y along z, then x) so that Instantiate copies them.
        static T[,] Read<T>(T[] grid, int res, int xBase, int yBase, int width, int height)
        {
            var r = new T[height, width];
            for (int y = 0; y < height; y++) for (int x = 0; x < width; x++) r[y, x] = grid[(yBase + y) * res + xBase + x];
            return r;
        }
        static void Write<T>(T[] grid, int res, int xBase, int yBase, T[,] values, Func<T, T> convert)
        {
            for (int y = 0; y < values.GetLength(0); y++)
                for (int x = 0; x < values.GetLength(1); x++) grid[(yBase + y) * res + xBase + x] = convert(values[y, x]);
        }
    }

    public partial class Terrain : Behaviour
    {
        public TerrainData terrainData { get; set; }
    }

    public partial class TerrainCollider : Collider
    {
        TerrainData data;
        /// <summary>The heights collided with; unset, the Terrain's on the same object.</summary>
        public TerrainData terrainData { get => data != null ? data : GetComponent<Terrain>()?.terrainData; set => data = value; }
        internal override bool HasShape => terrainData != null;
        public override Bounds bounds
        {
            get { var b = new Bounds(); b.SetMinMax(transform.position, transform.position + terrainData.size); return b; }
        }
        /// <summary>March the ray through the terrain box until it goes below the surface, then narrow down the crossing.</summary>
        internal override bool Cast(Ray ray, out float distance, out Vector3 normal)
        {
            distance = 0; normal = Vector3.up;
            Bounds b = bounds;
            float lo = 0;
            if (!b.Contains(ray.origin) && !b.Entry(ray, out lo, out _)) return false;
            float Above(float t) { Vector3 p = ray.GetPoint(t); return p.y - transform.position.y - HeightAt(p); }
            if (Above(lo) < 0) return false;
            float step = Mathf.Max(b.size.x, b.size.z) / 2048f;
            // The last step may leave the box, so a surface on its bottom face (heights 0) is hit too.
            for (float hi = lo + step; b.Contains(ray.GetPoint(lo)); lo = hi, hi += step)
            {
                if (Above(hi) > 0) continue;
                for (int i = 0; i < 24; i++) { float mid = (lo + hi) / 2; if (Above(mid) > 0) lo = mid; else hi = mid; }
                distance = hi;
                Vector3 at = ray.GetPoint(hi);
                normal = new Vector3(HeightAt(at - Vector3.right * step) - HeightAt(at + Vector3.right * step), 2 * step,
                    HeightAt(at - Vector3.forward * step) - HeightAt(at + Vector3.forward * step)).normalized;
                return true;
            }
            return false;
        }
        float HeightAt(Vector3 world) => terrainData.HeightAt(world - transform.position);
    }
}

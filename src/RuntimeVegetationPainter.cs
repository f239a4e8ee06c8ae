/*
 * Lets the player paint trees and grass at runtime onto a cloned copy of this terrain, and
 * completes a quest once enough has been placed. Awake swaps the clone in. Start registers the
 * per-key prefabs and textures as tree and detail prototypes and records their indices. Update
 * picks a paint mode from the number keys, raycasts from the mouse and moves the indicator onto
 * the hit surface, then calls PlaceAt on a left click on this terrain. PlaceAt converts the hit
 * point to normalized terrain coordinates and hands them to AddTrees or AddGrass. It adds their
 * returned counts to placedCount until triggerThreshold fires once.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

[RequireComponent(typeof(Terrain))]
public class RuntimeVegetationPainter : MonoBehaviour
{
    [Header("References")]
    public Camera playerCamera;
    public QuestISO myQuest;
    [SerializeField] LayerMask placementLayerMask = ~0; // everything

    Terrain terrain;
    TerrainData runtimeData;

    [Header("Key slots (1-4)")]
    public KeyCode keyTreeA = KeyCode.Alpha1;
    public KeyCode keyTreeB = KeyCode.Alpha2;
    public KeyCode keyGrassA = KeyCode.Alpha3;
    public KeyCode keyGrassB = KeyCode.Alpha4;

    [Header("Assign per-key prefabs/textures (size 2)")]
    public GameObject[] treePrefabsForKeys = new GameObject[2];     // index 0 -> keyTreeA, 1 -> keyTreeB
    public Texture2D[] grassTexturesForKeys = new Texture2D[2];    // index 0 -> keyGrassA, 1 -> keyGrassB

    [Header("Placement settings")]
    public int treesPerClick = 5;
    public int grassPerClick = 30;
    public float placeRadius = 3f;
    public int triggerThreshold = 200;
    /// <summary>
    /// Sized in Start to the placement diameter and moved each frame onto the surface under the
    /// cursor; Start and Update use it without a null check, so it has to be assigned.
    /// </summary>
    [SerializeField] GameObject TransparetnIndicator;

    [Header("Tree scale ranges (per tree slot)")]
    [Tooltip("Array length 2: index0 -> keyTreeA, index1 -> keyTreeB. Values are scale multipliers (1 = original).")]
    public Vector2[] treeScaleRange = new Vector2[] { new Vector2(0.8f, 1.4f), new Vector2(0.8f, 1.4f) };

    [Header("Grass width/height ranges (per grass slot)")]
    [Tooltip("Each array length 2: index0 -> keyGrassA, index1 -> keyGrassB. Units in metres.")]
    public Vector2[] grassWidthRange = new Vector2[] { new Vector2(0.6f, 1.2f), new Vector2(0.6f, 1.2f) };
    public Vector2[] grassHeightRange = new Vector2[] { new Vector2(0.6f, 1.2f), new Vector2(0.6f, 1.2f) };

    // internal
    private int[] treePrototypeIndices = new int[] { -1, -1 };
    /// <summary>
    /// Indices into runtimeData.detailPrototypes for each grass slot, filled by
    /// EnsureGrassPrototypes, with -1 for an empty slot.
    /// </summary>
    private int[] grassDetailIndices = new int[] { -1, -1 };
    private enum PaintMode { None, Tree0, Tree1, Grass0, Grass1 }
    /// <summary>
    /// Starts in Tree0 so clicks paint the first tree slot before any key is pressed.
    /// </summary>
    private PaintMode currentMode = PaintMode.Tree0;

    public UnityEvent OnThresholdReached;

    /// <summary>
    /// Running total of tree instances plus grass density steps, checked against triggerThreshold;
    /// with the defaults a tree click adds 5 and a grass click adds 30, so 40 tree clicks alone
    /// reach 200.
    /// </summary>
    private int placedCount = 0;
    /// <summary>
    /// Latched once the threshold fires; PlaceAt then returns at once, so painting stops and the
    /// quest is removed only once.
    /// </summary>
    private bool triggered = false;

    void Awake()
    {
        terrain = GetComponent<Terrain>();
        if (playerCamera == null) playerCamera = Camera.main;

        // make a runtime copy of terrain data so we don't permanently modify the asset
        runtimeData = Instantiate(terrain.terrainData);
        runtimeData.name = terrain.terrainData.name + "_runtimeClone";
        // From here on every read and write through runtimeData changes what the terrain renders.
        terrain.terrainData = runtimeData;
    }

    void Start()
    {
        EnsureTreePrototypes();
        EnsureGrassPrototypes();
        TransparetnIndicator.SetActive(true);
        // Scales the indicator to the placement diameter, so a radius of 3 gives 6 by 6, with a
        // fixed height of 2.5.
        TransparetnIndicator.transform.localScale = new Vector3(placeRadius * 2, 2.5f, placeRadius * 2);

    }

    void Update()
    {
        // mode selection
        if (Input.GetKeyDown(keyTreeA)) currentMode = PaintMode.Tree0;
        if (Input.GetKeyDown(keyTreeB)) currentMode = PaintMode.Tree1;
        if (Input.GetKeyDown(keyGrassA)) currentMode = PaintMode.Grass0;
        if (Input.GetKeyDown(keyGrassB)) currentMode = PaintMode.Grass1;

        // The indicator follows any hit within 1000 units on placementLayerMask, but a click only
        // paints when the hit belongs to this terrain.
        if (Physics.Raycast(playerCamera.ScreenPointToRay(Input.mousePosition), out RaycastHit hit, 1000f, placementLayerMask))
        {
            if (Input.GetMouseButtonDown(0))
            {
                if (hit.collider.GetComponent<Terrain>() == terrain || hit.collider.gameObject == terrain.gameObject)
                {
                    Vector3 point = hit.point; // world coords
                    PlaceAt(point);
                }
            }
            // Normal'ın tam üstünde dursun diye çok küçük bir offset (opsiyonel)
            Vector3 offset = hit.normal * 0.1f;
            TransparetnIndicator.transform.position = hit.point + offset;

            // Yüzeye göre hizalama
            Quaternion alignToNormal = Quaternion.FromToRotation(Vector3.up, hit.normal);
            TransparetnIndicator.transform.rotation = alignToNormal * Quaternion.Euler(0f, TransparetnIndicator.transform.eulerAngles.y, 0f);

            // Normal'e dik düzlem içinde kameraya bak
            Vector3 toCam = playerCamera.transform.position - hit.point;
            Vector3 toCamPlanar = Vector3.ProjectOnPlane(toCam, hit.normal);
            // When the camera looks straight down the normal, the planar direction collapses to
            // zero and LookRotation would have no forward, so the camera's up, which then lies in
            // the surface, is used instead.
            if (toCamPlanar.sqrMagnitude < 0.0001f) // kamera tam üste baktıysa
                toCamPlanar = playerCamera.transform.up;

            // Forward lies in the surface plane pointing toward the camera and up follows the
            // normal, so the indicator sits flush on slopes and turns to face the player.
            TransparetnIndicator.transform.rotation =
            Quaternion.LookRotation(toCamPlanar.normalized, hit.normal);
        }
    }

    void PlaceAt(Vector3 worldPoint)
    {
        if (triggered) return;

        // Tree positions and detail lookups use 0..1 coordinates across the terrain, so the hit is
        // made relative to the terrain origin and divided by its size; x 250 on a 500-wide terrain
        // at the origin gives 0.5.
        Vector3 terrainPos = worldPoint - terrain.transform.position;
        float normX = Mathf.Clamp01(terrainPos.x / runtimeData.size.x);
        float normZ = Mathf.Clamp01(terrainPos.z / runtimeData.size.z);

        if (currentMode == PaintMode.Tree0 || currentMode == PaintMode.Tree1)
        {
            int slot = (currentMode == PaintMode.Tree0) ? 0 : 1;
            int prototypeIndex = treePrototypeIndices[slot];
            if (prototypeIndex < 0)
            {
                Debug.LogWarning("Seçili ağaç slotu için prefab atanmadı veya prototype index bulunamadı.");
                return;
            }

            int added = AddTrees(prototypeIndex, slot, normX, normZ, treesPerClick);
            placedCount += added;
        }
        else if (currentMode == PaintMode.Grass0 || currentMode == PaintMode.Grass1)
        {
            int slot = (currentMode == PaintMode.Grass0) ? 0 : 1;
            int detailLayerIndex = grassDetailIndices[slot];
            if (detailLayerIndex < 0)
            {
                Debug.LogWarning("Seçili çimen slotu için texture atanmadı veya detail index bulunamadı.");
                return;
            }

            int addedDetails = AddGrass(detailLayerIndex, slot, normX, normZ, grassPerClick);
            placedCount += addedDetails; // (ağaçlarla toplam sayımın tek sayaç olmasını isterseniz bu satırı kaldırın)
        }

        // A click in a slot with no prototype returns before reaching this check, so it adds
        // nothing to the count.
        if (!triggered && placedCount >= triggerThreshold)
        {
            triggered = true;
            // The quest is removed before listeners run.
            QuestManager.Instance.RemoveQuest(myQuest);
            OnThresholdReached?.Invoke();
            Debug.Log("Trigger reached: placedCount=" + placedCount);
        }
    }

    // ---------- trees: per-slot scale range ----------
    int AddTrees(int prototypeIndex, int slot, float normX, float normZ, int count)
    {
        // The terrain's tree array is replaced as a whole, so the existing instances are copied
        // into a list with room for the new ones and written back once.
        TreeInstance[] old = runtimeData.treeInstances;
        List<TreeInstance> list = new List<TreeInstance>(old.Length + count);
        list.AddRange(old);

        int added = 0;
        // safe per-slot scale range; fallback to defaults
        Vector2 scaleRange = (treeScaleRange != null && treeScaleRange.Length > slot) ? treeScaleRange[slot] : new Vector2(0.8f, 1.4f);
        // Min and Max let a range be entered either way round.
        float rangeMin = Mathf.Min(scaleRange.x, scaleRange.y);
        float rangeMax = Mathf.Max(scaleRange.x, scaleRange.y);

        for (int i = 0; i < count; i++)
        {
            // Random offset within placeRadius metres on each axis, converted to normalized units,
            // so trees scatter in a square; radius 3 on a 500 m terrain gives up to ±0.006.
            float u = (Random.value * 2f - 1f) * (placeRadius / runtimeData.size.x);
            float v = (Random.value * 2f - 1f) * (placeRadius / runtimeData.size.z);
            float nx = Mathf.Clamp01(normX + u);
            float nz = Mathf.Clamp01(normZ + v);

            float sampleH = runtimeData.GetInterpolatedHeight(nx, nz);
            // TreeInstance.position is normalized, so the surface height in metres is divided by
            // the terrain's height size to seat the tree on the ground.
            float normHeight = sampleH / runtimeData.size.y;

            // One value drives both width and height, keeping the prefab's proportions.
            float scale = Random.Range(rangeMin, rangeMax);

            TreeInstance ti = new TreeInstance();
            ti.position = new Vector3(nx, normHeight, nz);
            ti.prototypeIndex = prototypeIndex;
            ti.widthScale = scale;
            ti.heightScale = scale;
            ti.color = Color.white;
            ti.lightmapColor = Color.white;

            list.Add(ti);
            added++;
        }

        runtimeData.treeInstances = list.ToArray();
        return added;
    }

    // ---------- grass / details: per-slot width & height ranges ----------
    int AddGrass(int detailLayerIndex, int slot, float normX, float normZ, int count)
    {
        int w = runtimeData.detailWidth;
        int h = runtimeData.detailHeight;

        // fix potential rounding error
        int centerX = Mathf.Clamp(Mathf.RoundToInt(normX * (w - 1)), 0, w - 1);
        int centerZ = Mathf.Clamp(Mathf.RoundToInt(normZ * (h - 1)), 0, h - 1);

        int regionSize = 5;
        int offset = regionSize / 2;
        // A 5 by 5 patch centred on that cell, shifted inward at the edges; centre 1 gives start
        // 0, and centre 1023 on a 1024 map gives start 1019.
        int startX = Mathf.Clamp(centerX - offset, 0, w - regionSize);
        int startZ = Mathf.Clamp(centerZ - offset, 0, h - regionSize);

        // The returned array is indexed [z, x], hence map[ly, lx] below.
        int[,] map = runtimeData.GetDetailLayer(startX, startZ, regionSize, regionSize, detailLayerIndex);

        int added = 0;
        for (int i = 0; i < count; i++)
        {
            int lx = Random.Range(0, regionSize);
            int ly = Random.Range(0, regionSize);
            int current = map[ly, lx];
            // Each step raises one random cell by one, capped at 64. Cells can repeat, and added
            // counts every step even when a cell is already at the cap, so it always equals count.
            int next = Mathf.Min(current + 1, 64);
            map[ly, lx] = next;
            added++;
        }

        runtimeData.SetDetailLayer(startX, startZ, detailLayerIndex, map);
        return added;
    }

    // ---------- prototype setup: trees ----------
    void EnsureTreePrototypes()
    {
        // Starts from the existing prototypes so indices already used by placed trees stay valid;
        // a prefab already present is reused rather than added again.
        List<TreePrototype> protos = new List<TreePrototype>(runtimeData.treePrototypes ?? new TreePrototype[0]);

        for (int i = 0; i < treePrefabsForKeys.Length; i++)
        {
            GameObject prefab = treePrefabsForKeys[i];
            if (prefab == null) { treePrototypeIndices[i] = -1; continue; }

            int existing = protos.FindIndex(p => p.prefab == prefab);
            if (existing >= 0)
            {
                treePrototypeIndices[i] = existing;
                continue;
            }

            TreePrototype tp = new TreePrototype();
            tp.prefab = prefab;
            protos.Add(tp);
            // The new prototype is the last element, so its index is the count minus one.
            treePrototypeIndices[i] = protos.Count - 1;
        }

        runtimeData.treePrototypes = protos.ToArray();
    }

    // ---------- prototype setup: grass with slot-specific ranges ----------
    void EnsureGrassPrototypes()
    {
        // Follows the same pattern as the tree setup, matching detail prototypes by texture.
        List<DetailPrototype> protos = new List<DetailPrototype>(runtimeData.detailPrototypes ?? new DetailPrototype[0]);

        for (int i = 0; i < grassTexturesForKeys.Length; i++)
        {
            Texture2D tex = grassTexturesForKeys[i];
            if (tex == null) { grassDetailIndices[i] = -1; continue; }

            int existing = protos.FindIndex(d => d.prototypeTexture == tex);
            if (existing >= 0)
            {
                grassDetailIndices[i] = existing;
                continue;
            }

            // safe get width/height ranges for this slot
            Vector2 wRange = (grassWidthRange != null && grassWidthRange.Length > i) ? grassWidthRange[i] : new Vector2(0.6f, 1.2f);
            Vector2 hRange = (grassHeightRange != null && grassHeightRange.Length > i) ? grassHeightRange[i] : new Vector2(0.6f, 1.2f);

            float minW = Mathf.Min(wRange.x, wRange.y);
            float maxW = Mathf.Max(wRange.x, wRange.y);
            float minH = Mathf.Min(hRange.x, hRange.y);
            float maxH = Mathf.Max(hRange.x, hRange.y);

            var dp = new DetailPrototype();
            dp.prototypeTexture = tex;
            // The slot's width and height ranges in metres set the size range of the rendered
            // grass blades.
            dp.renderMode = DetailRenderMode.Grass;
            dp.minWidth = minW; dp.maxWidth = maxW;
            dp.minHeight = minH; dp.maxHeight = maxH;
            dp.noiseSpread = 0.1f;

            protos.Add(dp);
            grassDetailIndices[i] = protos.Count - 1;
        }

        runtimeData.detailPrototypes = protos.ToArray();
    }
}

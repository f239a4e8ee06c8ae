using UnityEngine;
using UnityEngine.Splines;
using Unity.Mathematics;

/// <summary>
/// Moves the object along one spline of a container at a constant world-space speed, looping or
/// stopping at the end.
/// </summary>
public class ButterflyPath : MonoBehaviour
{
    [Header("Spline")]
    public SplineContainer splineContainer; // SplineContainer on scene
    [Tooltip("Hangi spline index'ini takip edeceksiniz (container içinde birden fazla spline varsa).")]
    public int splineIndex = 0;

    [Header("Movement")]
    [Tooltip("Birim/saniye (world units/s).")]
    public float speed = 5f;       // world units per second
    public bool loop = true;      // finish --> go to begin

    [Header("Orientation & Offset")]
    public bool alignToTangent = true;
    public Vector3 offset = Vector3.zero;

    // internal
    private float travelledDistance = 0f;  // how far have i travelled?
    private float splineLength = 1f;
    public bool recalcLengthIfNeeded = false;

    void Start()
    {
        if (splineContainer == null)
        {
            Debug.LogWarning("[SplineFollower] SplineContainer atanmadı.");
            enabled = false;
            return;
        }

        // Guards the division below against a zero-length spline.
        splineLength = Mathf.Max(0.0001f, GetSplineLength());

        // Overrides the Inspector speed with a random 1–3 so butterflies drift out of step.
        speed=UnityEngine.Random.Range(1f,3f);
    }

    void Update()
    {
        if (splineContainer == null) return;

        // optionally recalc in case spline changed at runtime
        if (recalcLengthIfNeeded)
        {
            splineLength = Mathf.Max(0.0001f, GetSplineLength());
        }

        // move a distance
        travelledDistance += speed * Time.deltaTime;

        if (loop)
        {
            // Looping wraps the distance, e.g. 12 on a 10-unit spline becomes 2.
            travelledDistance = Mathf.Repeat(travelledDistance, splineLength);
        }
        else
        {
            travelledDistance = Mathf.Clamp(travelledDistance, 0f, splineLength);
        }

        // Evaluate takes a 0–1 parameter; distance over length, e.g. 2 of 10 gives 0.2.
        float normalized = splineLength > 0 ? travelledDistance / splineLength : 0f;

        float3 pos3 = default;
        float3 tangent3 = default;
        float3 upVector = default;
        bool ok = false;

        // Evaluate the spline at the given index
        try
        {
            // Tries the indexed overload and falls back to the container's default spline if it
            // throws.
            ok = splineContainer.Evaluate(splineIndex, normalized, out pos3, out tangent3, out upVector);
        }
        catch (System.Exception)
        {
            // fallback: use version without index
            ok = splineContainer.Evaluate( normalized, out pos3, out tangent3, out upVector);
        }

        if (!ok) return;

        // convert to Vector3 for Transform
        Vector3 worldPos = new Vector3(pos3.x, pos3.y, pos3.z);
        Vector3 tangent = new Vector3(tangent3.x, tangent3.y, tangent3.z);
        Vector3 upv = new Vector3(upVector.x, upVector.y, upVector.z);

        // set position (+ optional offset)
        transform.position = worldPos + offset;

        // optional rotation alignment
        if (alignToTangent && tangent.sqrMagnitude > 1e-6f)
        {
            Quaternion look = Quaternion.LookRotation(tangent.normalized, upv.normalized);
    
            // When aligned, the offset is applied in the butterfly's local frame, so it turns with
            // the path.
            transform.position = worldPos + look*offset;
            transform.rotation = look;

        }
    }

    float GetSplineLength()
    {
        try
        {

            return splineContainer.CalculateLength(splineIndex);
        }
        catch
        {
            // fallback: use single-spline approach
            var s = splineContainer.Spline;
            if (s != null) return s.GetLength();
            return 1f;
        }
    }

    // optional helper to reset position to start
    public void ResetDistanceToStart()
    {
        travelledDistance = 0f;
    }
}

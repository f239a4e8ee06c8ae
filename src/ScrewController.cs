/*
 * Places a screw into one of several slots. While dragged, it turns toward the nearest free slot.
 * When dropped close enough, it claims that slot and glides in. When clicked, it claims the
 * nearest free slot at any distance and screws itself in with a spin. Each slot must carry a
 * ScrewPlaceHolder whose isFull flag reserves it. After each placement the screw reports to
 * ScrewPlacementController and spawns a score popup.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ScrewController : MonoBehaviour
{
    [Header("Placement Settings")]
    [Tooltip("Vidanın bir yuvaya yerleşmesi için gereken maksimum mesafe.")]
    public float ignoreDistance = 0.5f;
    [Tooltip("Sürükleme sırasında vidanın yuvaya doğru dönme hızı.")]
    public float rotationLerpSpeed = 5f;
    [Tooltip("Yerleşme animasyonunun hızı.")]
    public float placementSpeed = 8f;
    [Tooltip("Yerleşme sırasında vidanın ne kadar aşağı ineceğinin mesafesi.")]
    public float downwardOffset = 0.1f;

    [Tooltip("Vida yuvalarının (Transform) listesi. Vida bu noktalara yerleşmeye çalışacak.")]
    public List<Transform> ScrewPlacementAreas;
    public Camera CurrentCam;

    [Space]
    public int GainedScore = 10;
    [SerializeField] private ScrewPlacementController controller;
    private Transform nearestArea;
    [SerializeField] private bool isPlacing = false;
    public bool isPlaced = false;
    void Start()
    {
        if (CurrentCam == null)
        {
            CurrentCam = Camera.main;
        }
    }

    public void MatchRotationWithProximit()
    {
        // Yerleşme animasyonu devam ediyorsa rotasyonu manuel olarak değiştirme 
        if (isPlacing || ScrewPlacementAreas == null || ScrewPlacementAreas.Count == 0) return;

        Transform closestArea = null;

        // Full slots are skipped, so the screw only turns toward slots it could still take.
        FindNearestPlacementArea();

        if (nearestArea != null)
        {
            closestArea = nearestArea;

            float distance = Vector3.Distance(transform.position, closestArea.position);
            // Influence falls from 1 at the slot to 0 at ignoreDistance. With ignoreDistance 0.5
            // and a screw 0.2 away, 1 - 0.4 = 0.6, so the rotation moves 60% of the way each
            // frame. At 0.5 or more it does not change.
            float influence = Mathf.Clamp01(1f - (distance / ignoreDistance));

            transform.rotation = Quaternion.Slerp(transform.rotation, closestArea.rotation, influence);
        }
    }

    // Vidayı bırakınca yapılacak kontrol:
    public void TryPlaceScrew()
    {
        if (isPlacing || ScrewPlacementAreas == null || ScrewPlacementAreas.Count == 0) return;

        FindNearestPlacementArea();

        // Needs a free slot strictly inside ignoreDistance; otherwise the drop does nothing and
        // the screw stays where it was released.
        if (nearestArea != null && !nearestArea.GetComponent<ScrewPlaceHolder>().isFull && Vector3.Distance(transform.position, nearestArea.position) < ignoreDistance)
        {
            // The slot is marked full before the animation starts, so other screws skip it at
            // once.
            nearestArea.GetComponent<ScrewPlaceHolder>().isFull = true;
            StartCoroutine(PlaceScrewAnimation(nearestArea));
        }
    }

    private void FindNearestPlacementArea()
    {
        // If every slot is full, nearestArea ends up null and callers skip placement.
        float minDistance = float.MaxValue;
        Transform closestArea = null;

        foreach (var area in ScrewPlacementAreas)
        {
            float distance = Vector3.Distance(transform.position, area.position);
            if (distance < minDistance && !area.GetComponent<ScrewPlaceHolder>().isFull)
            {
                minDistance = distance;
                closestArea = area;
            }
        }
        nearestArea = closestArea;
    }

    // SADECE YUKARIDAN SAĞLAM YUVAYA YERLEŞTİRME ANİMASYONU
    private IEnumerator PlaceScrewAnimation(Transform targetArea)
    {
        isPlacing = true;

        Rigidbody vidaRb = GetComponent<Rigidbody>();
        if (vidaRb != null) 
        { 
            vidaRb.isKinematic = true;
            // The collider becomes a trigger only when a Rigidbody exists, and in that case the
            // object must have a BoxCollider.
            gameObject.GetComponent<BoxCollider>().isTrigger=true;
        }

        // YUKARIDAN/YANDAN aşağıya doğru hareket eden nihai hedef pozisyon ve dönüş
        Vector3 targetPosition = targetArea.position - targetArea.up * downwardOffset;
        Quaternion targetRotation = targetArea.rotation;

        // Lerp by deltaTime * placementSpeed covers a fixed share of the remaining gap each frame,
        // about 8/60 ≈ 13% at 60 fps, so the motion slows near the end. The 0.01 threshold ends
        // the loop, and the values are then snapped.
        while (Vector3.Distance(transform.position, targetPosition) > 0.01f)
        {
            // Animasyon tamamen düz ve dikey hizada ilerler
            transform.position = Vector3.Lerp(transform.position, targetPosition, Time.deltaTime * placementSpeed);

            // Açı zaten kesilmiş olduğu için sadece ufak oynamaları düzeltecek
            transform.rotation = Quaternion.Lerp(transform.rotation, targetRotation, Time.deltaTime * placementSpeed);
            yield return null;
        }

        // Durdurma
        transform.position = targetPosition;
        transform.rotation = targetRotation;
        Debug.Log($"{gameObject.name} yuvaya yerleşti: {targetArea.name}");
        isPlaced = true;
        // Called after isPlaced is set, since the controller checks isPlaced on every screw.
        controller.IDONE();
        FloatingScoreManager.Instance.SpawnScoreEffect(transform.position, GainedScore, CurrentCam);
    }

    // ŞIK VE GERÇEKÇİ DİKEY VİDALAMA ANİMASYONU
    private IEnumerator PlaceScrewAnimationNew(Transform targetArea)
    {
        isPlacing = true;

        Rigidbody vidaRb = GetComponent<Rigidbody>();
        if (vidaRb != null) 
        {
            vidaRb.isKinematic = true; // Artık vidaya fizik hesaplatmıyoruz, manuel transform kullanacağız
        }

        // (İsteğe bağlı: Eğer vidanın diğer şeylerle çarpışmasını olmasını istemiyorsan collider'ı trigger yapabilirsin)
        Collider vidaCol = GetComponent<Collider>();
        if (vidaCol != null)
        {
            vidaCol.isTrigger = true;
        }

        Vector3 holeEntrance = targetArea.position; // Deliğin girişi
        Quaternion targetRotation = targetArea.rotation;

        // 1. ADIM: Vida tam açılmadan uçup gitmesin diye önce deliğin hemen üstüne gider (Hıza göre)
        while (Vector3.Distance(transform.position, holeEntrance) > 0.05f)
        {
            // MoveTowards gives a constant speed of placementSpeed units per second, 8 by default,
            // instead of a share of the remaining gap.
            transform.position = Vector3.MoveTowards(transform.position, holeEntrance, Time.deltaTime * placementSpeed);
            transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, Time.deltaTime * placementSpeed);
            yield return null;
        }

        transform.position = holeEntrance;
        transform.rotation = targetRotation;

        // 2. ADIM: Hedef derinliğe gömülme işlemi (Sadece Y yukarı/aşağı ekseninde + Çok Yavaş)
        Vector3 finalPosition = targetArea.position - (targetArea.up * downwardOffset);

        while (Vector3.Distance(transform.position, finalPosition) > 0.001f)
        {
            // Sinking runs at a tenth of placementSpeed, 0.8 units per second with the defaults. A
            // 0.1 downwardOffset therefore takes about 0.125 s while the screw spins at 1000
            // degrees per second about its local up, roughly 125 degrees in total.
            transform.position = Vector3.MoveTowards(transform.position, finalPosition, Time.deltaTime * placementSpeed * 0.1f);
            transform.Rotate(Vector3.up, 1000 * Time.deltaTime, Space.Self);
            yield return null;
        }

        // Nihai durdurma
        transform.position = finalPosition;
        // Snapping to the slot's rotation undoes the spin.
        transform.rotation = targetRotation;

        Debug.Log($"{gameObject.name} yuvaya başarıyla vidalandı: {targetArea.name}");
        isPlaced = true;
        controller.IDONE();
        // The score popup is skipped when no FloatingScoreManager instance exists.
        if (FloatingScoreManager.Instance != null)
        {
            FloatingScoreManager.Instance.SpawnScoreEffect(transform.position, GainedScore, CurrentCam);
        }
    }

    // Programatik olarak (Klikleme) yuvaya yerleştirme:
    public void AutoPlace()
    {
        // Eğer zaten animasyon varsa veya yerleştiyse tekrar tetikleme
        if (isPlacing || isPlaced || ScrewPlacementAreas == null || ScrewPlacementAreas.Count == 0) return;

        // No distance limit applies here, so a click places the screw in the nearest free slot
        // wherever the screw is.
        FindNearestPlacementArea();
        
        if (nearestArea != null && !nearestArea.GetComponent<ScrewPlaceHolder>().isFull)
        {
            nearestArea.GetComponent<ScrewPlaceHolder>().isFull = true;
            StartCoroutine(PlaceScrewAnimationNew(nearestArea));
        }
        else
        {
            Debug.Log("Uygun boş bir yuva bulunamadı!");
        }
    }

    public bool GetIsPlaved()
    {
        return isPlaced;
    }
}

/*
 * Eases one object toward a target transform's position and rotation, but only after movement has
 * been armed, and then reports arrival once. SetTarget picks the target and disarms movement.
 * SetNeedBurst re-arms it and also marks that arrival should hand control back to the player.
 */
using UnityEngine;

public class CameraLerpTransform : MonoBehaviour
{
    [Range(0f, 1f)]
    public float MovementSpeed = 0.05f;
    [Range(0f, 1f)]
    public float RotationSpeed = 0.05f;

    public Transform TargetObject;
    public Transform TargetPoint;
    public UnityEngine.Events.UnityEvent OnTargetReachedEvent;
    /// <summary>
    /// Latches on arrival so that the event and the player swap run once per target. SetTarget and
    /// SetNeedBurst both clear it.
    /// </summary>
    private bool OnTargetReached = false;

    public bool NeedBurst = false;
    /// <summary>
    /// Only SetNeedBurst sets this, and nothing in this class clears it.
    /// </summary>
    private bool ReturnToPlayer = false;

    [SerializeField] GameObject Player;
    [SerializeField] GameObject GameField;

    private void Update()
    {
        // Hedef yoksa veya NeedBurst false ise işlem yapma
        if (TargetPoint == null || !NeedBurst)
            return;

        // Eğer hedef henüz ulaşılmadıysa, pozisyonunu ve rotasyonunu hedefe doğru yumuşak bir şekilde değiştir
        if (!OnTargetReached)
        {
            // Each frame covers a fixed fraction of the remaining gap, so the approach slows as it
            // closes: at 0.05, a 10-unit gap shrinks by a factor of 0.95 per frame and drops under
            // 0.01 after about 135 frames.
            TargetObject.transform.position = Vector3.Lerp(
                TargetObject.transform.position,
                TargetPoint.position,
                MovementSpeed
            );

            TargetObject.transform.rotation = Quaternion.Lerp(
                TargetObject.transform.rotation,
                TargetPoint.rotation,
                RotationSpeed
            );
        }

        // Pozisyon hedefe yaklaştığını tespit edip OnTargetReached'ı aktif hale getiriyoruz.
        if (Vector3.Distance(TargetObject.transform.position, TargetPoint.position) < 0.01f && !OnTargetReached)
        {
            // Arrival is judged by position alone, so the rotation can still be short of
            // TargetPoint's when this runs.
            Debug.Log(TargetObject.gameObject.name + " isimli nesne hedefe ulaştı!");

            OnTargetReached = true;
            
            if(ReturnToPlayer && OnTargetReached)
            {
                Player.SetActive(true);
                GameField.SetActive(false);
                Cursor.lockState = CursorLockMode.Locked;
            }
            // Fires after the player swap, so listeners already see Player active.
            OnTargetReachedEvent.Invoke();
        }
    }

    public void SetTarget(Transform target)
    {
        TargetPoint = target;
        OnTargetReached = false;
        // Movement waits until SetNeedBurst(true) is called after this.
        NeedBurst = false;

        // Hedef change edildiğinde NeedBurst'i false'la başlatıyoruz; 
        // sadece SetNeedBurst ile ilerlemeye başlayacağız.
    }

    public void SetNeedBurst(bool needBurst)
    {
        NeedBurst = needBurst;
        OnTargetReached = false;
        ReturnToPlayer = true;
    }
}

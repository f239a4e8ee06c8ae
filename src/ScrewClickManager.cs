using UnityEngine;

/// <summary>
/// On a single click, this sends a screw that is not yet placed straight into the nearest free
/// slot, with no dragging.
/// </summary>
public class ScrewClickManager : MonoBehaviour
{
    [Header("Ayarlar")]
    [Tooltip("Hangi layer'daki objelere tıklanabilsin? (Default ise Everything seçebilirsin)")]
    public LayerMask clickLayer;

    private Camera mainCam;

    void Start()
    {
        mainCam = Camera.main;
    }

    void Update()
    {
        // Tıklama algılama (sadece tıklandığı anda bir kere çalışsın)
        if (Input.GetMouseButtonDown(0))
        {
            DetectScrewClick();
        }
    }

    void DetectScrewClick()
    {
        // Ekranın tam üzerinden kameraya doğru ışın (ray) gönder
        Ray ray = mainCam.ScreenPointToRay(Input.mousePosition);

        // Işının çarptığı objeyi bul
        if (Physics.Raycast(ray, out RaycastHit hit, 100f, clickLayer))
        {
            // Only a ScrewController on the hit collider's own object is found, not one on a
            // parent.
            ScrewController screw = hit.collider.GetComponent<ScrewController>();

            if (screw != null && !screw.GetIsPlaved())
            {
                screw.AutoPlace();  
            }
        }
    }
}

/*
 * When this object is disabled, resets the hover scale of every HoverHandler found under it. Start
 * replaces the serialized list with the children found at startup.
 */
using UnityEngine;

public class HoverMenuController : MonoBehaviour
{
    [SerializeField]
    private HoverHandler[] hoverHandlers;

    private void Start()
    {
        hoverHandlers = GetComponentsInChildren<HoverHandler>();
    }

    private void OnDisable()
    {
        foreach (HoverHandler hoverHandler in hoverHandlers)
        {
            hoverHandler.ResetToBase();
        }
        Debug.Log("[HoverMenuController] Menü devre dışı bırakıldı, tüm hover animasyonları sıfırlandı.");
    }
}

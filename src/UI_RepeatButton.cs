using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// Fires onHold once on press and then every repeatInterval seconds until the pointer is released.
/// </summary>
public class UI_RepeatButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public UnityEvent onHold = new UnityEvent();
    [SerializeField] private float repeatInterval = 0.1f;

    private bool isHeld;
    private float timer;

    private void Update()
    {
        if (!isHeld)
            return;

        timer -= Time.deltaTime;
        if (timer <= 0f)
        {
            onHold.Invoke();
            timer = repeatInterval;
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        isHeld = true;
        onHold.Invoke();
        timer = repeatInterval;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        isHeld = false;
    }

    /// <summary>
    /// A button hidden while held gets no pointer up, so the hold ends here instead.
    /// </summary>
    private void OnDisable()
    {
        isHeld = false;
    }
}

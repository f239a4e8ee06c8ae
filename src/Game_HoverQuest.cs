/*
 * Eases a UI element's scale up while the pointer is over it and back to its starting scale when
 * the pointer leaves. A single stored coroutine handle makes sure only one scale animation runs at
 * a time; each new request stops the old one first.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Game_HoverQuest : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    [Header("Hover Settings")]
    public Vector2 hoverScale = new Vector2(1.1f, 1.1f); 
    public float animationDuration = 0.2f; 

    private Vector3 originalScale; 
    private RectTransform rectTransform;
    private Coroutine scaleCoroutine; 

    private void Start()
    {
        rectTransform = GetComponent<RectTransform>();
        if (rectTransform != null)
        {
            // RectTransform derives from Transform, so both branches read the same localScale;
            // this becomes the base for every later animation.
            originalScale = rectTransform.localScale;
        }
        else
        {
            originalScale = transform.localScale; 
        }
    }

    // farenea girince
    public void OnPointerEnter(PointerEventData eventData)
    {
        if (scaleCoroutine != null)
        {
            // Stopping the running animation keeps two coroutines from writing the scale at once.
            StopCoroutine(scaleCoroutine);
        }

        // Only x and y are multiplied; with a base of (1,1,1) and the default hover (1.1,1.1), the
        // target is (1.1,1.1,1).
        Vector3 targetScale = new Vector3(originalScale.x * hoverScale.x, originalScale.y * hoverScale.y, originalScale.z);
        scaleCoroutine = StartCoroutine(ScaleTo(targetScale));
    }

    // farenea çıkınca
    public void OnPointerExit(PointerEventData eventData)
    {
        if (scaleCoroutine != null)
        {
            StopCoroutine(scaleCoroutine);
        }

        scaleCoroutine = StartCoroutine(ScaleTo(originalScale));
    }

    /// <summary>
    /// Stops any running scale and snaps back to the Start scale, e.g. when the menu is hidden.
    /// </summary>
    public void ResetToBase()
    {
        if (scaleCoroutine != null)
        {
            StopCoroutine(scaleCoroutine);
            scaleCoroutine = null;
        }

        transform.localScale = originalScale;
    }

    // Scale animasyonu için coroutine
    private IEnumerator ScaleTo(Vector3 targetScale)
    {
        // Starting from the current scale, not the base, lets a reversal midway continue smoothly
        // from where the element is.
        Vector3 startScale = transform.localScale;
        float elapsedTime = 0f;

        while (elapsedTime < animationDuration)
        {
            // Scaled time means the animation does not advance while Time.timeScale is 0.
            elapsedTime += Time.deltaTime;
            float t = elapsedTime / animationDuration;
            t = Mathf.SmoothStep(0f, 1f, t); // pürüzsüz interpolasyon            
            transform.localScale = Vector3.Lerp(startScale, targetScale, t);
            yield return null;
        }
        // Ensures the exact target is reached, including when animationDuration is 0 or less and
        // the loop never runs.
        transform.localScale = targetScale;
        scaleCoroutine = null;
    }
}

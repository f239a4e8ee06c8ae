/*
 * Shows an interact message on a panel for a set time, then fades it out and hides it. The static
 * Instance holds a single controller. Start caches the panel's text and CanvasGroup. Both show
 * methods run one shared hide coroutine, tracked in _hideCoroutine.
 */
using System.Collections;
using TMPro;
using UnityEngine;

public class UIController : MonoBehaviour
{
    [Header("Components")]
    [SerializeField]
    private GameObject interactMessagePanel;
    private TextMeshProUGUI textComponent;
    private CanvasGroup canvasGroup;

    [Header("Settings")]
    [SerializeField]
    private float messageDisplayDuration = 2f;
    [SerializeField]
    private float messageFadeDuration = 0.5f;

    private Coroutine _hideCoroutine;

    public static UIController Instance { get; private set; }
    /// <summary>
    /// A duplicate destroys its whole GameObject, so the first instance stays registered.
    /// </summary>
    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            return;
        }
        Destroy(gameObject);
    }

    void Start()
    {
        textComponent = interactMessagePanel.GetComponentInChildren<TextMeshProUGUI>();
        canvasGroup = interactMessagePanel.GetComponent<CanvasGroup>();
        if (canvasGroup == null)
        {
            canvasGroup = interactMessagePanel.AddComponent<CanvasGroup>();
        }
        interactMessagePanel.SetActive(false);
    }

    /// <summary>
    /// Ignored while a message is showing or fading, so the first message stays until it hides.
    /// </summary>
    public void ShowMessage(string message)
    {
        if (_hideCoroutine != null)
        {
            return;
        }
        interactMessagePanel.SetActive(true);
        canvasGroup.alpha = 1f;
        textComponent.text = message;
        _hideCoroutine = StartCoroutine(HideMessageAfterDelay());
    }

    /// <summary>
    /// Replaces any current message and restarts the hide timer.
    /// </summary>
    public void ForceShowMessage(string message)
    {
        if (_hideCoroutine != null)
        {
            StopCoroutine(_hideCoroutine);
            _hideCoroutine = null;
        }
        interactMessagePanel.SetActive(true);
        canvasGroup.alpha = 1f;
        textComponent.text = message;
        _hideCoroutine = StartCoroutine(HideMessageAfterDelay());
    }

    private IEnumerator HideMessageAfterDelay()
    {
        yield return new WaitForSeconds(messageDisplayDuration);
        float elapsed = 0f;
        // With the defaults, the panel stays opaque for 2 seconds, then alpha falls from 1 to 0
        // over 0.5 seconds. Lerp clamps any overshoot of elapsed to 0.
        while (elapsed < messageFadeDuration)
        {
            elapsed += Time.deltaTime;
            canvasGroup.alpha = Mathf.Lerp(1f, 0f, elapsed / messageFadeDuration);
            yield return null;
        }
        interactMessagePanel.SetActive(false);
        // Clearing this lets ShowMessage accept the next message.
        _hideCoroutine = null;
    }
}

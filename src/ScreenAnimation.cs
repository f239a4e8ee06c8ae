/*
 * Slides a UI panel between an off-screen start position and an end position with a DOTween tween,
 * toggled by a key, by buttons or from the context menu. Awake places the start position to the
 * left of the screen, caches both anchored positions and closes the panel. Every open or close
 * raises OnOpen or OnClose as the tween begins, not when it finishes.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class ScreenAnimation : MonoBehaviour
{
    [Tooltip("Eğer boş bırakırsan StartPos, bu nesnenin kendi RectTransform'ı olarak alınır.")]
    public RectTransform StartPos;
    public RectTransform EndPos;
    public float Duration = 0.5f;
    public Ease TweenEase = Ease.OutCubic;

    private RectTransform _rect;
    private Vector2 _startAnchoredPos;
    private Vector2 _endAnchoredPos;

    private bool isOpen;
    [Tooltip("Animasyonu Startlamak için gereken key")]
    [SerializeField]
    private KeyCode Key;

    public event System.Action OnOpen;
    public event System.Action OnClose;

    void Awake()
    {
        _rect = GetComponent<RectTransform>();

        if (StartPos == null)
        {
            // With no StartPos, the panel's own RectTransform is used, so the next line moves the
            // panel itself off-screen.
            StartPos = _rect;
        }

        // Places the start point one screen width to the left; on a 1920-wide screen this is
        // (-1920, 0) in anchored units.
        StartPos.anchoredPosition = new Vector3(-Screen.width, 0,0);
        _startAnchoredPos = StartPos.anchoredPosition;

        if (EndPos != null)
        {
            // The end position is read only once, so moving EndPos afterwards has no effect.
            _endAnchoredPos = EndPos.anchoredPosition;
        }
        // Starts the panel closed, which also raises OnClose once at startup.
        SetClose();
    }
    private void Update()
    {
        // This uses the legacy Input manager; pressing the key toggles between open and closed.
        if (Input.GetKeyDown(Key))
        {
            OpenClose();
        }
    }
    public void OpenClose()
    {
        isOpen = !isOpen;
        if (isOpen)
        {
            SetOpen();
        }
        else
        {
            SetClose();
        }
    }
    /// <summary>
    /// Toggles exactly as OpenClose does, for use from a mobile button.
    /// </summary>
    public void MobileOpen_Close()
    {
        isOpen = !isOpen;
        if (isOpen)
        {
            SetOpen();
        }
        else
        {
            SetClose();
        }
    }
    [ContextMenu("Open")]
    public void SetOpen()
    {
        if (EndPos == null)
        {
            Debug.LogWarning("ScreenAnimation.SetOpen: EndPos atanmadı.");
            return;
        }

        // A new tween is started on each call, and it moves the panel's own rect, not StartPos or
        // EndPos.
        _rect.DOAnchorPos(_endAnchoredPos, Duration).SetEase(TweenEase);
        isOpen = true;
        OnOpen?.Invoke();
    }

    [ContextMenu("Close")]
    public void SetClose()
    {
        if (StartPos == null)
        {
            Debug.LogWarning("ScreenAnimation.SetClose: StartPos atanmadı.");
            return;
        }

        _rect.DOAnchorPos(_startAnchoredPos, Duration).SetEase(TweenEase);
        isOpen = false;
        OnClose?.Invoke();
    }
    public void ExitGame()
    {
        Application.Quit();
    }
    public void GoToMainMenu()
    {
        // Loads the scene named "MainMenu" by name, so it must be included in the build settings.
        UnityEngine.SceneManagement.SceneManager.LoadScene("MainMenu");
    }
}

using DG.Tweening;
using TMPro;
using UnityEngine;

/// <summary>
/// Scene singleton that floats a "+amount" text up the canvas for each reward, adds the amount to
/// the score and shows the score text.
/// </summary>
public class FloatingScoreManager : MonoBehaviour
{
    public static FloatingScoreManager Instance { get; private set; }

    [Header("Canvas")]
    [SerializeField] private RectTransform canvasRect;
    [SerializeField] private TextMeshProUGUI scoreEffectPrefab;
    [SerializeField] private TextMeshProUGUI scoreText;

    [Header("Animation")]
    [SerializeField] private float floatDistance = 100f;
    [SerializeField] private float floatDuration = 1f;

    private void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Projects the world point through the given camera onto the canvas, then spawns the effect
    /// there.
    /// </summary>
    public void SpawnScoreEffect(Vector3 worldPosition, int amount, Camera cam)
    {
        Vector3 screenPoint = cam.WorldToScreenPoint(worldPosition);
        RectTransformUtility.ScreenPointToLocalPointInRectangle(canvasRect, screenPoint, null, out Vector2 localPoint);
        SpawnScoreEffectFromCanvas(localPoint, amount);
    }

    public void SpawnScoreEffectFromCanvas(Vector2 anchoredPosition, int amount)
    {
        TextMeshProUGUI effect = Instantiate(scoreEffectPrefab, canvasRect);
        effect.text = "+" + amount;
        effect.rectTransform.anchoredPosition = anchoredPosition;
        effect.rectTransform.DOAnchorPos(anchoredPosition + Vector2.up * floatDistance, floatDuration).OnComplete(() => Destroy(effect.gameObject));

        // The score is added at once, not when the text lands, so a scene load right after the
        // reward does not lose it.
        GameManager.Instance.AddScore(amount);
    }

    public void UpdateScoreText(string score)
    {
        scoreText.text = score;
    }
}

/*
 * Spins the object around its own up axis every frame, while a DOTween loop moves it to pointA,
 * then to pointB, and repeats for as long as it exists.
 */
using UnityEngine;
using DG.Tweening;

public class Rotator : MonoBehaviour
{
    [Header("Hareket Noktaları")]
    public Transform pointA;
    public Transform pointB;

    [Header("Dönme Ayarları")]
    public float rotationSpeed = 90f; // derece/saniye
    public float moveDuration = 2f;

    void Start()
    {
        MoveBetweenPoints();
    }

    void Update()
    {
        // Kendi ekseninde sürekli döndür
        transform.Rotate(Vector3.up, rotationSpeed * Time.deltaTime);
    }

    void MoveBetweenPoints()
    {
        transform.DOMove(pointA.position, moveDuration).OnComplete(() =>
        {
            // Each completed pair of moves calls MoveBetweenPoints again, so the cycle of A then B
            // repeats without end.
            transform.DOMove(pointB.position, moveDuration).OnComplete(MoveBetweenPoints);
        });
    }
}

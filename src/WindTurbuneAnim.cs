/*
 * Moves the turbine to PlacementPos over one second with a DOTween ease. When that move completes,
 * it starts an endless coroutine that spins the blades around their X angle at rotationSpeed
 * degrees per second.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;

public class WindTurbuneAnim : MonoBehaviour
{
    [SerializeField] private Transform windTurbineBlades; // Kanatlar
    [SerializeField] private float rotationSpeed = 100f; // Döndürme hızı
    [SerializeField] Transform PlacementPos;

    void Start()
    {
        Placement();
    }

    private void AnimateWindTurbine()
    {
        StartCoroutine(RotateBlades());
    }

    private IEnumerator RotateBlades()
    {
        // The spin starts from the blades' current X angle. The angle keeps growing without
        // wrapping, and Quaternion.Euler accepts any value.
        float bladeAngle = windTurbineBlades.eulerAngles.x;
        while (true)
        {
            bladeAngle += rotationSpeed * Time.deltaTime;
            // Y and Z are fixed, so any other world tilt of the blades is overwritten each frame.
            windTurbineBlades.rotation = Quaternion.Euler(bladeAngle, -90, 90);
            yield return null;
        }
    }

    private void Placement()
    {
        transform.DOMove(PlacementPos.position,1f).SetEase(Ease.InOutSine).OnComplete(AnimateWindTurbine);
    }
}

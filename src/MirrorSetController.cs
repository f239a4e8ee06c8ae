/*
 * Keeps a mirror camera rendering only while a Player-tagged collider is inside this trigger.
 */
using System.Collections;
using UnityEngine;

public class MirrorSetController : MonoBehaviour
{
    [SerializeField]
    private Camera mirrorCamera;
    

    private void Start()
    {
        mirrorCamera = GetComponent<Camera>();
        StartCoroutine(LazyStart());
    }

    IEnumerator LazyStart()
    {
        // Disabling waits 0.1 s, and if the player enters within that window this still turns the
        // camera off.
        yield return new WaitForSeconds(0.1f);
        mirrorCamera.enabled = false;
    }
    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            mirrorCamera.enabled = true;
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            mirrorCamera.enabled = false;
        }
    }
}

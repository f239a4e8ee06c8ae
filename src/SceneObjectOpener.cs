/*
 * Activates each object in LoadableObjects from a coroutine started in Start, after waiting for
 * the end of four frames.
 */
using System.Collections;
using UnityEngine;

public class SceneObjectOpener : MonoBehaviour
{
    [SerializeField]
    GameObject[] LoadableObjects;

    // Start is called before the first frame update
    void Start()
    {
       StartCoroutine(LoadObject());
    }

    IEnumerator LoadObject()
    {
        // The four end-of-frame waits place the activation four frames after Start.
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        foreach(GameObject loadable in LoadableObjects)
        {
            loadable.SetActive(true);
        }
    }


}

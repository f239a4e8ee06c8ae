/*
 * Makes the Button on this object call SetHelp on the PathController singleton when clicked. It
 * binds after three end-of-frame waits on each enable and unbinds on disable, so enable cycles
 * leave one listener.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class MobilePathBinding : MonoBehaviour
{
    private Button path;

    private void OnEnable()
    {
        StartCoroutine(DelayedBind());
    }

    private void OnDisable()
    {
        if (path != null)
        {
            path.onClick.RemoveListener(Interact);
        }
    }

    private IEnumerator DelayedBind()
    {
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        path = GetComponent<Button>();

        path.onClick.AddListener(Interact);
    }

    private void Interact()
    {
        PathController.Instance.SetHelp();
    }
}

/*
 * Makes the Button on this object toggle the scene's first ScreenAnimation when clicked. Each
 * enable binds the listener, and each disable removes it, so repeated enables do not stack
 * handlers.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MobileMenuInputBinding : MonoBehaviour
{
    private ScreenAnimation menuAnim;
    private Button menu;

    private void OnEnable()
    {
        StartCoroutine(DelayedBind());
    }

    private void OnDisable()
    {
        if (menu != null)
        {
            menu.onClick.RemoveListener(Menu);
        }
    }

    /// <summary>
    /// The lookup and binding run only after three end-of-frame waits.
    /// </summary>
    private IEnumerator DelayedBind()
    {
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        menuAnim = FindFirstObjectByType<ScreenAnimation>();
        menu = GetComponent<Button>();

        menu.onClick.AddListener(Menu);
    }

    private void Menu()
    {
        menuAnim.OpenClose();
    }
}

/*
 * At startup, shows the login panel when no nickname is stored, or the intro panel otherwise;
 * exactly one of the two is left active.
 */
using UnityEngine;

public class OpenSelection : MonoBehaviour
{
    [SerializeField]
    private GameObject LoginPanel;
    [SerializeField]
    private GameObject IntroPanel;

    void Start()
    {
        if (string.IsNullOrEmpty(NickNameHolder.Instance.NickName))
        {
            LoginPanel.SetActive(true);
            IntroPanel.SetActive(false);
        }
        else 
        {
            LoginPanel.SetActive(false);
            IntroPanel.SetActive(true);
        }
    }

}

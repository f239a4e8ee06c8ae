/*
 * Plays a panel's open and close animations by firing Animator triggers, from other scripts or the
 * Inspector context menu.
 */
using UnityEngine;

public class PanelController_EnergyQuest : MonoBehaviour
{
    private Animator animator;

    private void Start()
    {
        animator = GetComponent<Animator>();
    }

    [ContextMenu("Open Panel")]
    public void OpenPanel()
    {
        animator.SetTrigger("SetOpen");
    }

    [ContextMenu("PanelClose")]
    public void ClosePanel()
    {      
       animator.SetTrigger("SetClose");
    }
}

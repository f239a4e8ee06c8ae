/*
 * Sets the Animator's "Moveing" bool from two Inspector context-menu commands, and Start replaces
 * any assigned anim with this object's Animator.
 */
using UnityEngine;

public class beeAnimTest : MonoBehaviour
{

    public Animator anim;
    void Start()
    {
        anim = GetComponent<Animator>();
        
    }

    [ContextMenu("TriggerFly")]
    public void TriggerFly()
    {
        anim.SetBool("Moveing" , true);

    }
    [ContextMenu("TriggerIdle")]
    
    public void TriggerIdle()
    {
        anim.SetBool("Moveing" , false);
    }
}

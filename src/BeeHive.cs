/*
 * Links a hive to the single bee among its children and tells the shared controller when that bee
 * is free. The bee's idle event marks it free and asks for a waiting flower; SendBeeTo marks it
 * busy.
 */
using UnityEngine;

public class BeeHive : MonoBehaviour
{
    public bool myBeeIsFree { get;private set; } = true;
    private BeeBehavior myBee;


    private void OnEnable()
    {
        myBee = GetComponentInChildren<BeeBehavior>();
        myBee.hive = transform;
        myBee.OnIdleStateAction += HandleBeeIdle;
        HandleBeeIdle();
        BeeHiveController.Instance.RegisterHive(this);
    }
    private void OnDisable()
    {
        myBee.OnIdleStateAction -= HandleBeeIdle;
        BeeHiveController.Instance.UnregisterHive(this);
    }

    private void HandleBeeIdle()
    {
        myBeeIsFree=true;
        BeeHiveController.Instance.CheckFlower(this);
    }
    public void SendBeeTo(Transform target)
    {
        myBee.SetTarget(target);
        myBeeIsFree = false;
    }
    
}

/*
 * Each frame eases this object's rotation toward facing the player, either fully or on one chosen
 * Euler axis while the other two keep their current values. Each step slerps with t = deltaTime ×
 * 5, so at 60 fps about 8% of the remaining angle is covered per frame.
 */
using UnityEngine;

public class LookAtPlayer : MonoBehaviour
{
    public Transform player;
    public enum LookAtMode { X, Y, Z, All }
    public LookAtMode lookAtMode = LookAtMode.All;
    void Update()
    {
        switch (lookAtMode)
        {
            case LookAtMode.X:
                LookAtModeX();
                break;
            case LookAtMode.Y:
                LookAtModeY();
                break;
            case LookAtMode.Z:
                LookAtModeZ();
                break;
            case LookAtMode.All:
                LookAtModeAll();
                break;
            default:
                break;
        }
    }

    void LookAtModeX()
    {
        // This is the full facing rotation toward the player; only its x angle, the pitch, is kept
        // below.
        Quaternion targetRotation = Quaternion.LookRotation((player.position - transform.position).normalized);


        // Rebuilding the rotation from Euler angles keeps the current y and z, so only pitch
        // changes.
        targetRotation = Quaternion.Euler(targetRotation.eulerAngles.x, transform.eulerAngles.y, transform.eulerAngles.z);
        transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, Time.deltaTime * 5f);
    }

    void LookAtModeY()
    {
        Quaternion targetRotation = Quaternion.LookRotation((player.position - transform.position).normalized);
        targetRotation = Quaternion.Euler(transform.eulerAngles.x, targetRotation.eulerAngles.y , transform.eulerAngles.z);


        transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, Time.deltaTime * 5f);
    }
    void LookAtModeZ()
    {
        Quaternion targetRotation = Quaternion.LookRotation((player.position - transform.position).normalized);
        targetRotation = Quaternion.Euler(transform.eulerAngles.x, transform.eulerAngles.y, targetRotation.eulerAngles.z);

        transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, Time.deltaTime * 5f);
    }
    void LookAtModeAll()
    {
        // No axis is locked here, so the object pitches and yaws toward the player, and
        // LookRotation's default up keeps roll at zero.
        Quaternion targetRotation = Quaternion.LookRotation((player.position - transform.position).normalized);

        transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, Time.deltaTime * 5f);
    }



}

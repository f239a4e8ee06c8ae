// Stand-in for Invector's vThirdPersonCamera (global namespace, as the game names it): the follow
// camera; it keeps its distance setting for reading.
using UnityEngine;

public partial class vThirdPersonCamera : MonoBehaviour
{
    public float defaultDistance = 2.5f;
}

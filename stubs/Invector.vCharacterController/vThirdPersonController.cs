// Stand-in for Invector's vThirdPersonController and vThirdPersonInput: the player's character
// controller and its input; nothing moves here, a jump is recorded for reading.
using UnityEngine;

namespace Invector.vCharacterController
{
    public partial class vThirdPersonController : MonoBehaviour
    {
        public bool forceStop;
        public bool isJumping { get; protected set; }
        public virtual void Jump()
        {
            if (forceStop || !isActiveAndEnabled) return;
            isJumping = true;
        }
    }

    public partial class vThirdPersonInput : MonoBehaviour
    {
        public vThirdPersonController cc;
        public virtual void MobileJumpPush()
        {
            if (cc == null) cc = GetComponent<vThirdPersonController>();
            if (cc != null && enabled) cc.Jump();
        }
    }
}

// Stand-in for UnityEngine.InputSystem.InputAction and its CallbackContext: the host builds the context
// that the input system would pass to a PlayerInput event, e.g. new InputAction.CallbackContext(InputActionPhase.Performed).
namespace UnityEngine.InputSystem
{
    public enum InputActionPhase { Disabled, Waiting, Started, Performed, Canceled }

    public sealed partial class InputAction
    {
        public struct CallbackContext
        {
            /// <summary>Host: a context in the given phase.</summary>
            public CallbackContext(InputActionPhase phase) { this.phase = phase; }
            public InputActionPhase phase { get; }
            public bool performed => phase == InputActionPhase.Performed;
        }
    }
}

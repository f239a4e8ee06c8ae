// Stand-in for UnityEditor.Events.UnityEventTools: the host wires persistent UnityEvent calls as a scene file holds them.
using UnityEngine.Events;

namespace UnityEditor.Events
{
    /// <summary>Wires persistent calls as the Inspector (or a scene file) does; the host uses this to build a scene.</summary>
    public static class UnityEventTools
    {
        public static void AddPersistentListener(UnityEvent unityEvent, UnityAction call) => unityEvent.AddPersistent(call, null);
        public static void AddIntPersistentListener(UnityEventBase unityEvent, UnityAction<int> call, int argument) => unityEvent.AddPersistent(call, new object[] { argument });
        public static void AddFloatPersistentListener(UnityEventBase unityEvent, UnityAction<float> call, float argument) => unityEvent.AddPersistent(call, new object[] { argument });
        public static void AddBoolPersistentListener(UnityEventBase unityEvent, UnityAction<bool> call, bool argument) => unityEvent.AddPersistent(call, new object[] { argument });
        public static void AddObjectPersistentListener<T>(UnityEventBase unityEvent, UnityAction<T> call, T argument) where T : UnityEngine.Object => unityEvent.AddPersistent(call, new object[] { argument });
    }
}

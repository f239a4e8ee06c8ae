// Stand-in for UnityEngine.ResourceManagement.AsyncOperations.AsyncOperationHandle<T>: the handle of
// work that the stand-ins finish at once; a coroutine can yield it.
using System.Collections;

namespace UnityEngine.ResourceManagement.AsyncOperations
{
    public struct AsyncOperationHandle<TObject> : IEnumerator
    {
        public bool IsDone => true;
        object IEnumerator.Current => null;
        bool IEnumerator.MoveNext() => !IsDone;
        void IEnumerator.Reset() { }
    }
}

// Stand-in for UnityEngine.Resources: nothing is loaded from disk, so unloading unused assets is done at once.
namespace UnityEngine
{
    public static partial class Resources
    {
        public static AsyncOperation UnloadUnusedAssets()
        {
            var op = new AsyncOperation();
            op.Complete();
            return op;
        }
    }
}

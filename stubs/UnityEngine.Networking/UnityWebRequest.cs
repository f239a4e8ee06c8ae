// Stand-in for the UnityEngine.Networking namespace: src imports it but calls nothing in it, so it holds
// only this placeholder type.
namespace UnityEngine.Networking
{
    public class UnityWebRequest { }
}

// Stand-in for UnityEngine.UIElements (UI Toolkit): src only imports the namespace; a UIDocument holds nothing.
namespace UnityEngine.UIElements
{
    public class UIDocument : MonoBehaviour { }
}

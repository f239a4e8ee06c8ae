// Stand-in for UnityEngine.SceneManagement.Scene: a handle into the scenes that SceneManager keeps
// (-1 is the DontDestroyOnLoad scene); its roots are the live root objects carrying that handle.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        readonly int m_Handle;
        internal Scene(int handle) { m_Handle = handle; }

        public int handle => m_Handle;
        public string name => SceneManager.NameOf(m_Handle);
        public string path => SceneManager.PathOf(m_Handle);
        public int buildIndex => SceneManager.BuildIndexOf(m_Handle);
        public bool isLoaded => SceneManager.IsLoaded(m_Handle);
        public bool IsValid() => SceneManager.IsLoaded(m_Handle);
        public int rootCount => Roots().Count();
        public GameObject[] GetRootGameObjects() => Roots().ToArray();
        IEnumerable<GameObject> Roots()
        {
            int h = m_Handle;
            return Engine.objects.Where(g => !g.destroyed && g.transform.parent == null && g.scene.m_Handle == h);
        }

        public static bool operator ==(Scene a, Scene b) => a.m_Handle == b.m_Handle;
        public static bool operator !=(Scene a, Scene b) => a.m_Handle != b.m_Handle;
        public override bool Equals(object o) => o is Scene s && s.m_Handle == m_Handle;
        public override int GetHashCode() => m_Handle;
    }
}

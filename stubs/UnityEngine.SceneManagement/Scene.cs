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

        public string name => SceneManager.NameOf(m_Handle);
        public int rootCount => Roots().Count();
        IEnumerable<GameObject> Roots()
        {
            int h = m_Handle;
            return Engine.objects.Where(g => !g.destroyed && g.transform.parent == null && g.scene.m_Handle == h);
        }
    }
}

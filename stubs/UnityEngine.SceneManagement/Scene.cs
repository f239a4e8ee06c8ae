namespace UnityEngine.SceneManagement { public struct Scene { internal int handle; internal Scene(int h) { handle = h; } } }

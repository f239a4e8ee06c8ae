// PLACEHOLDER, not a stand-in: the ui branch writes Texture, Texture2D and Sprite. Delete this file when merging stubs-ui.
namespace UnityEngine
{
    public class Texture : Object { }
    public class Texture2D : Texture { public int width, height; }
    public class Sprite : Object { }
}

// Stand-in for UnityEngine.Rendering: GraphicsSettings (no render pipeline unless the host sets one),
// RenderPipelineAsset and the graphics API enum.
namespace UnityEngine.Rendering
{
    public enum GraphicsDeviceType { Null, Direct3D11, Direct3D12, Vulkan, OpenGLCore, OpenGLES3, Metal }

    public abstract partial class RenderPipelineAsset : ScriptableObject { }

    public static partial class GraphicsSettings
    {
        public static RenderPipelineAsset defaultRenderPipeline { get; set; }
    }
}

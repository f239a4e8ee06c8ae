// Stand-in for UnityEngine.Rendering.Universal (URP): its pipeline asset, for GraphicsSettings.defaultRenderPipeline.
namespace UnityEngine.Rendering.Universal
{
    public partial class UniversalRenderPipelineAsset : RenderPipelineAsset { }
}

// Stand-in for the engine's standard-assets image-effect base (a renderer piece): keeps the material its effects set; draws nothing.
namespace UnityEngine
{
	[RequireComponent(typeof(Camera))]
	public class ImageEffectBase : MonoBehaviour
	{
		public Shader shader;
		Material material_;

		protected Material material
		{
			get
			{
				if (material_ == null) material_ = new Material(shader);
				return material_;
			}
		}
	}
}

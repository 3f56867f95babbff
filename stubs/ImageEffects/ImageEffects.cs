// Stand-in for UnityStandardAssets.ImageEffects (Unity Standard Assets): the camera effect components the scripts add, enable and remove; nothing is drawn.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
	public class ImageEffectBase : MonoBehaviour
	{
		public Shader shader;

		// like Unity's: an effect without a shader switches itself off
		protected virtual void Start()
		{
			// Unity's also turns off when the shader is unsupported; this stub does not.
			if (!shader)
				enabled = false;
		}
	}

	public class Grayscale : ImageEffectBase { }

	public class SepiaTone : ImageEffectBase { }

	public class MotionBlur : ImageEffectBase { }

	public class DepthOfFieldDeprecated : MonoBehaviour { }

	public class ScreenSpaceAmbientOcclusion : MonoBehaviour { }
}

// Stand-in for UnityEngine.QualitySettings and its enums (Unity engine): plain settings with Unity's defaults.
namespace UnityEngine {
	/// <summary>
	/// These fields only hold values; in Unity they follow the current quality level, and setting
	/// one changes rendering.
	/// </summary>
	public class QualitySettings {
		public static int pixelLightCount = 4;
		public static bool softParticles = true;
		public static int masterTextureLimit;
		public static AnisotropicFiltering anisotropicFiltering = AnisotropicFiltering.Enable;
		public static ShadowmaskMode shadowmaskMode = ShadowmaskMode.DistanceShadowmask;
		public static ShadowResolution shadowResolution = ShadowResolution.VeryHigh;
		public static ShadowQuality shadows = ShadowQuality.All;
		public static float shadowDistance = 150f;
		public static int shadowCascades = 4;
		public static BlendWeights blendWeights = BlendWeights.FourBones;
		public static int vSyncCount = 1;
		public static int antiAliasing = 2;
		public static float lodBias = 2f;
	}

	public enum AnisotropicFiltering { Disable = 0, Enable = 1 }
	public enum BlendWeights { OneBone = 1, TwoBones = 2, FourBones = 4 }
	public enum ShadowQuality { Disable = 0, HardOnly = 1, All = 2 }
	public enum ShadowResolution { Low = 0, Medium = 1, High = 2, VeryHigh = 3 }
	public enum ShadowmaskMode { Shadowmask = 0, DistanceShadowmask = 1 }
}

// Stand-in for UnityEngine.Graphics (Unity engine): Blit copies the source texture's pixels into the destination.
namespace UnityEngine {
	public class Graphics {
		// Unity runs mat's shader over the pixels; the stand-in has no shaders, so the pixels are copied (scaled to fit)
		public static void Blit(Texture source, RenderTexture dest, Material mat) {
			RenderTexture.active = dest;
			if(source == null || dest == null || source.width == 0 || source.height == 0) return;
			for(int y = 0; y < dest.height; y++)
				for(int x = 0; x < dest.width; x++)
					dest._gpu[y * dest.width + x] = source._gpu[(y * source.height / dest.height) * source.width + x * source.width / dest.width];
		}
	}
}

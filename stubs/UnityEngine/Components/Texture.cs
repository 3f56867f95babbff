// Stand-in for UnityEngine.Texture, Texture2D and RenderTexture (Unity engine): textures over real Color arrays.
// EncodeToJPG writes a binary PPM (P6) image, not a JPEG; LoadImage reads that same layout.
using System.Text;

namespace UnityEngine {
	public class Texture : Object {
		internal Color[] _gpu = new Color[0];   // what the graphics card holds: renders and Blit read and write it
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	public class Texture2D : Texture {
		Color[] _pixels = new Color[0];         // the CPU copy: ReadPixels and LoadImage write it, Apply uploads it
		public Texture2D() : this(0, 0, TextureFormat.RGBA32, true) { }
		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) {
			Resize(width, height);
		}

		void Resize(int w, int h) {
			width = w; height = h;
			_pixels = new Color[w * h];
			_gpu = new Color[w * h];
		}

		public void Apply() { _gpu = (Color[])_pixels.Clone(); }

		// copies the active RenderTexture's pixels (the screen when none is active: it is black here)
		public void ReadPixels(Rect source, int destX, int destY) {
			var rt = RenderTexture.active;
			for(int y = 0; y < (int)source.height; y++)
				for(int x = 0; x < (int)source.width; x++) {
					int sx = (int)source.x + x, sy = (int)source.y + y, dx = destX + x, dy = destY + y;
					if(dx < 0 || dy < 0 || dx >= width || dy >= height) continue;
					bool inside = rt != null && sx >= 0 && sy >= 0 && sx < rt.width && sy < rt.height;
					_pixels[dy * width + dx] = inside ? rt._gpu[sy * rt.width + sx] : Color.black;
				}
		}

		// PPM P6: "P6\n<w> <h>\n255\n" then RGB bytes, top row first (Unity's rows start at the bottom)
		public byte[] EncodeToJPG() {
			var head = Encoding.ASCII.GetBytes("P6\n" + width + " " + height + "\n255\n");
			var data = new byte[head.Length + width * height * 3];
			head.CopyTo(data, 0);
			int i = head.Length;
			for(int y = height - 1; y >= 0; y--)
				for(int x = 0; x < width; x++) {
					var c = _pixels[y * width + x];
					data[i++] = ToByte(c.r); data[i++] = ToByte(c.g); data[i++] = ToByte(c.b);
				}
			return data;
		}

		static byte ToByte(float f) { return (byte)Mathf.Clamp(Mathf.RoundToInt(f * 255f), 0, 255); }

		public bool LoadImage(byte[] data) {
			int pos = 0;
			string magic = Token(data, ref pos);
			if(magic != "P6" || !int.TryParse(Token(data, ref pos), out int w) || !int.TryParse(Token(data, ref pos), out int h)
				|| !int.TryParse(Token(data, ref pos), out int max) || data.Length < pos + 1 + w * h * 3) return false;
			pos++;
			Resize(w, h);
			for(int y = h - 1; y >= 0; y--)
				for(int x = 0; x < w; x++, pos += 3)
					_pixels[y * w + x] = new Color(data[pos] / (float)max, data[pos + 1] / (float)max, data[pos + 2] / (float)max, 1f);
			Apply();
			return true;
		}

		static string Token(byte[] data, ref int pos) {
			if(data == null) return null;
			while(pos < data.Length && char.IsWhiteSpace((char)data[pos])) pos++;
			int start = pos;
			while(pos < data.Length && !char.IsWhiteSpace((char)data[pos])) pos++;
			return Encoding.ASCII.GetString(data, start, pos - start);
		}
	}

	public class RenderTexture : Texture {
		public static RenderTexture active { get; set; }

		public RenderTexture() : this(256, 256, 24, RenderTextureFormat.ARGB32) { }
		public RenderTexture(int width, int height, int depth, RenderTextureFormat format) {
			this.width = width; this.height = height;
			_gpu = new Color[width * height];
		}
	}

	public enum TextureFormat { RGB24 = 3, RGBA32 = 4 }
	public enum RenderTextureFormat { ARGB32 = 0, BGRA32 = 20 }
}

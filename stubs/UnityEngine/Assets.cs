// Stand-in for Unity: assets read from folders. Resources is the Resources folder of the build
// output, an asset bundle is a folder of such files; the extension gives the kind of asset.
using System;
using System.IO;
using System.Text;
using StbImageSharp;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		public byte[] bytes { get; internal set; }

		public string text
		{
			get { return Encoding.UTF8.GetString(bytes); }
		}
	}

	public class Mesh : Object
	{
	}

	public class AudioClip : Object
	{
	}

	public enum TextureFormat
	{
		RGB24
	}

	// Real pixels, row 0 at the bottom as in Unity.
	public class Texture2D : Object
	{
		Color[] pixels;

		public int width { get; private set; }
		public int height { get; private set; }

		public Texture2D(int width, int height, TextureFormat format, bool mipChain)
		{
			this.width = width;
			this.height = height;
			pixels = new Color[width * height];
		}

		// Decodes a PNG or JPEG and takes its size.
		public bool LoadImage(byte[] data)
		{
			ImageResult image = ImageResult.FromMemory(data, ColorComponents.RedGreenBlueAlpha);
			width = image.Width;
			height = image.Height;
			pixels = new Color[width * height];
			for (int i = 0; i < pixels.Length; i++)
			{
				int source = 4 * ((height - 1 - i / width) * width + i % width);
				byte[] d = image.Data;
				pixels[i] = new Color(d[source] / 255f, d[source + 1] / 255f, d[source + 2] / 255f, d[source + 3] / 255f);
			}
			return true;
		}

		// Coordinates outside the texture repeat, as with Unity's default wrap mode.
		public Color GetPixel(int x, int y)
		{
			return pixels[((y % height + height) % height) * width + (x % width + width) % width];
		}

		public Color[] GetPixels()
		{
			return (Color[])pixels.Clone();
		}

		public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
		{
			CheckBlock(x, y, blockWidth, blockHeight);
			Color[] block = new Color[blockWidth * blockHeight];
			for (int row = 0; row < blockHeight; row++)
			{
				Array.Copy(pixels, (y + row) * width + x, block, row * blockWidth, blockWidth);
			}
			return block;
		}

		public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
		{
			CheckBlock(x, y, blockWidth, blockHeight);
			for (int row = 0; row < blockHeight; row++)
			{
				Array.Copy(colors, row * blockWidth, pixels, (y + row) * width + x, blockWidth);
			}
		}

		void CheckBlock(int x, int y, int blockWidth, int blockHeight)
		{
			if (x < 0 || y < 0 || x + blockWidth > width || y + blockHeight > height)
			{
				throw new ArgumentException("Texture rectangle is out of bounds");
			}
		}

		public void Apply()
		{
		}
	}

	public class ResourceRequest
	{
		public Object asset { get; internal set; }
	}

	public class AssetBundleRequest
	{
		public Object asset { get; internal set; }
	}

	public static class Resources
	{
		public static Object Load(string path)
		{
			return AssetFile.Read(Path.Combine(AppContext.BaseDirectory, "Resources"), path);
		}

		// Loads at once; the coroutine that yields the request resumes on the next frame.
		public static ResourceRequest LoadAsync(string path, Type type)
		{
			Object asset = Load(path);
			return new ResourceRequest { asset = type.IsInstanceOfType(asset) ? asset : null };
		}

		public static void UnloadUnusedAssets()
		{
		}
	}

	public class AssetBundle : Object
	{
		string folder;

		public static AssetBundle LoadFromFile(string path)
		{
			return Directory.Exists(path) ? new AssetBundle { folder = path } : null;
		}

		public Object LoadAsset(string name)
		{
			return AssetFile.Read(folder, name);
		}

		public AssetBundleRequest LoadAssetAsync(string name)
		{
			return new AssetBundleRequest { asset = LoadAsset(name) };
		}
	}

	static class AssetFile
	{
		// The file at folder/path with any extension, or null.
		public static Object Read(string folder, string path)
		{
			string dir = Path.Combine(folder, Path.GetDirectoryName(path));
			if (!Directory.Exists(dir))
			{
				return null;
			}
			foreach (string file in Directory.GetFiles(dir, Path.GetFileName(path) + ".*"))
			{
				Object asset;
				byte[] data = File.ReadAllBytes(file);
				switch (Path.GetExtension(file).ToLowerInvariant())
				{
					case ".png":
					case ".jpg":
						Texture2D texture = new Texture2D(1, 1, TextureFormat.RGB24, false);
						texture.LoadImage(data);
						asset = texture;
						break;
					case ".wav":
					case ".ogg":
						asset = new AudioClip();
						break;
					case ".obj":
						asset = new Mesh();
						break;
					default:
						asset = new TextAsset { bytes = data };
						break;
				}
				asset.name = Path.GetFileNameWithoutExtension(file);
				return asset;
			}
			return null;
		}
	}
}

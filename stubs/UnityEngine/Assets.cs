// Stand-in for the game engine's assets and Resources: not the engine. There is no art here, so
// Resources.Load hands back blank placeholders: a 128x128 readable texture for an image path, a
// silent clip for an audio path, a material for a material path and an empty GameObject (kept out
// of the scene, as a prefab is) for a prefab path. Texture2D holds real pixels; PNG encoding and
// decoding are handed on to the BigGustave package.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using BigGustave;

namespace UnityEngine
{
	public enum FilterMode { Point, Bilinear, Trilinear }

	public class Texture : Object
	{
		public virtual int width { get; protected set; }
		public virtual int height { get; protected set; }
		public FilterMode filterMode;
	}

	public class Texture2D : Texture
	{
		Color[] pixels;

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
			pixels = Enumerable.Repeat(Color.white, width * height).ToArray();
		}

		public Color GetPixel(int x, int y)
		{
			x = Mathf.Clamp(x, 0, width - 1);
			y = Mathf.Clamp(y, 0, height - 1);
			return pixels[y * width + x];
		}
		public Color[] GetPixels() { return (Color[])pixels.Clone(); }
		public void SetPixel(int x, int y, Color c)
		{
			if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = c;
		}
		public void SetPixels(Color[] colors) { Array.Copy(colors, pixels, pixels.Length); }
		public void Apply() { }
		public void Apply(bool updateMipmaps) { }

		/// <summary>Reads the screen into the texture; there is no renderer, so the screen is black.</summary>
		public void ReadPixels(Rect source, int destX, int destY)
		{
			for (int y = 0; y < (int)source.height; y++)
				for (int x = 0; x < (int)source.width; x++)
					SetPixel(destX + x, destY + y, Color.black);
		}

		static byte ToByte(float f) { return (byte)Mathf.RoundToInt(Mathf.Clamp01(f) * 255f); }

		/// <summary>PNG rows run top-down, texture rows bottom-up, as in the engine.</summary>
		public byte[] EncodeToPNG()
		{
			PngBuilder builder = PngBuilder.Create(width, height, true);
			for (int y = 0; y < height; y++)
				for (int x = 0; x < width; x++)
				{
					Color c = pixels[y * width + x];
					builder.SetPixel(new Pixel(ToByte(c.r), ToByte(c.g), ToByte(c.b), ToByte(c.a), false), x, height - 1 - y);
				}
			return builder.Save();
		}

		/// <summary>Replaces size and pixels with the PNG's; false when the data is no PNG.</summary>
		public bool LoadImage(byte[] data)
		{
			Png png;
			try { png = Png.Open(data); }
			catch (Exception) { return false; }
			width = png.Width;
			height = png.Height;
			pixels = new Color[width * height];
			for (int y = 0; y < height; y++)
				for (int x = 0; x < width; x++)
				{
					Pixel p = png.GetPixel(x, height - 1 - y);
					pixels[y * width + x] = new Color(p.R / 255f, p.G / 255f, p.B / 255f, p.A / 255f);
				}
			return true;
		}
	}

	public class Shader : Object
	{
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Material : Object
	{
		public Texture mainTexture;
		public Vector2 mainTextureOffset;
		public Color color = Color.white;
		public Shader shader;
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source) { mainTexture = source.mainTexture; color = source.color; shader = source.shader; }
	}

	public class Mesh : Object { }

	public class AnimationCurve { }

	public class AudioClip : Object { }



	public static class Resources
	{
		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
		static readonly Regex prefab = new Regex(@"^(Panels/|Spacebook/|Audios$|Avatars/CharacterCreator/|Avatars/\w+Avatar$|Avatars/AvatarColors/ColourPickerPanel$|AwayMissions/Tree)");

		public static Object Load(string path)
		{
			Object asset;
			if (!loaded.TryGetValue(path, out asset))
			{
				if (path.StartsWith("Audio/")) asset = new AudioClip();
				else if (path == "ProfilePictures/ProfilePic") asset = new Material((Shader)null);
				else if (prefab.IsMatch(path)) asset = new GameObject(path.Substring(path.LastIndexOf('/') + 1), true);
				else asset = new Texture2D(128, 128);
				if (asset.name == null) asset.name = path.Substring(path.LastIndexOf('/') + 1);
				loaded[path] = asset;
			}
			return asset;
		}

		public static void UnloadUnusedAssets() { }
	}
}

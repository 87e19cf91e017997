using UnityEngine;

/// <summary>
/// Texture helpers shared by all species.
/// </summary>
public class ProfilePicUtilities
{
	// Flip the incoming texture horizontally.
	public static Texture2D flipTexture(Texture2D tex)
	{
		// Create a new texture to render to.
		Texture2D target = new Texture2D(tex.width, tex.height);

		// Go through the texture and flip it horizontally.
		for (int x = 0; x < tex.width; x++)
		{
			for (int y = 0; y < tex.height; y++)
			{
				// Column x takes source column width-1-x; with width 128, column 0 takes 127 and
				// 127 takes 0.
				target.SetPixel(x, y, tex.GetPixel(tex.width - 1 - x, y));
			}
		}

		// Without Apply the written pixels are not uploaded, but EncodeToPNG reads the CPU copy
		// either way.
		target.Apply(false);
		return target;
	}
}

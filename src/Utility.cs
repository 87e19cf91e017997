using UnityEngine;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// Shared helpers: the save-file cipher, the audio volumes from the options window, the teletype
/// speed, list shuffling and screen capture.
/// </summary>
public static class Utility
{
	/// <summary>
	/// Seconds per teletyped character.
	/// </summary>
	public static float teletypeDelay = 0.02f;

	/// <summary>
	/// Volumes from 0 to 1, as the option sliders give them. They are read from PlayerPrefs once
	/// and written back by the Update methods.
	/// </summary>
	public static float musicVolume;
	public static float soundVolume;
	public static float voVolume;

	// Every key character is below 0x80, so XOR changes only the low seven bits of a character.
	// A surrogate stays a surrogate of the same kind, so the result is valid UTF-16 that survives
	// the UTF-8 round trip of the save files.
	private const string cipherKey = "Megalodon-9 Spacebook";

	static Utility()
	{
		musicVolume = PlayerPrefs.GetFloat("Music Volume", 0.6f);
		soundVolume = PlayerPrefs.GetFloat("Sound Volume", 1.0f);
		voVolume = PlayerPrefs.GetFloat("VO Volume", 1.0f);
	}

	/// <summary>
	/// XORs each character with a cycling key. The same operation undoes itself, so DecryptXML
	/// is its exact inverse. Plain XML put through DecryptXML comes out scrambled and will not
	/// parse.
	/// </summary>
	public static string EncryptXML(string text)
	{
		StringBuilder builder = new StringBuilder(text.Length);
		for (int i = 0; i < text.Length; i++)
		{
			builder.Append((char)(text[i] ^ cipherKey[i % cipherKey.Length]));
		}
		return builder.ToString();
	}

	public static string DecryptXML(string text)
	{
		return EncryptXML(text);
	}

	/// <summary>
	/// Stores and saves the music volume, and applies it to the background track now playing.
	/// </summary>
	public static void UpdateMusicVolume(float val)
	{
		musicVolume = val;
		PlayerPrefs.SetFloat("Music Volume", val);

		if (GameMain.Instance != null && GameMain.Instance.mainBackground != null)
		{
			GameMain.Instance.mainBackground.volume = val;
		}
	}

	/// <summary>
	/// Stores and saves the sound volume, which NGUI uses for the interface sounds it plays.
	/// </summary>
	public static void UpdateSoundVolume(float val)
	{
		soundVolume = val;
		PlayerPrefs.SetFloat("Sound Volume", val);

		NGUITools.soundVolume = val;
	}

	/// <summary>
	/// Stores and saves the voice-over volume, and applies it to every voice-over source.
	/// </summary>
	public static void UpdateVOVolume(float val)
	{
		voVolume = val;
		PlayerPrefs.SetFloat("VO Volume", val);

		if (GameMain.Instance != null && GameMain.Instance.VOMgr != null)
		{
			List<AudioSource> sources = GameMain.Instance.VOMgr.VOList;
			for (int i = 0; i < sources.Count; i++)
			{
				if (sources[i] != null)
					sources[i].volume = val;
			}
		}
	}

	/// <summary>
	/// Fisher-Yates shuffle of the list in place.
	/// </summary>
	public static void Shuffle<T>(IList<T> list)
	{
		for (int i = list.Count - 1; i > 0; i--)
		{
			int j = Random.Range(0, i + 1);
			T tmp = list[i];
			list[i] = list[j];
			list[j] = tmp;
		}
	}

	/// <summary>
	/// Copies the screen area r into a new readable texture. Call it after WaitForEndOfFrame.
	/// </summary>
	public static Texture2D Capture(Rect r)
	{
		Texture2D tex = new Texture2D((int)r.width, (int)r.height);
		tex.ReadPixels(r, 0, 0);
		tex.Apply();
		return tex;
	}
}

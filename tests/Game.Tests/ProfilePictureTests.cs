/*
 * Checks how NPC profile pictures are written to the save folder and read back. Generate writes a
 * picture, and LoadProfileTextureIntoMemory, run as a coroutine on GameMain, loads one or draws it
 * when the file is missing. A CreateProfilePic test checks that a layer's colour comes from the
 * palette.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class ProfilePictureTests
{
	[Fact]
	public void GeneratingAnNpcWritesItsPictureIntoTheSaveAndItLoadsBack()
	{
		GameMain main = Play.Load();
		UnityEngine.Random.seed = 2;
		NPC npc = new NPC { ID = 99 };

		npc.Generate(null, true);
		Assert.True(File.Exists(Play.SaveFile("ProfilePics/99.png")));

		// No frame is stepped before the assertions, so the texture is expected to be in place as
		// soon as the coroutine is started.
		main.StartCoroutine(npc.LoadProfileTextureIntoMemory(main.savefullpath));
		Assert.Equal(128, npc.characterPic.width);
		Assert.Equal(128, npc.characterPic.height);
		Assert.Same(npc.characterPic, npc.characterPicMat.mainTexture);
		// The picture file is closed once it is read, so it can be opened for sole use.
		new FileStream(Play.SaveFile("ProfilePics/99.png"), FileMode.Open, FileAccess.Read, FileShare.None).Dispose();
	}

	[Fact]
	public void AMissingPictureIsDrawnForEverySpeciesWhenLoaded()
	{
		GameMain main = Play.Load();
		UnityEngine.Random.seed = 4;
		// Species 99 is checked as well as 0 to 7, and the gender alternates with the species
		// number.
		foreach (int species in new[] { 0, 1, 2, 3, 4, 5, 6, 7, 99 })
		{
			NPC npc = new NPC { ID = 100 + species, SpeciesID = species, Gender = species % 2 };

			main.StartCoroutine(npc.LoadProfileTextureIntoMemory(main.savefullpath));
			Assert.True(File.Exists(Play.SaveFile("ProfilePics/" + npc.ID + ".png")), "species " + species);
			Assert.Equal(128, npc.characterPic.width);
		}
	}

	[Fact]
	public void ALayerTakesItsPaletteColourIntoThePicture()
	{
		Play.Load();
		Texture2D palette = (Texture2D)Resources.Load("Avatars/AvatarColors/maincolourstemp");
		Color[] original = palette.GetPixels();
		string path = Play.SaveFile("ProfilePics/cube");
		// The shared palette is filled with red and then restored in finally, whether or not
		// Generate passes.
		palette.SetPixels(Enumerable.Repeat(Color.red, original.Length).ToArray());
		try
		{
			Assert.True(new CreateProfilePic().Generate(path, 0.5f, 5));
		}
		finally
		{
			palette.SetPixels(original);
		}

		Texture2D picture = new Texture2D(1, 1);
		Assert.True(picture.LoadImage(File.ReadAllBytes(path + ".png")));
		// The centre pixel of the 128-pixel picture must be pure opaque red.
		Color centre = picture.GetPixel(64, 64);
		Assert.Equal(new[] { 1f, 0f, 0f, 1f }, new[] { centre.r, centre.g, centre.b, centre.a });
	}

	[Fact]
	public void ATemporaryCharacterLoadsItsOwnPictureNotTheCrewMembersWithItsID()
	{
		GameMain main = Play.Load();
		Texture2D small = new Texture2D(4, 4);
		// A 4 by 4 file under the temporary name, so a width of 4 proves that this file was read
		// and not a 128-pixel picture for ID 1.
		File.WriteAllBytes(Play.SaveFile("ProfilePics/1_tmp.png"), small.EncodeToPNG());
		NPC stranger = new NPC { ID = 1, isTmp = true };

		main.StartCoroutine(stranger.LoadProfileTextureIntoMemory(main.savefullpath));
		Assert.Equal(4, stranger.characterPic.width);
	}
}

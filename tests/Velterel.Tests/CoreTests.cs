/*
 * Gives each test an empty temporary data folder and reset engine through CoreRig, then checks
 * three things: user profiles survive a save and a reload, purchases open letters, tracing and
 * collection in packs, and localization reads a downloaded table and switches the alphabet along
 * with the language. CoreRig.Fresh runs in the test class constructor, and xUnit builds a new
 * instance for each test, so no test sees another's files or users. CoreRig also builds PNG bytes
 * and writes files into the folder that stands in for the web.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.StandIn;
using Velterel.Constants;
using Velterel.Model;
using Xunit;

/// <summary>Fresh data folder and model statics for the core tests.</summary>
internal static class CoreRig
{
	public static void Fresh()
	{
		// A GUID-named folder per call keeps files saved by one test from being loaded by the
		// next.
		Engine.DataFolder = Path.Combine(Path.GetTempPath(), "core-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(Engine.DataFolder);
		Engine.ResourcesFolder = Path.Combine(System.AppContext.BaseDirectory, "Resources");
		Engine.Reset();
		// The profiles live in a static list that Load appends to.
		((IUsersModel)new UsersModel()).GetUsers().Clear();
	}

	/// <summary>A PNG of the given size; pixel(x, y) counts rows from the bottom, as Texture2D does.</summary>
	public static byte[] Png(int width, int height, Func<int, int, Color32> pixel)
	{
		var data = new byte[width * height * 4];
		for (int y = 0; y < height; y++)
		{
			for (int x = 0; x < width; x++)
			{
				Color32 c = pixel(x, y);
				// Texture rows count from the bottom, but the buffer is written top row first, so
				// pixel row y goes to row height-1-y: with height 4, y = 0 lands at byte offset
				// (3*width + x)*4.
				new[] { c.r, c.g, c.b, c.a }.CopyTo(data, ((height - 1 - y) * width + x) * 4);
			}
		}
		var png = new MemoryStream();
		// RedGreenBlueAlpha matches the four bytes per pixel laid out above.
		new StbImageWriteSharp.ImageWriter().WritePng(data, width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, png);
		return png.ToArray();
	}

	/// <summary>Writes a file of the folder that stands in for the web: &lt;host&gt;/&lt;path&gt; of a URL.</summary>
	public static void Web(string path, byte[] content)
	{
		// A path such as "host/dir/file.png" becomes <web folder>/host/dir/file.png; its
		// directories are created first, because File.WriteAllBytes does not create them.
		var file = Path.Combine(Engine.WebFolder, path);
		Directory.CreateDirectory(Path.GetDirectoryName(file));
		File.WriteAllBytes(file, content);
	}

	public static void SaveUsers(params User[] users)
	{
		// The users go into the shared static list only long enough to be saved, and clearing it
		// afterwards means the next Load, which appends, yields each user only once.
		IUsersModel model = new UsersModel();
		model.GetUsers().AddRange(users);
		model.Save();
		model.GetUsers().Clear();
	}
}

public class CoreTests
{
	public CoreTests()
	{
		CoreRig.Fresh();
	}

	[Fact]
	public void UsersAreSavedToPlayerPrefsAndLoadedBack()
	{
		var ann = new User("Ann", 5, 2);
		ann.IncrementMinutesPlayed();
		ann.IncrementFinishedTimes(MiniGame.Clay);
		ann.IncrementPlayedTimes("Ñ");
		CoreRig.SaveUsers(ann, User.CreateDefaultUser());
		Engine.Reset();

		IUsersModel model = new UsersModel();
		model.Load();

		var users = model.GetUsers();
		Assert.Equal(2, users.Count);
		// One call to each increment gives counts of 1, and the "Ñ" key checks that a non-ASCII
		// letter survives the round trip.
		Assert.Equal(new object[] { "Ann", 5, 2, 0, 1, 1, 1 }, new object[] { users[0].Name, users[0].Age, users[0].ColorIndex,
			users[0].IsDefault, users[0].MinutesPlayed, users[0].FinishedTimesByMiniGame[MiniGame.Clay], users[0].PlayedTimesByLetter["Ñ"] });
		Assert.Equal(1, users[1].IsDefault);
	}

	[Fact]
	public void FirstFourLettersAreOpenAndEachPackOpensItsPart()
	{
		IPurchasesModel model = new PurchasesModel();
		model.Load();
		// Letters A to D start open with tracing, E does not, and nothing starts collected.
		Assert.True(PurchasesModel.IsLetterActived("D") && PurchasesModel.IsTraceEnabled("D"));
		Assert.False(PurchasesModel.IsLetterActived("E") || PurchasesModel.IsTraceEnabled("E") || PurchasesModel.IsCollected("A"));

		// The tracing pack opens tracing for every letter but opens no letter and collects
		// nothing.
		model.AddPurchase(Purchase.Type.TracingPack);
		Assert.True(PurchasesModel.IsAllTraceEnabled());
		Assert.False(PurchasesModel.IsLetterActived("E") || PurchasesModel.IsCollected("E"));

		model.AddPurchase(Purchase.Type.GamesPack);
		// Saving and then loading checks that both packs persist, not just the in-memory state.
		model.Save();
		model.Load();
		Assert.True(PurchasesModel.IsAllLetterActived() && PurchasesModel.IsAllCollected());
	}

	[Fact]
	public void LocalizationReadsTheDownloadedTableAndGivesUnknownIdsBack()
	{
		// One id with a column per language; the test expects French to read "fr" and SpanishLatam
		// to read "sp_2", the only value that ends in "!".
		File.WriteAllText(Path.Combine(Engine.DataFolder, "localization.json"),
			"{\"localization\":[{\"id\":\"Hello\",\"en_us\":\"Hello\",\"en_uk\":\"Hello\",\"po\":\"Olá\",\"ge\":\"Hallo\"," +
			"\"fr\":\"Bonjour\",\"sp_1\":\"Hola\",\"sp_2\":\"Hola!\",\"it\":\"Ciao\"}]}");

		((ILocalizationModel)new LocalizationModel()).Init(LocalizationLanguage.French);
		Assert.Equal("Bonjour", LocalizationModel.GetStringFor("Hello"));
		// An id missing from the table comes back unchanged.
		Assert.Equal("Unknown id", LocalizationModel.GetStringFor("Unknown id"));
		// Assert.Same checks that the alphabet reference itself is switched with the language, not
		// merely an equal copy.
		Assert.Same(Config.UsualAlphabet, Config.Alphabet);

		LocalizationModel.SetCurrentLanguage(LocalizationLanguage.SpanishLatam);
		Assert.Equal("Hola!", LocalizationModel.GetStringFor("Hello"));
		Assert.Equal("SPA_LAT", LocalizationModel.CurrentLanguageCode);
		Assert.Same(Config.SpanishAlphabet, Config.Alphabet);
	}
}

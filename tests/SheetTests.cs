/*
 * xUnit tests that play the game through the example's Scene, as a player typing commands would.
 * Each test that calls Scene.Open reloads the level, which clears GameObject.scene and rebuilds it
 * from the served folder. The tests then read back tiles, heard clips, icons, the camera and the
 * winning text. Static state such as AudioSource.played, Input.buttonDown and SheetDumper.music is
 * shared by all tests, so parallel runs are turned off.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class SheetTests
{
	private static readonly string build = Path.Combine(AppContext.BaseDirectory, "Build");

	/// <summary>
	/// Splits each line on backticks into fields; for Presenters.txt the code below reads field 0
	/// as the name, 1 as the class and 2 as the picture file.
	/// </summary>
	private static string[][] Lines(string file) => File.ReadLines(Path.Combine(build, file)).Select(line => line.Split('`')).ToArray();

	/// <summary>
	/// Start ran to its end: the loading text is cleared and every cell of the 9 by 3 sheet holds a tile.
	/// </summary>
	private static void AssertTheSheetIsWhole()
	{
		Assert.Equal("", GameObject.Find("Loading Text").GetComponent<TextMesh>().text);
		// This counts every child of the sheet, empty tiles included, while Scene.Tiles keeps only
		// the 12 that carry a BingoTile.
		Assert.Equal(9 * 3, GameObject.FindWithTag("GameController").transform.Cast<Transform>().Count());
	}

	[Fact]
	public void StartBuildsTheSheetFromTheAssetHost()
	{
		Scene.Open(build);
		// ToDictionary throws if a name appears twice, so the data files must keep their keys
		// unique.
		var presenters = Lines("Presenters.txt").ToDictionary(fields => fields[0]);
		var icons = Lines("Classes.txt").ToDictionary(fields => fields[0], fields => fields[1]);
		var rules = Lines("Rules.txt").Select(fields => (fields[0], fields[1])).ToList();
		AssertTheSheetIsWhole();
		var tiles = Scene.Tiles().ToList();
		Assert.Equal(new[] { 4, 4, 4 }, tiles.GroupBy(tile => tile.arrIndex.y).Select(row => row.Count()));
		foreach (var tile in tiles)
		{
			var text = tile.ruleText.GetComponent<TextMesh>().text;
			var name = tile.presText.GetComponent<TextMesh>().text;
			Assert.All(text.Split('\n'), line => Assert.InRange(line.Length, 1, 15));
			// Joining the wrapped lines back with spaces must give a rule exactly as Rules.txt
			// holds it for that presenter.
			Assert.Contains((name, text.Replace('\n', ' ')), rules);
			Assert.Equal(presenters[name][2], tile.avatarPic.GetComponent<Renderer>().material.mainTexture.name);
			Assert.Equal(icons[presenters[name][1]], tile.classPic.GetComponent<Renderer>().material.mainTexture.name);
		}
	}

	[Fact]
	public void ARuleThatCannotBeWrappedOrHasNoSeparatorIsDroppedAndTheSheetStillBuilds()
	{
		var folder = Directory.CreateTempSubdirectory().FullName;
		foreach (var file in Directory.GetFiles(build))
			File.Copy(file, Path.Combine(folder, Path.GetFileName(file)));
		// Keeps 11 good rules and adds one whose word is too long to wrap and one with no
		// backtick.
		File.WriteAllLines(Path.Combine(folder, "Rules.txt"), File.ReadLines(Path.Combine(build, "Rules.txt")).Take(11).Append("Ada`Says supercalifragilistic").Append("Ada says nothing"));
		Scene.Open(folder);
		AssertTheSheetIsWhole();
		// The two bad rules are never shown, so exactly 11 tiles get text.
		Assert.Equal(11, Scene.Tiles().Count(tile => tile.ruleText.GetComponent<TextMesh>().text != null));
	}

	[Fact]
	public void RuleTextWrapsAtWordsAndAnOverlongWordDropsIt()
	{
		var dumper = new GameObject().AddComponent<SheetDumper>();
		// At width 8, "stand up" is not kept on one line, so the break falls after "stand"; "up
		// now" is 6 characters and fits.
		Assert.Equal("stand\nup now", dumper.resolveTextSize("stand up now", 8));
		// "upwards" is 7 characters, longer than 5, so the whole text is dropped.
		Assert.Null(dumper.resolveTextSize("stand upwards now", 5));
	}

	/// <summary>
	/// Holds only the clips of the last frame, because Frame clears the list first.
	/// </summary>
	private static string[] Heard() => AudioSource.played.Select(sound => sound.clip.name).ToArray();

	private static string[] Play(string command, BingoTile tile)
	{
		Scene.Command($"{command} {tile.arrIndex.y} {tile.arrIndex.x}");
		return Heard();
	}

	private static string[] Click(BingoTile tile) => Play("click", tile);

	private static string Icon(string button) => GameObject.Find(button).GetComponent<Renderer>().material.mainTexture.name;

	/// <summary>
	/// Find skips inactive objects, and the winning text starts inactive under Winning.
	/// </summary>
	private static bool WinningTextShows() => GameObject.Find("Winning Text") != null;

	[Fact]
	public void TheFirstClickStampsATileAndLaterClicksDoNothing()
	{
		Scene.Open(build);
		var tile = Scene.Tiles().First();
		Assert.Equal(new[] { "hover", "tile complete", "down", "up" }, Click(tile));
		Assert.True(tile.stamp.active);
		// On the second click the cursor has not moved and the tile is already stamped, so only
		// "up" plays.
		Assert.Equal(new[] { "up" }, Click(tile));
	}

	[Fact]
	public void AnUnstampedTileLightsWhileHoveredAndSoundsOncePerEntry()
	{
		Scene.Open(build);
		var (first, second) = (Scene.Tiles().First(), Scene.Tiles().Last());
		Assert.Equal(new[] { "hover" }, Play("hover", first));
		Assert.True(first.lighty.active);
		// A repeated hover on the same tile is silent.
		Assert.Empty(Play("hover", first));
		Click(second);
		// Clicking another tile moves the cursor away, and OnMouseExit turns the first tile's
		// light off.
		Assert.False(first.lighty.active);
		Play("hover", first);
		Assert.Equal(new[] { "hover" }, Play("hover", second));
		// The second tile is stamped, so it sounds again on a new entry but does not light.
		Assert.False(second.lighty.active);
	}

	[Fact]
	public void EachFullRowRingsOnceAndTheFullSheetWinsOnce()
	{
		Scene.Open(build);
		foreach (var row in Scene.Tiles().GroupBy(tile => tile.arrIndex.y).ToList())
		{
			Assert.False(WinningTextShows());
			var heard = row.Select(Click).ToList();
			// Within each row, only the fourth click plays "row complete".
			Assert.Equal(new[] { 0, 0, 0, 1 }, heard.Select(sounds => sounds.Count(sound => sound == "row complete")));
		}
		Assert.Contains("game complete", Heard());
		Assert.True(WinningTextShows());
		Scene.Command("zoom");
		// Zooming after the win plays nothing.
		Assert.Empty(Heard());
	}

	[Fact]
	public void MusicToggleFlipsItsIconAndTheSharedFlag()
	{
		Scene.Open(build);
		Scene.Command("music");
		Assert.Equal(("music off", false), (Icon("music"), SheetDumper.music));
		Scene.Command("music");
		Assert.Equal(("music on", true), (Icon("music"), SheetDumper.music));
	}

	[Fact]
	public void WithSoundEffectsOffTheWholeGameIsSilent()
	{
		Scene.Open(build);
		Scene.Command("sfx");
		Assert.Equal("sound effects off", Icon("sfx"));
		var tiles = Scene.Tiles().ToList();
		Assert.All(tiles, tile => Assert.Empty(Click(tile)));
		Assert.True(WinningTextShows());
		Scene.Command("sfx");
		Assert.Equal("sound effects on", Icon("sfx"));
		// Tile 0 is already stamped, so only the hover and up clips return.
		Assert.Equal(new[] { "hover", "up" }, Click(tiles[0]));
	}

	[Fact]
	public void ZoomSwapsTheCameraBetweenItsStartAndTheCloseUp()
	{
		Scene.Open(build);
		var camera = Camera.main.transform;
		var start = (camera.position, camera.rotation);
		Scene.Command("zoom");
		Assert.Equal((new Vector3(0, 4, -47), Quaternion.identity), (camera.position, camera.rotation));
		Scene.Command("zoom");
		Assert.Equal(start, (camera.position, camera.rotation));
	}

	[Fact]
	public void RestartBringsAFreshSheet()
	{
		Scene.Open(build);
		var won = GameObject.FindWithTag("GameController");
		Scene.Tiles().ToList().ForEach(tile => Click(tile));
		Assert.True(WinningTextShows());
		Scene.Command("restart");
		Assert.NotSame(won, GameObject.FindWithTag("GameController"));
		// All 12 rule tiles of the new sheet start unstamped.
		Assert.Equal(12, Scene.Tiles().Count(tile => !tile.stamp.active));
		Assert.False(WinningTextShows());
	}

	[Fact]
	public void LinkOpensItsAddress()
	{
		Scene.Open(build);
		// The "opened" line comes first only if the click played no sound.
		Assert.StartsWith("opened: https://example.org/\n", Scene.Command("link"));
	}
}

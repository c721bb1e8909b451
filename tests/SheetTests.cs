using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class SheetTests
{
	private static readonly string build = Path.Combine(AppContext.BaseDirectory, "Build");

	private static string[][] Lines(string file) => File.ReadLines(Path.Combine(build, file)).Select(line => line.Split('`')).ToArray();

	[Fact]
	public void StartBuildsTheSheetFromTheAssetHost()
	{
		Scene.Open(build);
		var presenters = Lines("Presenters.txt").ToDictionary(fields => fields[0]);
		var icons = Lines("Classes.txt").ToDictionary(fields => fields[0], fields => fields[1]);
		var rules = Lines("Rules.txt").Select(fields => (fields[0], fields[1])).ToList();
		Assert.Equal("", GameObject.Find("Loading Text").GetComponent<TextMesh>().text);
		Assert.Equal(9 * 3, GameObject.FindWithTag("GameController").transform.Cast<Transform>().Count());
		var tiles = Scene.Tiles().ToList();
		Assert.Equal(new[] { 4, 4, 4 }, tiles.GroupBy(tile => tile.arrIndex.y).Select(row => row.Count()));
		foreach (var tile in tiles)
		{
			var text = tile.ruleText.GetComponent<TextMesh>().text;
			var name = tile.presText.GetComponent<TextMesh>().text;
			Assert.All(text.Split('\n'), line => Assert.InRange(line.Length, 1, 15));
			Assert.Contains((name, text.Replace('\n', ' ')), rules);
			Assert.Equal(presenters[name][2], tile.avatarPic.GetComponent<Renderer>().material.mainTexture.name);
			Assert.Equal(icons[presenters[name][1]], tile.classPic.GetComponent<Renderer>().material.mainTexture.name);
		}
	}

	[Fact]
	public void RuleTextWrapsAtWordsAndAnOverlongWordDropsIt()
	{
		var dumper = new GameObject().AddComponent<SheetDumper>();
		Assert.Equal("stand\nup now", dumper.resolveTextSize("stand up now", 8));
		Assert.Null(dumper.resolveTextSize("stand upwards now", 5));
	}
}

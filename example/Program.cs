// The start. It does Unity's part and no more: serves Build/ from the asset host stand-in, builds the
// scene's objects in code, runs Start and prints what a player would see.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using UnityEngine;

Scene.Open(Path.Combine(AppContext.BaseDirectory, "Build"));
Console.WriteLine(Scene.Show());

public static class Scene
{
	private static AssetHost host;

	/// <summary>
	/// Serves the folder as the asset host, points the scripts' requests at it and loads the level.
	/// </summary>
	public static void Open(string folder)
	{
		host ??= new AssetHost();
		host.folder = folder;
		HttpClient.DefaultProxy = new WebProxy(host.address);
		Application.buildLevel = Build;
		Application.LoadLevel(0);
	}

	/// <summary>
	/// The level's objects, as the scripts look them up, then Start on each active behaviour.
	/// </summary>
	private static void Build(int level)
	{
		var sheet = Make<AudioSource>("Sheet");
		sheet.tag = "GameController";
		var dumper = sheet.AddComponent<SheetDumper>();
		dumper.tile = Tile();
		dumper.emptyTile = Make<Renderer>("Empty Tile");
		(dumper.tileComplete, dumper.rowComplete, dumper.gameComplete) = (Clip("tile complete"), Clip("row complete"), Clip("game complete"));
		Make<TextMesh>("Loading Text");
		var camera = Make<Camera>("Main Camera");
		camera.tag = "MainCamera";
		camera.transform.position = new Vector3(0, 10, -100);
		camera.AddComponent<cameraZoom>();
		var winning = Make<WinningTextBehaviour>("Winning", camera);
		Make<TextMesh>("Winning Text", winning, false).GetComponent<TextMesh>().text = "BINGO! You win!";
		var music = Make<Renderer>("Music").AddComponent<MusicScript>();
		(music.On, music.Off, music.state) = (Icon("music on"), Icon("music off"), true);
		var sfx = Make<Renderer>("Sound Effects").AddComponent<SFXScript>();
		(sfx.On, sfx.Off, sfx.state) = (Icon("sound effects on"), Icon("sound effects off"), true);
		Make<restart>("Restart");
		Make<URLShooter>("Link").GetComponent<URLShooter>().URL = "https://example.org/";
		foreach (var gameObject in GameObject.scene.Where(o => o.activeInHierarchy).ToList())
			gameObject.SendMessage("Start");
	}

	/// <summary>
	/// The tile prefab: a child for each picture, text, the stamp and the light, and its three clips.
	/// </summary>
	private static GameObject Tile()
	{
		var tile = Make<AudioSource>("Tile");
		var bingoTile = tile.AddComponent<BingoTile>();
		bingoTile.avatarPic = Make<Renderer>("Avatar", tile);
		bingoTile.classPic = Make<Renderer>("Class Icon", tile);
		bingoTile.presText = Make<TextMesh>("Presenter", tile);
		bingoTile.ruleText = Make<TextMesh>("Rule", tile);
		bingoTile.stamp = Make<Renderer>("Stamp", tile, false);
		bingoTile.lighty = Make<Renderer>("Light", tile, false);
		(bingoTile.mouseH, bingoTile.mouseD, bingoTile.mouseU) = (Clip("hover"), Clip("down"), Clip("up"));
		return tile;
	}

	private static GameObject Make<T>(string name, GameObject parent = null, bool active = true) where T : Component, new()
	{
		var gameObject = new GameObject(name) { active = active };
		gameObject.AddComponent<T>();
		gameObject.transform.parent = parent?.transform;
		return gameObject;
	}

	private static AudioClip Clip(string name) => new AudioClip { name = name };

	private static Texture2D Icon(string name) => new Texture2D { name = name };

	/// <summary>
	/// The sheet's rule tiles, row by row.
	/// </summary>
	public static IEnumerable<BingoTile> Tiles() =>
		GameObject.FindWithTag("GameController").transform.Cast<Transform>().Select(t => t.GetComponent<BingoTile>()).Where(t => t != null);

	public static string Show()
	{
		var lines = Tiles().Select(t => $"row {t.arrIndex.y} col {t.arrIndex.x}: \"{Text(t.ruleText).Replace("\n", " / ")}\" by {Text(t.presText)}" +
			$" (picture {Picture(t.avatarPic)}, class icon {Picture(t.classPic)})");
		return string.Join("\n", lines.Append($"loading text: \"{Text(GameObject.Find("Loading Text"))}\""));
	}

	private static string Text(GameObject gameObject) => gameObject.GetComponent<TextMesh>().text;

	private static string Picture(GameObject gameObject) => gameObject.GetComponent<Renderer>().material.mainTexture?.name;
}

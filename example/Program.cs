// The start. It does Unity's part and no more: serves Build/ from the asset host stand-in, builds the
// scene's objects in code, runs Start and the frames, passes on typed clicks and prints what a player
// would see and hear.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using UnityEngine;

Scene.Open(Path.Combine(AppContext.BaseDirectory, "Build"));
Console.WriteLine(Scene.Frame(null, false));
for (string line; (line = Console.ReadLine()) != null;)
	Console.WriteLine("\n" + Scene.Command(line));

public static class Scene
{
	private static AssetHost host;

	private static GameObject hovered;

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
		camera.transform.rotation = new Quaternion(0.1f, 0, 0, 0.995f);
		camera.AddComponent<cameraZoom>();
		var winning = Make<WinningTextBehaviour>("Winning", camera);
		Make<TextMesh>("Winning Text", winning, false).GetComponent<TextMesh>().text = "BINGO! You win!";
		var music = Make<Renderer>("music").AddComponent<MusicScript>();
		(music.On, music.Off, music.state) = (Icon("music on"), Icon("music off"), true);
		var sfx = Make<Renderer>("sfx").AddComponent<SFXScript>();
		(sfx.On, sfx.Off, sfx.state) = (Icon("sound effects on"), Icon("sound effects off"), true);
		Make<restart>("restart");
		Make<URLShooter>("link").GetComponent<URLShooter>().URL = "https://example.org/";
		Send("Start");
	}

	private static void Send(string message)
	{
		foreach (var gameObject in GameObject.scene.Where(o => o.activeInHierarchy).ToList())
			gameObject.SendMessage(message);
	}

	/// <summary>
	/// Passes on one typed command, runs the frame and tells what the player sees and hears.
	/// </summary>
	public static string Command(string line)
	{
		var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		switch (words.FirstOrDefault())
		{
			case "click" or "hover" when words.Length == 3:
				var tile = Tiles().FirstOrDefault(t => $"{t.arrIndex.y} {t.arrIndex.x}" == $"{words[1]} {words[2]}");
				return tile == null ? $"no rule tile at row {words[1]} col {words[2]}" : Frame(tile.gameObject, words[0] == "click");
			case "music" or "sfx" or "restart" or "link":
				return Frame(GameObject.Find(words[0]), true);
			case "zoom":
				Input.buttonDown = 1;
				return Frame(hovered, false);
			default:
				return "commands: click ROW COL, hover ROW COL, music, sfx, restart, link, zoom";
		}
	}

	/// <summary>
	/// One frame: the cursor moves onto the target (the object it leaves gets OnMouseExit), which gets
	/// OnMouseOver and, for a click, OnMouseDown and OnMouseUp; then every active behaviour's Update.
	/// </summary>
	public static string Frame(GameObject target, bool click)
	{
		AudioSource.played.Clear();
		Application.openedURL = null;
		if (target != hovered)
			hovered?.SendMessage("OnMouseExit");
		hovered = target;
		target?.SendMessage("OnMouseOver");
		if (click)
		{
			target.SendMessage("OnMouseDown");
			target.SendMessage("OnMouseUp");
		}
		Send("Update");
		Input.buttonDown = -1;
		return Show();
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

	private static string Show()
	{
		var lines = new List<string>();
		if (AudioSource.played.Count > 0)
			lines.Add("heard: " + string.Join(", ", AudioSource.played.Select(sound => $"{sound.clip.name} ({sound.volume})")));
		if (Application.openedURL != null)
			lines.Add("opened: " + Application.openedURL);
		lines.AddRange(Tiles().Select(t => $"row {t.arrIndex.y} col {t.arrIndex.x}: \"{Text(t.ruleText).Replace("\n", " / ")}\" by {Text(t.presText)}" +
			$" (picture {Picture(t.avatarPic)}, class icon {Picture(t.classPic)})" + (t.lighty.active ? ", lit" : "") + (t.stamp.active ? ", STAMPED" : "")));
		var camera = Camera.main.transform.position;
		lines.Add($"music icon: {Picture(GameObject.Find("music"))}; sound effects icon: {Picture(GameObject.Find("sfx"))}; camera at ({camera.x}, {camera.y}, {camera.z})");
		var winning = GameObject.Find("Winning Text");
		lines.Add($"loading text: \"{Text(GameObject.Find("Loading Text"))}\"; winning text: " + (winning == null ? "hidden" : Text(winning)));
		return string.Join("\n", lines);
	}

	private static string Text(GameObject gameObject) => gameObject.GetComponent<TextMesh>().text;

	private static string Picture(GameObject gameObject) => gameObject.GetComponent<Renderer>().material.mainTexture?.name;
}

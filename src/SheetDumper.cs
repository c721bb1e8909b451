/*
 * Builds and runs a bingo sheet: at startup it reads grid settings and the class, presenter and
 * rule lists from text files fetched over the web, then lays out a grid of tile objects and tracks
 * stamped tiles every frame. The coroutines run in a fixed order. Settings set cols, rows and
 * scale first. Classes load before presenters, and presenters before rules, because each parser
 * looks up the earlier list by name. The loaders pass results through the shared lines, tex, clas,
 * presenter and rule fields, so each parse must finish before the next fetch overwrites them. In
 * tileList, each row is an array where 0 is blank, 1 is active and waiting for a rule tile, and 2
 * is stamped.
 */
using System.Collections;
using System.Collections.Generic;
using System;

using Boo.Lang.Runtime;
using UnityScript.Lang;

[System.Serializable]
public class SheetDumper : UnityEngine.MonoBehaviour
{
	public UnityEngine.GameObject tile;

	public UnityEngine.GameObject emptyTile;

	/// <summary>
	/// Maximum characters per line when resolveTextSize wraps rule text; rules containing a longer
	/// single word are dropped.
	/// </summary>
	public int ruleTextLen = 15;

	/// <summary>
	/// Multiplier on every PlayOneShot volume: a tile stamp plays at 0.5 × 10 = 5 and a win at 1.2
	/// × 10 = 12.
	/// </summary>
	private int sfxScale = 10;

	/// <summary>
	/// Set only after spawnTiles has placed every tile, so Update skips row and win checks while
	/// loading.
	/// </summary>
	private bool started;

	private int cols;

	private int rows;

	private int activeTilesPerRow;

	/// <summary>
	/// Smaller of 9/cols and 3/rows, applied both to tile spacing and to tile size.
	/// </summary>
	private float scale = 1;

	public UnityEngine.AudioClip tileComplete;

	public UnityEngine.AudioClip rowComplete;

	public UnityEngine.AudioClip gameComplete;

	/// <summary>
	/// Static, so every SheetDumper shares these audio toggles.
	/// </summary>
	[System.NonSerialized]
	public static bool music = true;

	[System.NonSerialized]
	public static bool sfx = true;

	/// <summary>
	/// Output slot for getWebFile and getDiskFile; callers read it right after yielding on the
	/// fetch.
	/// </summary>
	private UnityScript.Lang.Array lines = new UnityScript.Lang.Array();

	private string line;

	private UnityEngine.Texture2D tex;

	private Class clas;

	private Presenter presenter;

	private Rule rule;

	private UnityScript.Lang.Array classList = new UnityScript.Lang.Array();

	private UnityScript.Lang.Array presenterList = new UnityScript.Lang.Array();

	private UnityScript.Lang.Array ruleList = new UnityScript.Lang.Array();

	private UnityScript.Lang.Array tileList = new UnityScript.Lang.Array();

	/// <summary>
	/// Incremented once per cleared row; winCheck compares it against rows.
	/// </summary>
	private int completedRows;

	private bool won;

	public virtual IEnumerator Start()
	{
		// Settings must finish first, because makeTileList and spawnTiles size the grid from cols
		// and rows.
		yield return (StartCoroutine_Auto(applySettings()));
		yield return (StartCoroutine_Auto(makeLists()));
		StartCoroutine_Auto(spawnTiles());
	}

	public virtual IEnumerator makeLists()
	{
		yield return (StartCoroutine_Auto(makeClassList()));
		yield return (StartCoroutine_Auto(makePresenterList()));
		yield return (StartCoroutine_Auto(makeRulesList()));
		yield return (StartCoroutine_Auto(makeTileList()));
	}

	public virtual IEnumerator getWebFile(string path)
	{
		// lines is reset before the request, so a caller reading it mid-fetch sees an empty array
		// rather than the previous file.
		var www = new UnityEngine.WWW("http://game-assets.example/Ognib/Build/" + path);
		lines = new UnityScript.Lang.Array();
		yield return www;
		// Splits on '\n' only, so a trailing '\r' on each line stays in the text.
		lines = (UnityScript.Lang.Array)www.text.Split('\n');
	}

	public virtual IEnumerator getDiskFile(string path)
	{
		lines = new UnityScript.Lang.Array();
		var sr = System.IO.File.OpenText(path);
		line = sr.ReadLine();
		for (; (line != null); line = sr.ReadLine())
		{
			lines.Push(line);
		}
		sr.Close();
		yield return null;
	}

	public virtual IEnumerator getWebTex(string path)
	{
		var www = new UnityEngine.WWW("http://game-assets.example/Ognib/Build/" + path);
		yield return www;
		tex = www.texture;
	}

	public virtual IEnumerator applySettings()
	{
		loadingPrint("Applying Settings...");
		var baseCols = 9f;
		var baseRows = 3f;
		// Settings.txt is read line by line as columns, rows and active tiles per row; any missing
		// line leaves that field at its current value.
		yield return (StartCoroutine_Auto(getWebFile("Settings.txt")));
		if ((lines.length > 0))
		{
			cols = UnityScript.Lang.UnityBuiltins.parseInt(lines[0].ToString());
		}
		if ((lines.length > 1))
		{
			rows = UnityScript.Lang.UnityBuiltins.parseInt(lines[1].ToString());
		}
		if ((lines.length > 2))
		{
			activeTilesPerRow = UnityScript.Lang.UnityBuiltins.parseInt(lines[2].ToString());
		}
		// Clamped so a row is never asked for more active cells than it has columns.
		if ((activeTilesPerRow > cols))
		{
			activeTilesPerRow = cols;
		}
		// Example: cols 5 and rows 5 give colRatio 1.8 and rowRatio 0.6, so scale is 0.6 and the
		// taller dimension sets the fit.
		var colRatio = (baseCols / cols);
		var rowRatio = (baseRows / rows);
		if ((colRatio > rowRatio))
		{
			scale = rowRatio;
		}
		else
		{
			scale = colRatio;
		}
		yield return null;
	}

	public virtual IEnumerator makeTileList()
	{
		loadingPrint("Making Bingo Sheet...");
		var newArr = new UnityScript.Lang.Array();
		var newTempArr = new UnityScript.Lang.Array();
		var j = default(int);
		// Builds one zero-filled row array, then pushes that same array object once per row.
		for (j = 0; (j < cols); j++)
		{
			newTempArr.push(0);
		}
		var i = default(int);
		for (i = 0; (i < rows); i++)
		{
			newArr.push(newTempArr);
		}
		tileList = newArr;
		applyActiveTiles();
		yield return null;
	}

	public virtual void applyActiveTiles()
	{
		var x = 0;

		var row = 0;
		for (row = 0; (row < rows); row++)
		{
			object rowObj = tileList[row];
			if (!(rowObj is object[]))
			{
				rowObj = RuntimeServices.Coerce(rowObj, typeof(object[]));
			}
			var curRow = (object[])rowObj;
			// Picks random columns until activeTilesPerRow cells were changed from 0 to 1. A
			// column already at 1 is simply picked again, so the loop ends only if the row still
			// has that many zeros.
			for (;;)
			{
				var col = UnityEngine.Random.Range(0, cols);
				if (RuntimeServices.EqualityOperator(curRow[col], 0))
				{
					curRow[col] = 1;
					tileList[row] = curRow;
					x++;
				}
				if ((x >= activeTilesPerRow))
				{
					break;
				}
			}
			x = 0;
		}
	}

	public virtual IEnumerator makeClassList()
	{
		loadingPrint("Getting Class Info...");
		yield return (StartCoroutine_Auto(getWebFile("Classes.txt")));
		// Each Classes.txt line is handed to parseClass, and the clas field it sets is collected
		// afterwards.
		IEnumerator lineEnum = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(lines);
		for (; lineEnum.MoveNext(); )
		{
			object lineObj = lineEnum.Current;
			if (!(lineObj is string))
			{
				lineObj = RuntimeServices.Coerce(lineObj, typeof(string));
			}
			yield return (StartCoroutine_Auto(parseClass((string)lineObj)));
			if ((clas != null))
			{
				classList.push(clas);
			}
		}
	}

	public virtual IEnumerator makePresenterList()
	{
		loadingPrint("Getting Presenter Info...");
		yield return (StartCoroutine_Auto(getWebFile("Presenters.txt")));
		IEnumerator lineEnum = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(lines);
		for (; lineEnum.MoveNext(); )
		{
			object lineObj = lineEnum.Current;
			if (!(lineObj is string))
			{
				lineObj = RuntimeServices.Coerce(lineObj, typeof(string));
			}
			// presenter is always a new object after parsing, so malformed lines still add a
			// presenter with no name or picture.
			yield return (StartCoroutine_Auto(parsePresenter((string)lineObj)));
			if ((presenter != null))
			{
				presenterList.push(presenter);
			}
		}
	}

	public virtual IEnumerator makeRulesList()
	{
		loadingPrint("Getting Rule Info...");
		rule = new Rule();
		yield return (StartCoroutine_Auto(getWebFile("Rules.txt")));
		IEnumerator lineEnum = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(lines);
		for (; lineEnum.MoveNext(); )
		{
			object lineObj = lineEnum.Current;
			if (!(lineObj is string))
			{
				lineObj = RuntimeServices.Coerce(lineObj, typeof(string));
			}
			string line = (string)lineObj;
			// Skips empty lines and single-character leftovers such as a lone '\r'.
			if ((line.Length <= 1))
			{
				continue;
			}
			// The check below reads the rule field that parseRule assigned, not the value it
			// returns.
			yield return (parseRule(line));

			if ((rule != null))
			{
				ruleList.push(rule);
			}
		}
	}

	public virtual IEnumerator parseClass(string str)
	{
		clas = new Class();
		// Line format is name`texturePath; the texture is fetched before the name and icon are
		// assigned.
		var fields = (UnityScript.Lang.Array)str.Split('`');
		if ((fields.length > 1))
		{
			yield return (StartCoroutine_Auto(getWebTex(fields[1].ToString())));
			clas.className = fields[0].ToString();
			clas.classIcon = tex;
		}
		yield return null;
	}

	public virtual IEnumerator parsePresenter(string str)
	{
		presenter = new Presenter();
		// Line format is name`className`texturePath; the class is looked up in classList, so
		// classes must already be loaded.
		string[] fields = str.Split('`');
		if ((fields.Length > 2))
		{
			yield return (StartCoroutine_Auto(getWebTex(fields[2])));
			if ((tex != null))
			{
				presenter.picture = tex;
			}
			presenter.name = fields[0];
			presenter.clas = getClass(fields[1]);
		}
		yield return null;
	}

	public virtual Rule parseRule(string str)
	{
		rule = null;
		// Line format is presenterName`text; rule stays null when the text field is missing or
		// contains an over-long word.
		string[] fields = str.Split('`');
		string ruleString = (fields.Length > 1) ? resolveTextSize(fields[1], ruleTextLen) : null;

		if ((fields.Length > 0) && (ruleString != null))
		{
			rule = new Rule();
			rule.presenter = getPresenter(fields[0]);
			rule.text = ruleString;
		}
		return null;
	}

	public virtual string resolveTextSize(string input, int lineLength)
	{
		string[] words = input.Split(' ');
		string outputString = null;
		string line = null;
		// Greedy word wrap. Example with lineLength 15 and "Ask the speaker a question": " Ask
		// the" fits, " Ask the speaker" reaches 16 and breaks, and "speaker a question" reaches 18
		// and breaks, ending with "question".
		for (int index = 0; index < words.Length; index++)
		{
			string s = words[index];
			if ((s.Length > lineLength))
			{
				return null;
			}
			// line starts null, so the first test gets a leading space that also counts toward the
			// first line's length.
			string test = line + " " + s;
			if ((test.Length > lineLength))
			{
				outputString += line + "\n";
				line = s;
			}
			else
			{
				line = test;
			}
		}
		outputString += line;
		// Drops that leading space, giving "Ask the\nspeaker a\nquestion" for the example above.
		return outputString.Substring(1, (outputString.Length - 1));
	}

	public virtual Class getClass(string name)
	{
		IEnumerator classEnum = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(classList);
		for (; classEnum.MoveNext(); )
		{
			object classObj = classEnum.Current;
			if (!(classObj is Class))
			{
				classObj = RuntimeServices.Coerce(classObj, typeof(Class));
			}
			Class c = (Class)classObj;
			// Exact, case-sensitive match; the first class with this name wins and null means none
			// matched.
			if ((c.className == name))
			{
				return c;
			}
		}
		return null;
	}

	public virtual Presenter getPresenter(string name)
	{
		IEnumerator presenterEnum = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(presenterList);
		for (; presenterEnum.MoveNext(); )
		{
			object presenterObj = presenterEnum.Current;
			if (!(presenterObj is Presenter))
			{
				presenterObj = RuntimeServices.Coerce(presenterObj, typeof(Presenter));
			}
			Presenter p = (Presenter)presenterObj;
			if ((p.name == name))
			{
				return p;
			}
		}
		// An unknown presenter name falls back to the first loaded presenter instead of returning
		// null.
		object firstPresenter = presenterList[0];
		if (!(firstPresenter is Presenter))
		{
			firstPresenter = RuntimeServices.Coerce(firstPresenter, typeof(Presenter));
		}
		return (Presenter)firstPresenter;
	}

	public virtual Rule getRule()
	{
		// Int Random.Range excludes the upper bound, so the index lies within the list when it is
		// non-empty.
		var number = UnityEngine.Random.Range(0, ruleList.length);
		Rule r = null;
		try
		{
			object ruleObj = ruleList[number];
			if (!(ruleObj is Rule))
			{
				ruleObj = RuntimeServices.Coerce(ruleObj, typeof(Rule));
			}
			r = (Rule)ruleObj;
		}
		catch (Exception)
		{
			return null;
		}
		// Removing the drawn rule means no rule appears on two tiles of one sheet.
		ruleList.splice(number, 1, new object[0]);
		return r;
	}

	public virtual IEnumerator spawnTiles()
	{
		var i = 0;
		for (; (i < rows); i++)
		{
			object rowObj = tileList[i];
			if (!(rowObj is object[]))
			{
				rowObj = RuntimeServices.Coerce(rowObj, typeof(object[]));
			}
			var arr = (object[])rowObj;
			var j = 0;
			for (; (j < cols); j++)
			{
				var vec = new UnityEngine.Vector2(j, i);
				// Only active cells (1) get a rule tile; blank cells and active cells left without
				// a rule both get emptyTile.
				if (RuntimeServices.EqualityOperator(arr[j], 1))
				{
					Rule rule = getRule();
					if (rule != null)
					{
						yield return (StartCoroutine_Auto(spawnTile(tile, vec, rule)));
					}
					else
					{
						yield return (StartCoroutine_Auto(spawnTile(emptyTile, vec, null)));
					}
				}
				else
				{
					yield return (StartCoroutine_Auto(spawnTile(emptyTile, vec, null)));
				}
			}
		}
		started = true;
		loadingPrint(string.Empty);
	}

	public virtual IEnumerator spawnTile(UnityEngine.GameObject tile, UnityEngine.Vector2 position, Rule rule)
	{
		// Centers the grid on the parent. Example: cols 5 and scale 0.6 put column 0 at (0 − 2) ×
		// 0.6 × 10 = −12 on x.
		UnityEngine.Vector2 newPosition = new UnityEngine.Vector2(position.x - (cols - 1) * 0.5f, position.y - (rows - 1) * 0.5f) * scale;
		UnityEngine.Vector3 offset = new UnityEngine.Vector3(10 * newPosition.x, 10 * newPosition.y, 0);
		var newTile = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(tile, offset, gameObject.transform.rotation);
		newTile.transform.localScale = new UnityEngine.Vector3(scale, scale, scale);
		newTile.transform.parent = gameObject.transform; // Set parent of newTile to sheet-dumper
		if (rule != null)
		{
			((BingoTile)newTile.GetComponent(typeof(BingoTile))).setRule(rule, position);
		}
		yield return null;
	}

	public virtual void Update()
	{
		if (started)
		{
			rowCheck();
			winCheck();
		}
	}

	public virtual void stampTile(UnityEngine.GameObject tile)
	{
		// arrIndex.x is the column and arrIndex.y is the row, matching the Vector2(j, i) given at
		// spawn.
		var x = (int)((BingoTile)tile.GetComponent(typeof(BingoTile))).arrIndex.x;
		var y = (int)((BingoTile)tile.GetComponent(typeof(BingoTile))).arrIndex.y;
		object rowObj = tileList[y];
		if (!(rowObj is object[]))
		{
			rowObj = RuntimeServices.Coerce(rowObj, typeof(object[]));
		}
		var row = (object[])rowObj;
		row[x] = 2;
		tileList[y] = row;
		if (sfx)
		{
			(GetComponent<UnityEngine.AudioSource>()).PlayOneShot(tileComplete, (0.5f * sfxScale));
		}
	}

	public virtual void winCheck()
	{
		// Requiring a nonzero activeTilesPerRow keeps a sheet that has no active cells from
		// counting as won.
		if ((completedRows >= rows) && (!won) && (activeTilesPerRow != 0))
		{
			win();
		}
	}

	public virtual void rowCheck()
	{
		var total = default(int);
		var completedIndex = -1;
		var i = default(int);
		object[] row;
		// A row is complete once its stamped count reaches activeTilesPerRow. Only the last
		// complete row is cleared in each call, so other complete rows are handled on later
		// frames.
		for (i = 0; (i < tileList.length); i++)
		{
			object rowObj = tileList[i];
			if (!(rowObj is object[]))
			{
				rowObj = RuntimeServices.Coerce(rowObj, typeof(object[]));
			}
			row = (object[])rowObj;
			total = 0;
			for (var x = 0; (x < row.Length); x++)
			{
				if (RuntimeServices.EqualityOperator(row[x], 2))
				{
					total++;
				}
			}
			if ((total >= activeTilesPerRow))
			{
				completedIndex = i;
			}
		}
		if ((completedIndex >= 0))
		{
			object completedObj = tileList[completedIndex];
			if (!(completedObj is object[]))
			{
				completedObj = RuntimeServices.Coerce(completedObj, typeof(object[]));
			}
			row = (object[])completedObj;
			// Resetting the row to 0 means it cannot be counted again on the next frame.
			for (var col = 0; (col < row.Length); col++)
			{
				row[col] = 0;
			}
			tileList[completedIndex] = row;
			if (sfx)
			{
				(GetComponent<UnityEngine.AudioSource>()).PlayOneShot(rowComplete, (0.5f * sfxScale));
			}
			completedRows++;
			completedIndex = -1;
		}
	}

	public virtual void win()
	{
		won = true;
		if (sfx)
		{
			(GetComponent<UnityEngine.AudioSource>()).PlayOneShot(gameComplete, (1.2f * sfxScale));
		}
		(UnityEngine.Camera.main.gameObject).BroadcastMessage("showWin");
	}

	public virtual void loadingPrint(string str)
	{
		// Finds the object by name on every call; an empty string hides the loading text after
		// spawning.
		var text = (UnityEngine.TextMesh)(UnityEngine.GameObject.Find("Loading Text").GetComponent(typeof(UnityEngine.TextMesh)));
		text.text = str;
	}
}

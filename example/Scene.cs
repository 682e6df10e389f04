// The start's scene: builds in code, with the game's own scripts, what the Unity editor's scenes hold
// (placeholder art is empty GameObjects), and plays it from the program's commands.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class Scene
{
	/// <summary>
	/// Seconds per simulated frame; a wait of S seconds runs Math.Round(S / Step) frames, so "wait
	/// 0.1" runs 6 frames and "wait 2.5" runs 150.
	/// </summary>
	public const float Step = 1 / 60f;
	readonly GameObject menu;

	// The menu objects, kept across rounds; DREAMLO_URL points Analytics at a leaderboard.
	public Scene()
	{
		// Clears the objects, coroutines and scripts' static references left by an earlier Scene,
		// so building a second one, as a restart does, starts from nothing.
		Engine.Reset();
		menu = new GameObject("Menu");
		// The root stays inactive while its parts are added and wired, so no Awake or OnEnable
		// runs before webURL and the other fields are set. SetActive(true) at the end then wakes
		// the children in the order they were added.
		menu.SetActive(false);
		Add<SaveManager>(menu);
		var analytics = Add<Analytics>(menu);
		analytics.webURL = Environment.GetEnvironmentVariable("DREAMLO_URL") ?? analytics.webURL;
		var ads = Add<AdManager>(menu);
		ads.unityAdsScript = Add<UnityAds>(menu);
		ads.googleAdScript = Add<GoogleAd>(menu);
		var audio = Add<AudioManager>(menu);
		audio.buttonClick = Add<AudioSource>(menu, "buttonClick");
		audio.gameWin = Add<AudioSource>(menu, "gameWin");
		audio.gameLost = Add<AudioSource>(menu, "gameLost");
		Add<Purchaser>(menu, "IAP").gameObject.AddComponent<IAPManager>().iap = Child(menu, "iap");
		var top = Add<SetProfileValues>(menu, "TopBar");
		top.levelText = Add<Text>(menu, "level");
		top.coinsText = Add<Text>(menu, "coins");
		menu.SetActive(true);
	}

	// Loads the game scene: the last round's objects go, the game part is built afresh and the round starts.
	public void Play()
	{
		// The roots are copied to a list first because Destroy removes each one from
		// Engine.objects. Pooled clones are roots too, so the last round's pieces go along with
		// the old Game.
		foreach (var g in Engine.objects.Where(g => g.transform.parent == null && g != menu).ToList()) UnityEngine.Object.Destroy(g);
		var game = new GameObject("Game");
		game.SetActive(false);
		var controller = Add<GameController>(game);
		controller.music = Add<AudioSource>(game, "music");
		controller.gameOverSound = Add<AudioSource>(game, "gameOverSound");
		controller.speedText = Add<Text>(game, "speed");
		controller.speedImage = Add<Image>(game, "speedImage");
		controller.timerText = Add<Text>(game, "timer");
		controller.tutorialGo = Child(game, "tutorial", false);
		Add<EnvironmentSpawner>(game);
		Add<ObjectsPooler>(game).pools = new List<ObjectsPooler.Pool> { Pool(game, "Environment", 8), Pool(game, "EnvironmentWin", 1), Pool(game, "EnvironmentEmpty", 4) };
		var end = Add<GameOver>(game);
		end.lostPanel = Child(game, "lostPanel", false);
		end.winPanel = Child(game, "winPanel", false);
		game.SetActive(true);
	}

	static ObjectsPooler.Pool Pool(GameObject game, string tag, int size)
	{
		var prefab = Child(game, tag, false);
		if (tag == "Environment")
		{
			Add<Obstacle>(prefab);
			Add<RandomizeObj>(prefab, "prop");
		}
		return new ObjectsPooler.Pool { tag = tag, prefab = prefab, size = size };
	}

	static GameObject Child(GameObject parent, string name, bool active = true)
	{
		var g = new GameObject(name);
		g.transform.SetParent(parent.transform);
		g.SetActive(active);
		return g;
	}

	/// <summary>
	/// The object is named after the component type unless a name is given; Screen prints that
	/// name, as in "speed: 300".
	/// </summary>
	static T Add<T>(GameObject parent, string name = null) where T : Component, new() => Child(parent, name ?? typeof(T).Name).AddComponent<T>();

	public static Component Find(string type) => Engine.objects.SelectMany(g => g.GetComponents<Component>()).FirstOrDefault(c => c.GetType().Name == type);

	// Runs one command of the program and returns the screen after it.
	public string Run(string line)
	{
		string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		string[] path = (w.Length > 1 ? w[1] : "").Split('.');
		// The target is looked up for every command, even wait or key. An empty line makes
		// w.FirstOrDefault() null, which falls to the default case.
		Component target = Find(path[0]);
		switch (w.FirstOrDefault())
		{
			case "wait":
				for (int i = (int)Math.Round(float.Parse(w[1], CultureInfo.InvariantCulture) / Step); i > 0; i--) Engine.Frame(Step);
				break;
			case "key":
				Engine.Frame(Step, Enum.Parse<KeyCode>(w[1]));
				break;
			// The when guards let click and set on an unknown type fall past these cases to the
			// message below.
			case "click" when target != null:
				target.GetType().GetMethod(path[1]).Invoke(target, null);
				break;
			case "set" when target != null:
				object o = target;
				FieldInfo f = o.GetType().GetField(path[1]);
				// Each further part of the path steps into a field: "set
				// SaveManager.state.playerLevel 7" reads SaveManager's state field, then sets
				// playerLevel on that object.
				foreach (string name in path.Skip(2))
				{
					o = f.GetValue(o);
					f = o.GetType().GetField(name);
				}
				// The text is converted to the field's type, so "7" becomes an int and "true" a
				// bool; a bad value throws, and Program prints the error.
				f.SetValue(o, Convert.ChangeType(w[2], f.FieldType, CultureInfo.InvariantCulture));
				break;
			case "click":
			case "set":
				return "unknown type " + path[0] + "\n";
			case "play":
				Play();
				break;
			default:
				return "unknown command " + line + "\n";
		}
		return Screen();
	}

	// Each active object that shows something, then the sounds played since the last screen.
	public static string Screen()
	{
		var s = new StringBuilder();
		// Lines follow Engine.objects order and the first matching branch wins. The last branch
		// lists bare markers, such as a panel that holds only its Transform and has no children.
		foreach (var g in Engine.objects.Where(g => g.activeInHierarchy))
		{
			if (g.GetComponent<Text>() is Text t) s.AppendLine(g.name + ": " + t.text);
			else if (g.GetComponent<Image>() is Image i) s.AppendLine(g.name + ": fill " + i.fillAmount);
			else if (g.name.EndsWith("(Clone)")) s.AppendLine(g.name + " at " + g.transform.position);
			else if (g.GetComponents<Component>().Length == 1 && g.transform.childCount == 0) s.AppendLine(g.name + " shown");
		}
		foreach (string sound in Engine.played) s.AppendLine("sound: " + sound);
		// Clearing the list makes each sound appear on one screen only.
		Engine.played.Clear();
		return s.ToString();
	}
}

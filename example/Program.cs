// The start of the game. It plays the engine's part, which is not here: it lays out the scene that
// the editor would hold, runs frames with the stand-in's frame step, turns typed commands into
// clicks and button presses, and prints the screen as text, read from the scene's objects.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class Scene
{
	public static readonly Color[] Colors = {
		new Color (1, 0, 0, 1), new Color (0, 1, 0, 1), new Color (0, 0, 1, 1), new Color (1, 1, 0, 1),
		new Color (0, 1, 1, 1), new Color (1, 0, 1, 1), new Color (1, 1, 1, 1)
	};
	// A ball on the screen is the letter of its colour: red, green, blue, yellow, cyan, magenta, white.
	public const string Letters = "RGBYCMW";

	public GameScript Game;
	public GuiScript Gui;

	// The menu shows while its Animator's "MenuActive" is true.
	public bool MenuShows {
		get { return Gui.MenuGui.GetComponent<Animator> ().GetBool ("MenuActive"); }
	}
	// Each button: whether it is on the screen, and the GuiScript handler that its OnClick calls.
	private readonly Dictionary<string, (Func<bool> shown, Action click)> buttons = new Dictionary<string, (Func<bool>, Action)> ();

	// Lays out the scene as the editor holds it; the first frame wakes it.
	public static Scene Load ()
	{
		Engine.NewScene ();
		Scene scene = new Scene ();
		new GameObject ("Main Camera").AddComponent<Camera> ();
		GameObject game = new GameObject ("GameScript");
		GameObject gui = new GameObject ("GUI");

		GameScript gs = scene.Game = game.AddComponent<GameScript> ();
		gs.FieldSize = 9;
		gs.NextBallsCount = 3;
		gs.RemoveBallsCount = 5;
		gs.AnimateBallMoving = true;
		gs.Colors = Colors;
		gs.CellPref = new GameObject ("CellPref");
		gs.BallPref = new GameObject ("BallPref");
		gs.BallPref.AddComponent<Renderer> ();
		gs.fadeoutSound = game.AddComponent<AudioSource> ();
		gs.OrthographicCameraSettings = new CameraSettings { Position = new Vector3 (4, 4, -10), Rotation = Quaternion.identity };
		gs.PerspectiveCameraSettings = new CameraSettings { Position = new Vector3 (4, -4, -8), Rotation = new Quaternion (-0.3827f, 0, 0, 0.9239f) };
		gs.GuiScript = gui;

		GuiScript ui = scene.Gui = gui.AddComponent<GuiScript> ();
		ui.MenuGui = child (gui, "Menu");
		ui.MenuGui.AddComponent<Animator> ();
		ui.GameUi = child (gui, "GameUi");
		ui.Asker = child (gui, "Asker");
		ui.ContinueButton = child (ui.MenuGui, "Continue");
		ui.ScoreTextObject = label (ui.GameUi, "Score", "000000");
		ui.HiScoreTextObject = label (ui.GameUi, "HiScore", "000000");
		ui.menuMusicButton = child (ui.MenuGui, "Music");
		label (ui.menuMusicButton, "Text", "Music on");
		ui.clickSound = gui.AddComponent<AudioSource> ();
		ui.backgroundMusic = gui.AddComponent<AudioSource> ();
		ui.backgroundMusic.Play (); // play on awake
		ui.GameScript = game;

		Func<bool> menu = () => scene.MenuShows;
		scene.buttons.Add ("new", (menu, ui.OnStartNewGameButton));
		scene.buttons.Add ("continue", (() => menu () && ui.ContinueButton.activeSelf, ui.OnContinueButton));
		scene.buttons.Add ("quit", (menu, ui.OnQuitButton));
		scene.buttons.Add ("music", (menu, ui.MusicSwitcher));
		scene.buttons.Add ("menu", (() => ui.GameUi.activeSelf && !menu (), ui.OnMenuButton));
		scene.buttons.Add ("yes", (() => ui.Asker.activeSelf, ui.OnYesButton));
		scene.buttons.Add ("no", (() => ui.Asker.activeSelf, ui.OnNoButton));
		return scene;
	}

	private static GameObject child (GameObject parent, string name)
	{
		GameObject o = new GameObject (name);
		o.transform.parent = parent.transform;
		return o;
	}

	private static GameObject label (GameObject parent, string name, string text)
	{
		GameObject o = child (parent, name);
		o.AddComponent<Text> ().text = text;
		return o;
	}

	// Runs frames until the board is still: a moving ball takes up to about three seconds.
	public void Settle ()
	{
		for (float end = Time.time + 4; Time.time < end;) {
			Engine.Frame ();
		}
	}

	// A typed command: a button, or "X Y" for a click on the board's square at column X, row Y.
	// Returns what is answered, or null.
	public string Do (string command)
	{
		if (buttons.TryGetValue (command, out var button)) {
			if (!button.shown ()) {
				return "There is no " + command + " button on the screen.";
			}
			button.click ();
			return null;
		}
		string[] xy = command.Split (' ', StringSplitOptions.RemoveEmptyEntries);
		if (xy.Length == 2 && int.TryParse (xy [0], out int x) && int.TryParse (xy [1], out int y)) {
			BallScene ball = At<BallScene> (x, y);
			CellScene cell = At<CellScene> (x, y);
			if (ball != null) {
				ball.OnMouseDown ();
			} else if (cell != null) {
				cell.OnMouseDown ();
			} else {
				return "There is no square " + x + " " + y + " on the screen.";
			}
			return null;
		}
		return "Type a button (" + string.Join (", ", buttons.Keys) + ") or a square as X Y.";
	}

	// What stands on the board's square at column x, row y: the nodes under FieldScene stand at
	// their squares, and hold the cell and the ball there.
	public T At<T> (int x, int y) where T : Component
	{
		GameObject board = GameObject.Find ("FieldScene");
		for (int i = 0; board != null && i < board.transform.childCount; i++) {
			Transform node = board.transform.GetChild (i);
			T found = node.gameObject.GetComponentInChildren<T> ();
			if (found != null && node.localPosition == new Vector3 (x, y, 0)) {
				return found;
			}
		}
		return null;
	}

	private static char letter (GameObject ball)
	{
		int i = Array.IndexOf (Colors, ball.GetComponentInChildren<Renderer> ().material.color);
		return i < 0 ? '?' : Letters [i];
	}

	public string Screen ()
	{
		StringBuilder s = new StringBuilder ();
		bool menu = MenuShows;
		s.Append ("Camera: " + (Camera.main.orthographic ? "orthographic" : "perspective") + "\n");
		s.Append ("Showing:" + (menu ? " menu" : "") + (Gui.GameUi.activeSelf && !menu ? " game view" : "") + (Gui.Asker.activeSelf ? " Quit? question" : ""));
		s.Append ("\nButtons:");
		foreach (KeyValuePair<string, (Func<bool> shown, Action click)> button in buttons) {
			if (button.Value.shown ()) {
				s.Append (" " + button.Key);
			}
		}
		s.Append ("\nScore " + Gui.ScoreTextObject.GetComponent<Text> ().text + "   Record " + Gui.HiScoreTextObject.GetComponent<Text> ().text);
		s.Append ("   Music button: " + Gui.menuMusicButton.GetComponentInChildren<Text> ().text + "\n");
		GameObject next = GameObject.Find ("NextBallsNode");
		if (next != null) {
			s.Append ("Next:");
			for (int i = 0; i < next.transform.childCount; i++) {
				s.Append (" " + letter (next.transform.GetChild (i).gameObject));
			}
			s.Append ("\n");
		}
		if (GameObject.Find ("FieldScene") != null) {
			s.Append (" ");
			for (int x = 0; x < Game.FieldSize; x++) {
				s.Append (" " + x);
			}
			// Row 0 at the bottom, as the camera sees the board; > marks the selected ball.
			for (int y = Game.FieldSize - 1; y >= 0; y--) {
				s.Append ("\n" + y);
				for (int x = 0; x < Game.FieldSize; x++) {
					BallScene ball = At<BallScene> (x, y);
					s.Append (ball == null ? " ." : (ball.Selected ? ">" : " ") + letter (ball.gameObject));
				}
			}
			s.Append ("\n");
		}
		return s.ToString ();
	}
}

public static class Program
{
	public static void Main ()
	{
		Scene scene = Scene.Load ();
		scene.Settle ();
		Console.Write (scene.Screen ());
		string line;
		while (!Engine.QuitRequested && (line = Console.ReadLine ()) != null) {
			string answer = scene.Do (line.Trim ());
			scene.Settle ();
			if (answer != null) {
				Console.WriteLine (answer);
			}
			Console.Write ("\n" + scene.Screen ());
		}
	}
}

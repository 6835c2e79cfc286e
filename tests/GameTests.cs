/*
 * Each test loads a fresh scene, settles it so that its behaviours wake, and then drives it with
 * Scene.Do commands. It checks the board squares, the GUI texts, the camera, the music and the
 * autosave. press settles after each command, so animated moves and deferred Destroys finish
 * before anything is asserted. Tests that need a given board write it as the autosave first and
 * reach it through Continue.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The game as the example's scene lays it out, played through its buttons and board clicks.
public class GameTests : TempSave
{
	private Scene scene;

	public GameTests ()
	{
		// Scene.Load destroys every existing object, so each test starts empty; nothing has woken
		// until the first Settle.
		scene = Scene.Load ();
	}

	private string press (string command)
	{
		string answer = scene.Do (command);
		// Settle covers four seconds of game time, about 200 frames at 0.02 s each, so a moving
		// ball arrives.
		scene.Settle ();
		return answer;
	}

	private static string text (GameObject o)
	{
		return o.GetComponentInChildren<Text> ().text;
	}

	private int balls ()
	{
		int n = 0;
		// Square i is column i % 9, row i / 9; for example, i = 20 is column 2, row 2.
		for (int i = 0; i < 81; i++) {
			n += scene.At<BallScene> (i % 9, i / 9) != null ? 1 : 0;
		}
		return n;
	}

	// A ball and a free square beside it.
	private (int x, int y, int toX, int toY) freeMove ()
	{
		for (int i = 0; i < 81 * 4; i++) {
			// i / 4 picks the square in the order used by balls, and i % 4 picks the neighbour: 0
			// right, 1 left, 2 up, 3 down. For i = 37, square 9 is 0,1 and it looks left to -1,1,
			// where At finds nothing.
			int x = i / 4 % 9, y = i / 36, toX = x + (i % 4 == 0 ? 1 : i % 4 == 1 ? -1 : 0), toY = y + (i % 4 == 2 ? 1 : i % 4 == 3 ? -1 : 0);
			if (scene.At<BallScene> (x, y) != null && scene.At<CellScene> (toX, toY) != null && scene.At<BallScene> (toX, toY) == null) {
				return (x, y, toX, toY);
			}
		}
		throw new InvalidOperationException ("no free move");
	}

	[Fact]
	public void NewGameLaysOutThreeBallsAndSaves ()
	{
		// Before the first frame MenuActive is unset and reads false, so "new" would not be shown
		// and press would only return a message.
		scene.Settle ();
		press ("new");
		Assert.Equal (3, balls ());
		Assert.Equal (3, GameObject.Find ("NextBallsNode").transform.childCount);
		Assert.Equal ("000000", text (scene.Gui.ScoreTextObject));
		Assert.True (File.Exists (FieldSerializer.fileName));
		Assert.False (scene.MenuShows);
	}

	[Theory]
	[InlineData (true)]
	[InlineData (false)]
	public void BallMovesAlongAFreePath (bool animate)
	{
		scene.Game.AnimateBallMoving = animate;
		scene.Settle ();
		press ("new");
		var (x, y, toX, toY) = freeMove ();
		Ball ball = scene.At<BallScene> (x, y).Ball;
		GameObject next = GameObject.Find ("NextBallsNode");
		byte[] save = File.ReadAllBytes (FieldSerializer.fileName);
		press (x + " " + y);
		Assert.True (scene.At<BallScene> (x, y).Selected);
		// Do runs without Settle, so the state after exactly one frame can be checked.
		scene.Do (toX + " " + toY);
		Engine.Frame ();
		// An animated ball is still on its way after one frame.
		Assert.Equal (!animate, scene.At<BallScene> (toX, toY) != null);
		scene.Settle ();
		Assert.Same (ball, scene.At<BallScene> (toX, toY).Ball);
		// Three balls from the new game plus the three next balls dropped after the move.
		Assert.Equal (6, balls ());
		// Each ball, moved, laid out or dropped, stands on its own square.
		for (int i = 0; i < 81; i++) {
			BallScene b = scene.At<BallScene> (i % 9, i / 9);
			if (b != null) {
				Assert.Equal (new Vector3 (i % 9, i / 9, 0), b.transform.position);
			}
		}
		Assert.NotSame (next, GameObject.Find ("NextBallsNode"));
		Assert.NotEqual (save, File.ReadAllBytes (FieldSerializer.fileName));
	}

	[Theory]
	[InlineData (20, 0, 50)]	// the record beaten
	[InlineData (500, 100, 500)]	// a continued game keeps the record
	public void ClearedLineRaisesTheScoreAndTheRecord (int record, int score, int newRecord)
	{
		PlayerPrefs.SetInt ("HiScore", record);
		PlayerPrefs.Save ();
		// The board gets 50 points for clearing five at 10 each.
		FieldSerializer.SerField2File (Boards.Field (score, "R00 R10 R20 R30 R42 n88 n87 n86"));
		scene.Settle ();
		press ("continue");
		press ("4 2");
		press ("4 0");
		Assert.Equal (0, balls ());
		// Record 20 with score 0 gives 50, which beats 20 and becomes the record; record 500 with
		// score 100 gives 150, so 500 stays.
		Assert.Equal ((score + 50).ToString ("000000"), text (scene.Gui.ScoreTextObject));
		Assert.Equal (newRecord.ToString ("000000"), text (scene.Gui.HiScoreTextObject));
		Assert.Equal (newRecord, PlayerPrefs.GetInt ("HiScore", 0));
	}

	[Theory]
	[InlineData (true)]
	[InlineData (false)]
	public void CameraTakesTheChosenPreset (bool orthographic)
	{
		// Set before the first frame, when the game reads it.
		scene.Game.OrthographicCamera = orthographic;
		scene.Settle ();
		CameraSettings preset = orthographic ? scene.Game.OrthographicCameraSettings : scene.Game.PerspectiveCameraSettings;
		Assert.Equal (orthographic, Camera.main.orthographic);
		Assert.Equal (preset.Position, Camera.main.transform.position);
		Assert.Equal (preset.Rotation, Camera.main.transform.rotation);
	}

	[Fact]
	public void StartOnAwakeStartsANewGameAtLaunch ()
	{
		scene.Game.StartOnAwake = true;
		scene.Settle ();
		Assert.Equal (3, balls ());
		Assert.False (scene.MenuShows);
		Assert.True (scene.Gui.GameUi.activeSelf);
	}

	[Fact]
	public void ContinueAfterARestartBringsBackTheBoardAndScore ()
	{
		// The screen after moving 0,0 to 2,0 must come back identical after a relaunch, score 120
		// and next balls included.
		FieldSerializer.SerField2File (Boards.Field (120, "R00 G10 B11 n88 n87 n86"));
		scene.Settle ();
		press ("continue");
		press ("0 0");
		press ("2 0");
		string screen = scene.Screen ();
		// Relaunching destroys every object, so only the autosave carries the game over.
		scene = Scene.Load ();
		scene.Settle ();
		press ("continue");
		Assert.Contains ("Score 000120", screen);
		Assert.Equal (screen, scene.Screen ());
	}

	[Fact]
	public void MenuIgnoresBoardClicksUntilContinue ()
	{
		scene.Settle ();
		press ("new");
		var (x, y, _, _) = freeMove ();
		// The menu leaves the board's objects in place, so Do still routes clicks to them, and
		// they must be ignored.
		press ("menu");
		Assert.True (scene.MenuShows);
		press (x + " " + y);
		Assert.False (scene.At<BallScene> (x, y).Selected);
		press ("continue");
		Assert.False (scene.MenuShows);
		press (x + " " + y);
		Assert.True (scene.At<BallScene> (x, y).Selected);
	}

	[Fact]
	public void QuitAsksFirst ()
	{
		scene.Settle ();
		// Yes is not shown yet, so Do answers with a message instead of clicking.
		Assert.NotNull (press ("yes"));
		Assert.False (Engine.QuitRequested);
		press ("quit");
		Assert.True (scene.Gui.Asker.activeSelf);
		Assert.False (scene.MenuShows);
		press ("no");
		Assert.False (scene.Gui.Asker.activeSelf);
		Assert.True (scene.MenuShows);
		Assert.False (Engine.QuitRequested);
		press ("quit");
		press ("yes");
		Assert.True (Engine.QuitRequested);
	}

	[Fact]
	public void MusicSwitchesOffAndOn ()
	{
		scene.Settle ();
		// Scene.Load started the music, so the first press stops it and relabels the button.
		press ("music");
		Assert.False (scene.Gui.backgroundMusic.isPlaying);
		Assert.Equal ("Music off", text (scene.Gui.menuMusicButton));
		press ("music");
		Assert.True (scene.Gui.backgroundMusic.isPlaying);
		Assert.Equal ("Music on", text (scene.Gui.menuMusicButton));
	}

	[Fact]
	public void FilledBoardEndsTheGameInTheMenu ()
	{
		FieldSerializer.SerField2File (Boards.Field (0, Boards.Full ()));
		scene.Settle ();
		press ("continue");
		press ("0 7");
		press ("0 8");
		Assert.Equal (81, balls ());
		Assert.True (scene.MenuShows);
		Assert.False (scene.Gui.ContinueButton.activeSelf);
		// Relaunched on the ended autosave, Continue goes back to the menu.
		scene = Scene.Load ();
		scene.Settle ();
		press ("continue");
		Assert.True (scene.MenuShows);
		Assert.False (scene.Gui.ContinueButton.activeSelf);
	}
}

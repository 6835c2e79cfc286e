/*
 * Drives Field directly on boards from Boards.Field, with one MoveBall per test, then checks the
 * cells, the score, the events fired and the autosave that FieldSerializer writes and reads.
 * TempSave points persistentDataPath and the autosave file at a new temporary folder and deletes
 * it afterwards. Both paths are static, so the assembly attribute runs the tests one at a time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

// Each test keeps its autosave and PlayerPrefs in a folder of its own.
public class TempSave : IDisposable
{
	/// <summary>
	/// xUnit builds a new class instance for each test, so each test gets a new empty folder.
	/// </summary>
	protected readonly string dir = Directory.CreateTempSubdirectory ().FullName;

	public TempSave ()
	{
		// PlayerPrefs reloads whenever the path it derives differs from the last one, so prefs
		// from an earlier test don't carry over.
		Application.persistentDataPath = dir;
		FieldSerializer.fileName = Path.Combine (dir, "autosave.sv");
	}

	public void Dispose ()
	{
		Directory.Delete (dir, true);
	}
}

/// <summary>
/// A serializable type that the save never holds; SaveNamingAForeignTypeIsRefused writes one as a
/// bogus autosave.
/// </summary>
[Serializable]
public class Foreign
{
}

public class FieldTests : TempSave
{
	private static int balls (Field field)
	{
		return Array.FindAll (field.Cells, c => c.Ball != null).Length;
	}

	private static void move (Field field, int x, int y, int toX, int toY)
	{
		field.MoveBall (Boards.At (field, x, y), Boards.At (field, toX, toY));
	}

	[Fact]
	public void MoveTakesTheShortestFreePath ()
	{
		Field field = Boards.Field (0, "R00 G10 B11 n88 n87 n86");
		Ball ball = Boards.At (field, 0, 0).Ball;
		Cell[] route = null;
		field.OnMoveBall += (s, e) => route = e.Route;
		move (field, 0, 0, 2, 0);
		Assert.Same (ball, Boards.At (field, 2, 0).Ball);
		Assert.Null (Boards.At (field, 0, 0).Ball);
		// Around the wall at 1,0 and 1,1: up two, across two, down two.
		Assert.Equal (7, route.Length);
		// The route includes its start: 0,0 0,1 0,2 1,2 2,2 2,1 2,0, which is seven cells for six
		// steps.
		Assert.Equal (new Vector2 (0, 0), route [0].Position);
		for (int i = 1; i < route.Length; i++) {
			Vector2 a = route [i - 1].Position, b = route [i].Position;
			Assert.Equal (1, Math.Abs (a.x - b.x) + Math.Abs (a.y - b.y));
		}
		Assert.True (File.Exists (FieldSerializer.fileName));
	}

	[Fact]
	public void WalledInTargetIsRefused ()
	{
		// Green at 7,8 and blue at 8,7 close off the corner at 8,8.
		Field field = Boards.Field (0, "R00 G78 B87 n55 n54 n53");
		int events = 0;
		field.OnMoveBall += (s, e) => events++;
		field.OnAddBall += (s, e) => events++;
		move (field, 0, 0, 8, 8);
		Assert.NotNull (Boards.At (field, 0, 0).Ball);
		Assert.Null (Boards.At (field, 8, 8).Ball);
		Assert.Equal (3, balls (field));
		Assert.Equal (0, events);
		// A refused move also writes no autosave.
		Assert.False (File.Exists (FieldSerializer.fileName));
	}

	[Fact]
	public void FiveInALineAreClearedForFiftyAndNoBallsDrop ()
	{
		Field field = Boards.Field (0, "R00 R10 R20 R30 R42 n88 n87 n86");
		int added = 0;
		field.OnAddBall += (s, e) => added++;
		// This completes row 0 from 0,0 to 4,0: five balls at 10 points each, and the clearing
		// move adds no next balls.
		move (field, 4, 2, 4, 0);
		Assert.Equal (50, field.Score);
		Assert.Equal (0, balls (field));
		Assert.Equal (0, added);
	}

	[Fact]
	public void CrossOfTwoLinesCountsEachBallOnce ()
	{
		// A row and a column of four, both completed at 2,4: nine balls, 90 points.
		Field field = Boards.Field (0, "R04 R14 R34 R44 R25 R26 R27 R28 R20 n88 n87 n86");
		move (field, 2, 0, 2, 4);
		Assert.Equal (90, field.Score);
		Assert.Equal (0, balls (field));
	}

	[Fact]
	public void BallMovedOntoReservedCellMovesTheReservation ()
	{
		Field field = Boards.Field (0, "R00 n10 n55 n77");
		Ball ball = Boards.At (field, 0, 0).Ball;
		List<Cell> added = new List<Cell> ();
		field.OnAddBall += (s, e) => added.Add (e.Cell);
		// The ball takes the reserved cell 1,0, yet three balls are still added elsewhere, which
		// makes four.
		move (field, 0, 0, 1, 0);
		Assert.Same (ball, Boards.At (field, 1, 0).Ball);
		Assert.Equal (3, added.Count);
		Assert.DoesNotContain (Boards.At (field, 1, 0), added);
		Assert.Equal (4, balls (field));
	}

	[Fact]
	public void FilledBoardEndsTheGameAndIsSaved ()
	{
		Field field = Boards.Field (0, Boards.Full ());
		int ended = 0;
		field.OnEndGame += (s, e) => ended++;
		// After the move the free cells are 0,7, 1,8 and 2,8, and the three next balls take them.
		move (field, 0, 7, 0, 8);
		Assert.Equal (81, balls (field));
		Assert.True (field.gameEnded);
		Assert.Equal (1, ended);
		Assert.True (FieldSerializer.SerFile2Field ().gameEnded);
	}

	/// <summary>
	/// Flattens a board to one string, so two boards compare by content even though Ball and Cell
	/// compare by reference; a null next cell shows as "-".
	/// </summary>
	private static string describe (Field field)
	{
		string s = field.Score + " " + field.gameEnded;
		foreach (Cell cell in field.Cells) {
			s += " " + cell.Position + (cell.Ball == null ? "" : cell.Ball.Color.ToString ());
		}
		foreach (Ball ball in field.NextBalls) {
			s += " " + ball.Color;
		}
		foreach (Cell cell in field.NextCells) {
			s += " " + (cell == null ? "-" : cell.Position.ToString ());
		}
		return s;
	}

	[Fact]
	public void AutosaveReadsBackTheSameBoard ()
	{
		Field field = Boards.Field (120, "R00 G10 B11 n88 n87 n86");
		move (field, 0, 0, 2, 0);
		Assert.Equal (describe (field), describe (FieldSerializer.SerFile2Field ()));
	}

	[Fact]
	public void SaveNamingAForeignTypeIsRefused ()
	{
		using (Stream stream = File.Create (FieldSerializer.fileName)) {
			// The autosave now holds a Foreign object, and reading it must throw rather than
			// return a Field.
			new BinaryFormatter ().Serialize (stream, new Foreign ());
		}
		Assert.Throws<SerializationException> (() => FieldSerializer.SerFile2Field ());
	}
}

using System;
using System.Collections.Generic;
using UnityEngine;

// Boards laid out for tests, built as the autosave is read: Field (FieldSerializing), in the
// colours of the example's scene.
public static class Boards
{
	private const string Letters = Scene.Letters;
	private static readonly Color[] Colors = Scene.Colors;

	// One token a cell: a letter, then its column and row; "R04" is a red ball at column 0, row 4,
	// and "n88" reserves cell 8,8 for a next ball (the next balls are white). Other cells are free.
	public static Field Field (int score, string layout)
	{
		string[] tokens = layout.Split (' ');
		List<CellSerializing> cells = new List<CellSerializing> ();
		List<float[]> nextCells = new List<float[]> ();
		for (int y = 0; y < 9; y++) {
			for (int x = 0; x < 9; x++) {
				string token = Array.Find (tokens, t => t.EndsWith ("" + x + y));
				int i = token == null ? -1 : Letters.IndexOf (token [0]);
				cells.Add (new CellSerializing (new float[] { x, y }, i < 0 ? null : new BallSerializing (rgba (Colors [i]))));
				if (token != null && token [0] == 'n') {
					nextCells.Add (new float[] { x, y });
				}
			}
		}
		BallSerializing white = new BallSerializing (rgba (Colors [6]));
		return new Field (new FieldSerializing (3, 5, new List<float[]> (Array.ConvertAll (Colors, rgba)), cells, new[] { white, white, white }, nextCells, score, false));
	}

	private static float[] rgba (Color c)
	{
		return new[] { c.r, c.g, c.b, c.a };
	}

	// Full but for cells 0,8 1,8 and 2,8, which are reserved; no two neighbours share a colour, so
	// no line forms. Moving the ball at 0,7 to 0,8 fills the board.
	public static string Full ()
	{
		string layout = "n08 n18 n28";
		for (int y = 0; y < 9; y++) {
			for (int x = y == 8 ? 3 : 0; x < 9; x++) {
				layout += " " + Letters [(x + 2 * y) % 7] + x + y;
			}
		}
		return layout;
	}

	public static Cell At (Field field, int x, int y)
	{
		return Array.Find (field.Cells, c => c.Position == new Vector2 (x, y));
	}
}

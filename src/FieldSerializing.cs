/*
 * Holds a Field's state as plain public values. Field.ToSerializing fills it, and Field's loading
 * constructor reads it back. Colours are stored as four-float RGBA arrays and next cells as [x, y]
 * position pairs. The empty constructor lets the object be created first and filled field by
 * field.
 */
using UnityEngine;

[System.Serializable]
public class FieldSerializing
{
	public FieldSerializing (){}
	
	public FieldSerializing (int nextBallCount, int removeBallsCount, System.Collections.Generic.List<float[]> colors, System.Collections.Generic.List<CellSerializing> cells, BallSerializing[] nextBalls, System.Collections.Generic.List<float[]> nextCells, int score, bool gameEnded)
	{
		NextBallCount = nextBallCount;
		RemoveBallsCount = removeBallsCount;
		Colors = colors;
		Cells = cells;
		NextBalls = nextBalls;
		NextCells = nextCells;
		Score = score;
		GameEnded = gameEnded;
	}
	
	public int NextBallCount;
	public int RemoveBallsCount;
	
	public System.Collections.Generic.List<float[]> Colors;
	public System.Collections.Generic.List<CellSerializing> Cells;
	
	public BallSerializing[] NextBalls;
	/// <summary>
	/// Null next cells are skipped when saving, so this list can hold fewer entries than
	/// NextBallCount.
	/// </summary>
	public System.Collections.Generic.List<float[]> NextCells;
	
	public int Score;
	public bool GameEnded;
}

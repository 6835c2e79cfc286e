using UnityEngine;

/// <summary>
/// This is the plain data form of Field for saving. Colours are RGBA float arrays, and next cells
/// are stored as [x, y] pairs.
/// </summary>
[System.Serializable]
public class FieldSerializing
{
	public FieldSerializing (){}
	
	/// <summary>
	/// The argument order must match the field order used by Field.ToSerializing.
	/// </summary>
	public FieldSerializing (int nBC, int rBC, System.Collections.Generic.List<float[]> clrs, System.Collections.Generic.List<CellSerializing> cls, BallSerializing[] nB, System.Collections.Generic.List<float[]> nC, int scr, bool gE)
	{
		NextBallCount = nBC;
		RemoveBallsCount = rBC;
		Colors = clrs;
		Cells = cls;
		NextBalls = nB;
		NextCells = nC;
		Score = scr;
		GameEnded = gE;
	}
	
	public int NextBallCount;
	public int RemoveBallsCount;
	
	public System.Collections.Generic.List<float[]> Colors;
	public System.Collections.Generic.List<CellSerializing> Cells;
	
	public BallSerializing[] NextBalls;
	public System.Collections.Generic.List<float[]> NextCells;
	
	public int Score;
	public bool GameEnded;
}

/// <summary>
/// The plain data form of Cell for saving: its position as [x, y], and its ball or null.
/// </summary>
[System.Serializable]
public class CellSerializing
{
	public CellSerializing (){}
	
	public CellSerializing (float[] pos, BallSerializing b)
	{
		Position = pos;
		Ball = b;
	}
	
	public float[] Position;
	public BallSerializing Ball;
}

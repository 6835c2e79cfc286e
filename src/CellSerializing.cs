/// <summary>
/// The plain data form of Cell for saving: its position as [x, y], and its ball or null.
/// </summary>
[System.Serializable]
public class CellSerializing
{
	public CellSerializing (){}
	
	public CellSerializing (float[] position, BallSerializing ball)
	{
		Position = position;
		Ball = ball;
	}
	
	public float[] Position;
	public BallSerializing Ball;
}

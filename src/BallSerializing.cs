/// <summary>
/// The plain data form of Ball for saving: its colour as an RGBA float array.
/// </summary>
[System.Serializable]
public class BallSerializing
{
	public BallSerializing (){}
	
	public BallSerializing (float[] color)
	{
		Color = color;
	}
	
	public float[] Color;
}

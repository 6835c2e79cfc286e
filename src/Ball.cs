using UnityEngine;

// Шар. Compared by reference: two balls of one colour are two balls.
public class Ball
{
	private Color color; // Цвет шара
	
	public Ball (Color color)
	{
		this.color = color;
	}
	
	public Ball (BallSerializing ballSerializing)
	{
		float[] c = ballSerializing.Color;
		color = new Color (c [0], c [1], c [2], c [3]);
	}
	
	public Color Color {
		get {
			return color;
		}
	}
	
	public BallSerializing ToSerializing ()
	{
		return new BallSerializing (new float[]{ color.r, color.g, color.b, color.a });
	}
}

using UnityEngine;

// Ячейка. Compared by reference, as Field's dictionaries expect.
public class Cell
{
	private Vector2 position; // Положение ячейки
	private Ball ball; // Шар в ячейке или null
	
	public Cell (Vector2 position)
	{
		this.position = position;
	}
	
	public Cell (CellSerializing cellSerializing)
	{
		position = new Vector2 (cellSerializing.Position [0], cellSerializing.Position [1]);
		if (cellSerializing.Ball != null) {
			ball = new Ball (cellSerializing.Ball);
		}
	}
	
	public Vector2 Position {
		get {
			return position;
		}
	}
	
	public Ball Ball {
		get {
			return ball;
		}
		set {
			ball = value;
		}
	}
	
	public CellSerializing ToSerializing ()
	{
		return new CellSerializing (new float[]{ position.x, position.y }, ball != null ? ball.ToSerializing () : null);
	}
}

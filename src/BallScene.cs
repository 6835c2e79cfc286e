using UnityEngine;

public class BallScene : MonoBehaviour {
	private Ball ball;					// Шар
	private bool selected;				// Выбран ли шар
	private bool selectable = true;		// Можно ли выбрать шар (следующие шары нельзя)
	
	public event System.EventHandler OnSelect;
	
	// Setting the ball shows its colour on the object's renderer.
	public Ball Ball {
		get {
			return ball;
		}
		set {
			ball = value;
			GetComponent<Renderer> ().material.color = ball.Color;
		}
	}
	
	public bool Selected {
		get {
			return selected;
		}
		set {
			selected = value;
		}
	}
	
	public bool Selectable {
		set {
			selectable = value;
		}
	}
	
	// Клик по шару
	public void OnMouseDown ()
	{
		if (selectable && OnSelect != null) {
			OnSelect (this, System.EventArgs.Empty);
		}
	}
	
	// Убрать шар со сцены
	public void Remove ()
	{
		Destroy (gameObject);
	}
}

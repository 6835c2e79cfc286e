/*
 * Carries the ball, cells and route from Field to its event handlers. Each constructor fills only
 * what its event needs and leaves the rest null.
 */
using UnityEngine;

public class FieldEventArgs : System.EventArgs {
	private Ball ball;
	private Cell sCell, fCell;
	
	private Cell[] route;
	
	public FieldEventArgs () {
		ball = null;
	}
	public FieldEventArgs (Ball ball) {
		this.ball = ball;
	}
	public FieldEventArgs (Ball ball, Cell cell) {
		this.ball = ball;
		this.sCell = cell;
	}
	public FieldEventArgs (Ball ball, Cell sCell, Cell fCell, Cell[] route) {
		this.ball = ball;
		this.sCell = sCell;
		this.fCell = fCell;
		this.route = route;
	}
	
	public Ball Ball {
		get { return ball; }
	}
	public Cell SCell {
		get { return sCell; }
	}
	/// <summary>
	/// Cell and SCell return the same stored cell.
	/// </summary>
	public Cell Cell {
		get { return sCell; }
	}
	public Cell FCell {
		get { return fCell; }
	}
	public Cell[] Route {
		get { return route; }
	}
}

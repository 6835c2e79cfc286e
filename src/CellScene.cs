/*
 * Holds a board cell and passes a click on it to the OnSelect subscribers, doing nothing when
 * there are none.
 */
using UnityEngine;

public class CellScene : MonoBehaviour {
	private Cell cell;					// Ячейка
	
	public event System.EventHandler OnSelect;
	
	public Cell Cell {
		get {
			return cell;
		}
		set {
			cell = value;
		}
	}
	
	// Клик по ячейке
	public void OnMouseDown ()
	{
		if (OnSelect != null) {
			OnSelect (this, System.EventArgs.Empty);
		}
	}
}

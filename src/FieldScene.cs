/*
 * Draws a Field as Unity objects and turns clicks on cells and balls into move requests. Field
 * events are not applied at once: each handler pushes a delegate, its sender and its args onto
 * three parallel queues. Update replays them in order and pauses whenever a ball is animating, so
 * adds and removals raised by the same move wait until the ball reaches its cell. Assigning Field
 * clears the scene, rebuilds every cell and ball object with their lookup dictionaries, and queues
 * a next-balls preview.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FieldScene : MonoBehaviour {
	
	/// <summary>
	/// Matches the handler signature so a queued action can be invoked later with the stored sender
	/// and args.
	/// </summary>
	private delegate void FieldSceneActions(object sender, FieldEventArgs e); 
	
	private Field field;							// Поле
	
	private GameObject cellPref;				// Префаб ячейки
	private GameObject ballPref;				// Префаб шара
	
	private Dictionary<Ball, BallScene> ball2BallScene = new Dictionary<Ball, BallScene> ();	// Словарь визуального шара по игровому шару
	private Dictionary<Cell, CellScene> cell2CellScene = new Dictionary<Cell, CellScene> (); 	// Словарь визуальной ячейки по игровой ячейке
	
	private BallScene selectedBallScene;	// Выбранный шар
	
	private bool animateBallMoving; 		// Включена ли анимация
	/// <summary>
	/// Steps per second. f = elapsed × 30 reaches 1 after about 0.033 s, so each hop between
	/// adjacent cells takes about that long.
	/// </summary>
	private float ballMoveSpeed = 30f;		// Скорость перемещенния шаров
	
	private float moveTime;					// Время перемещения шара
	private BallScene movingBall; 			// Перемещаемый шар
	private Cell[] moveRoute; 				// Маршрут перемещения
	private int moveRouteIndex; 			// Текущий индекс маршрута
	/// <summary>
	/// The three queues are always enqueued and dequeued together, so the same index in each
	/// belongs to one event.
	/// </summary>
	private Queue<FieldSceneActions> actionsQueue = new Queue<FieldSceneActions> ();
	private Queue<object> actionsSenders = new Queue<object> ();
	private Queue<FieldEventArgs> actionsEvents = new Queue<FieldEventArgs> ();
	
	private GameObject ballMoveNode;			// Объект перемещения шара
	
	private GameObject nextBallsNode;			// Объект с следующими шарами
	
	private bool actable = true;				// В настоящий момент могут ли пользователя совершать действия
	
	public AudioSource fadeoutSound;
	
	public GameObject CellPref {
		set {
			cellPref = value;
		}
	}

	public GameObject BallPref {
		set {
			ballPref = value;
		}
	}
	
	public bool AnimateBallMoving {
		set {
			animateBallMoving = value;
		}
	}

	/// <summary>
	/// CellPref and BallPref must be set before this, because rebuilding instantiates them.
	/// </summary>
	public Field Field {
		set {
			selectBallScene (null);
			field = value;	// Установка поля
			
			// навешивание событий
			field.OnAddBall += field_OnAddBall;
			field.OnMoveBall += field_OnMoveBall;
			field.OnRemoveBall += field_OnRemoveBall;
			field.OnNextBallsGenerate += field_OnNextBallsGenerate;
			
			// Unity defers Destroy to the end of the frame, so childCount does not shrink while
			// this loop walks the children by index.
			for (int i = 0; i < transform.childCount; i++) {	// Очистка сцены
				Destroy(transform.GetChild(i).gameObject);
			}
		
			// Перепись всех ячеек и шаров
			ball2BallScene = new Dictionary<Ball, BallScene>();
			cell2CellScene = new Dictionary<Cell, CellScene>();
			foreach (Cell cell in field.Cells) {
				addCellScene(cell);
			}
			foreach (Cell cell in field.Cells) {
				if (cell.Ball != null) {
					addBallScene(cell.Ball, cell);
				}
			}
		
			// Goes through the queue like a field event, so the preview is drawn on the next
			// Update.
			field_OnNextBallsGenerate (field, new FieldEventArgs ());
		}
	}
	
	// Генерация новой ячейки
	private void addCellScene (Cell cell)
	{
		GameObject CellNode = new GameObject ();	// ноды для внутренней логики 
		CellNode.name = string.Format("Cell {0}x{1}", cell.Position.x, cell.Position.y);
		CellNode.transform.parent = transform;
		// The node sits at the cell's grid position. The cell object is one unit along z under it,
		// while balls sit at the node's origin.
		CellNode.transform.localPosition = cell.Position;
		CellNode.transform.localRotation = Quaternion.identity;
		CellNode.transform.localScale = Vector3.one;

		GameObject cellObject = Instantiate (cellPref) as GameObject; // Объект ячейки
		cellObject.name = "Cell";
		cellObject.transform.parent = CellNode.transform;
		cellObject.transform.localPosition = Vector3.forward;
		cellObject.transform.localRotation = Quaternion.identity;
		cellObject.transform.localScale = Vector3.one;
		CellScene cellScene = cellObject.AddComponent<CellScene>();	// Скрипт ячейки
		cellScene.Cell = cell;
		cellScene.OnSelect += CellScene_OnSelect;

		cell2CellScene.Add (cell, cellScene);
	}
	
	// Генерация нового шара
	private void addBallScene (Ball ball, Cell cell)
	{
		if(ball==null){throw new System.Exception("Ball is null");}
		GameObject ballObject = Instantiate (ballPref) as GameObject;
		ballObject.name = "Ball";
		// The ball is parented to the cell's node, not to the cell object, so it shares the grid
		// position without the z offset.
		ballObject.transform.parent = cell2CellScene [cell].transform.parent;
		ballObject.transform.localPosition = Vector3.zero;
		ballObject.transform.localRotation = Quaternion.identity;
		ballObject.transform.localScale = Vector3.one;
		BallScene ballScene = ballObject.AddComponent<BallScene>();
		ballScene.Ball = ball;
		ballScene.OnSelect += BallScene_OnSelect;
		
		ball2BallScene.Add (ball, ballScene);
	}
	
	// Удаление шара
	private void removeBallScene (Ball ball)
	{
		if (selectedBallScene != null && selectedBallScene.Ball == ball) { 	// Если удаляемый шар выбран
				selectBallScene (null);										// Отменить выбор
		}
		ball2BallScene [ball].Remove ();								
		ball2BallScene.Remove (ball);
		// Plays on every removal, including the non-animated move path, which removes and re-adds
		// the ball.
		fadeoutSound.Play ();
	}
	
	// Обработчик события на добавление шара
	public void field_OnAddBall (object sender, FieldEventArgs e)
	{
		// Only records the event. The scene changes when Update replays it.
		actionsQueue.Enqueue (actionOnAddBall);
		actionsSenders.Enqueue (sender);
		actionsEvents.Enqueue (e);
	}
	
	private void actionOnAddBall (object sender, FieldEventArgs e)
	{
		addBallScene (e.Ball, e.Cell);
	}
	
	// Обработчик события на перемещение шара
	public void field_OnMoveBall (object sender, FieldEventArgs e)
	{
		actionsQueue.Enqueue (actionOnMoveBall);
		actionsSenders.Enqueue (sender);
		actionsEvents.Enqueue (e);
	}
	private void actionOnMoveBall (object sender, FieldEventArgs e)
	{
		selectBallScene (null); 
		// With animation on, this only stores the route. Update moves the ball, and while
		// movingBall is set, no further queued actions run. The BallScene stays mapped to the same
		// ball.
		if (animateBallMoving) {		// Если анимация перемещения включена анимировать перемещение
			moveTime = Time.time;
			movingBall = ball2BallScene [e.Ball];
			moveRoute = e.Route;
			moveRouteIndex = 0;
		} else {						// Иначе пересоздать шар в конечной ячейке
			removeBallScene (e.Ball);
			addBallScene (e.Ball, e.FCell);
		}
	}
	
	// Обработчик события на удаление шара
	public void field_OnRemoveBall (object sender, FieldEventArgs e)
	{
		actionsQueue.Enqueue (actionOnRemoveBall);
		actionsSenders.Enqueue (sender);
		actionsEvents.Enqueue (e);
	}
	private void actionOnRemoveBall (object sender, FieldEventArgs e)
	{
		removeBallScene (e.Ball);
	}
	
	// Обработчик события на генерацию шаров
	private void field_OnNextBallsGenerate (object sender, FieldEventArgs e)
	{
		actionsQueue.Enqueue (actionOnNextBallsGenerate);
		actionsSenders.Enqueue (sender);
		actionsEvents.Enqueue (e);
	}
	private void actionOnNextBallsGenerate (object sender, FieldEventArgs e)
	{
		Destroy (nextBallsNode);
		nextBallsNode = new GameObject ("NextBallsNode");
		// Read at replay time, so it shows the field's next balls as they are then, not when the
		// event fired.
		Ball[] nextBalls = (sender as Field).NextBalls;
		for (int i = 0; i < nextBalls.Length; i++) {
			GameObject nextBallObject = new GameObject (string.Format("NextBallNode_{0}", i));
			nextBallObject.transform.parent = nextBallsNode.transform;
			// Preview balls are placed one unit apart along x, then the whole node is moved to
			// (9.6, 6.2).
			nextBallObject.transform.position = new Vector3 (i, 0, 0);
			nextBallObject.transform.localScale = new Vector3 (0.8f, 0.8f, 0.8f);
			GameObject ballObject = Instantiate (ballPref) as GameObject; // Объект шара
			ballObject.transform.parent = nextBallObject.transform;
			BallScene ballScene = ballObject.AddComponent<BallScene> (); // Скрипт шара
			// Preview balls are not selectable and are not added to ball2BallScene, so field
			// events never reach them.
			ballScene.Selectable = false;
			ballScene.Ball = nextBalls [i];
		}
		nextBallsNode.transform.position = new Vector3 (9.6f, 6.2f, 0);
	}
	
	// Обработка кликов по ячейка
	private void CellScene_OnSelect (object sender, System.EventArgs e)
	{
		if (actable) {
			selectCellScene ((CellScene)sender);
		}
	}
	
	// Обработка кликов по шарам
	private void BallScene_OnSelect (object sender, System.EventArgs e)
	{
		if (actable) {
			selectBallScene ((BallScene)sender);
		}
	}
	
	// Обработка кликов по игровым ячейкам
	private void selectCellScene (CellScene cellScene)
	{
		// Clicking an occupied cell acts as a click on its ball. Clicking an empty cell asks Field
		// to move the selected ball. If Field finds no route, nothing is queued and nothing
		// changes on screen.
		if (cellScene.Cell.Ball != null) { 	// Если в ячейке есть шар
			selectBallScene (ball2BallScene [cellScene.Cell.Ball]);
		} else if (selectedBallScene != null) { 	// Если шар выбран и ячейка не занята
			field.MoveBall (field.Ball2Cell (selectedBallScene.Ball), cellScene.Cell); // Попытка переместить шар в выбранную ячейку
		}
	}
	
	// Обработка кликов по шарам
	private void selectBallScene (BallScene ballScene)
	{
		// This is a toggle. Clicking the selected ball again turns it off and clears the
		// selection. Clicking another ball turns that one on and the old one off. Passing null
		// only clears the selection.
		if (ballScene != null) {
			ballScene.Selected = ! ballScene.Selected;
		}
		if (ballScene != selectedBallScene) {
			if (selectedBallScene != null) {
				selectedBallScene.Selected = false;
			}
			selectedBallScene = ballScene;
		} else {
			selectedBallScene = null;
		}
	}
	
	public void Update ()
	{
		// Drains the whole queue each frame until an action starts a move animation. The rest
		// waits for later frames.
		while (actionsQueue.Count > 0 && movingBall == null) {
			actionsQueue.Dequeue () (actionsSenders.Dequeue (), actionsEvents.Dequeue());
		}
		if (movingBall != null) {
			// The ball is moved under a temporary node, and that node slides along the route.
			if (ballMoveNode == null) {
				ballMoveNode = new GameObject ("BallMoveNode");
				ballMoveNode.transform.parent = transform;
				movingBall.transform.parent = ballMoveNode.transform;
			}
			// For a 3-cell route, the node lerps from cell 0 to 1 and then from 1 to 2. Each time
			// f reaches 1, it snaps to the next cell and restarts the timer. At index 2, the check
			// 3 < 3 fails and the move finishes.
			if (moveRouteIndex + 1 < moveRoute.Length) {
				float f = (Time.time - moveTime) * ballMoveSpeed;
				if (f < 1f) {
					ballMoveNode.transform.localPosition = Vector2.Lerp (moveRoute [moveRouteIndex].Position, moveRoute [moveRouteIndex + 1].Position, f);
				} else {
					ballMoveNode.transform.localPosition = moveRoute [moveRouteIndex + 1].Position;
					moveTime = Time.time;
					moveRouteIndex ++;
				}
			} else {
				// The ball is reparented to the last route cell's node, and the temporary node is
				// discarded. Clearing movingBall lets queued actions run again.
				movingBall.transform.parent = cell2CellScene [moveRoute [moveRoute.Length - 1]].transform.parent;
				movingBall = null;
				Destroy (ballMoveNode);
			}
		}
	}
	
	/// <summary>
	/// The preview node is created at the scene root, not under this object. GameScript calls this
	/// before destroying the scene object, so the preview is removed as well.
	/// </summary>
	public void Destroy ()
	{
		if (nextBallsNode != null) {
			Destroy (nextBallsNode);
		}
	}
	
	public void ActivatedMenu(object sender, System.EventArgs e) {
		// Clicks are ignored while the GuiScript sending this event reports its menu as active.
		actable = !(sender as GuiScript).ActivatedMenu;
	}
	
}

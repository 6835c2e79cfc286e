using UnityEngine;
using System.Collections.Generic;

/*Основные классы
 * Ball - Шар
 * Cell - Ячейка
 * Field - Игровое поле
 * Остальное - вспомогательные классы
 */

public class Field
{
	private int nextBallCount; // Число следующих шаров
	private int removeBallsCount; // Число шаров в линию для удаления
	private Color[] colors; // Цвета шаров
	private List<Cell> cells = new List<Cell>(); // Все ячейки
	private Dictionary<Vector2, Cell> position2Cell = new Dictionary<Vector2, Cell> (); // Словарь ячейки по её положению
	private Dictionary<Ball, Cell> ball2Cell = new Dictionary<Ball, Cell> (); // Словарь ячейки по её шару
	
	private Ball[] nextBalls; // Следующие шары
	private Cell[] nextCells; // Предварительные ячейки
	
	private int score; // Текущий счёт игры
	private int hiScore; // Рекорд
	
	public bool gameEnded; // Окончена ли игра
	
	public Field (int size, Color[] colors, int nextBallCount, int removeBallsCount, int hiScore)
	{
		this.nextBallCount = nextBallCount;
		this.removeBallsCount = removeBallsCount;
		this.hiScore = hiScore;
		
		this.colors = colors;
		for (int i = 0; i < size; i++) {
			for (int j = 0; j < size; j++) {
				Cell cell = new Cell (new Vector2 (i, j));
				addCell (cell);
			}
		}

		// This seeds the board with one set of balls, clears any line they form by chance, and
		// then draws the set shown as next.
		generateNextBalls ();
		addBalls (nextBalls, nextCells);
		clearCheckedCells (nextCells);
		generateNextBalls ();
	}
	
	public Field (FieldSerializing fieldSerializing)
	{
		this.nextBallCount = fieldSerializing.NextBallCount;
		this.removeBallsCount = fieldSerializing.RemoveBallsCount;
		
		colors = new Color[fieldSerializing.Colors.Count];
		for (int i = 0; i < fieldSerializing.Colors.Count; i++) {
			float[] colorCell = fieldSerializing.Colors [i];
			colors [i] = new Color (colorCell [0], colorCell [1], colorCell [2], colorCell [3]);
		}
		
		foreach (CellSerializing cellSerializing in fieldSerializing.Cells) {
			cells.Add(new Cell (cellSerializing));
		}
		
		position2Cell = genP2C (cells);
		ball2Cell = genB2C (cells);
		
		// Both arrays are sized by NextBallCount while the saved lists may be shorter.
		// ToSerializing skips null next cells, so trailing slots stay null, which addBalls reads
		// as no free space.
		nextBalls = new Ball[fieldSerializing.NextBallCount];
		for (int i = 0; i < fieldSerializing.NextBalls.Length; i++) {
			nextBalls [i] = new Ball (fieldSerializing.NextBalls [i]);
		}
		
		nextCells = new Cell[fieldSerializing.NextBallCount];
		for (int i = 0; i < fieldSerializing.NextCells.Count; i++) {
			float[] p = fieldSerializing.NextCells [i];
			// The key is rebuilt from the saved floats. It must match a Position in position2Cell
			// exactly, or the lookup throws.
			nextCells [i] = position2Cell [new Vector2 (p [0], p [1])];
		}
		
		score = fieldSerializing.Score;
		gameEnded = fieldSerializing.GameEnded;
	}
	
	private Dictionary<Vector2, Cell> genP2C (List<Cell> cells)
	{
		Dictionary<Vector2, Cell> p2c = new Dictionary<Vector2, Cell> ();
		foreach (Cell cell in cells) {
			p2c.Add (cell.Position, cell);
		}
		return p2c;
	}
	
	private Dictionary<Ball, Cell> genB2C (List<Cell> cells)
	{
		Dictionary<Ball, Cell> b2c = new Dictionary<Ball, Cell> ();
		foreach (Cell cell in cells) {
			if (cell.Ball != null) {
				b2c.Add (cell.Ball, cell);
			}
		}
		return b2c;
	}
	
	public FieldSerializing ToSerializing ()
	{
		List<float[]> f2SColors = new List<float[]> ();
		foreach (Color color in colors) {
			float[] fColor = new float[4];
			for (int i = 0; i < 4; i++) {
				fColor [i] = color [i];
			}
			f2SColors.Add (fColor);
		}
		
		List<CellSerializing> f2SCells = new List<CellSerializing> ();
		foreach (Cell cell in cells) {
			f2SCells.Add (cell.ToSerializing ());
		}
		
		BallSerializing[] f2SnextBalls = new BallSerializing[nextBalls.Length];
		for (int i = 0; i < nextBalls.Length; i++) {
			if (nextBalls [i] != null) {
				f2SnextBalls [i] = nextBalls [i].ToSerializing ();
			}
		}
		
		List<float[]> f2SnextCells = new List<float[]> ();
		for (int i = 0; i < nextCells.Length; i++) {
			if (nextCells [i] != null) {
				f2SnextCells.Add (new float[]{ nextCells [i].Position [0], nextCells [i].Position [1] });
			}
		}
		
		return new FieldSerializing (nextBallCount, removeBallsCount, f2SColors, f2SCells, f2SnextBalls, f2SnextCells, score, gameEnded);
	}
	
	// Ячейки
	public Cell[] Cells {
		get {
			return cells.ToArray ();
		}
	}
	
	// Получить ячейку в которой находится шар
	public Cell Ball2Cell (Ball ball)
	{
		return ball2Cell [ball];
	}

	// Добавить ячейку
	private void addCell (Cell cell)
	{
		// The duplicate test is by cell instance. A second cell at an already used position is
		// rejected by Dictionary.Add instead.
		if (position2Cell.ContainsValue (cell)) {	// Проверка на дубликаты
			throw new System.Exception(string.Format("Trying add dublicate cell:{0}", cell.GetHashCode()));
		}
		
		cells.Add (cell);
		position2Cell.Add (cell.Position, cell);
	}

	// События:
	public event System.EventHandler<FieldEventArgs> OnAddBall; // Добавление шара
	public event System.EventHandler<FieldEventArgs> OnMoveBall; // Перемещение шара
	public event System.EventHandler<FieldEventArgs> OnRemoveBall; // Удаление шара
	
	public event System.EventHandler<FieldEventArgs> OnHiScoreSet; // Новый рекорд
	public event System.EventHandler<FieldEventArgs> OnScoreSet; // Очков за игру
	
	public event System.EventHandler<FieldEventArgs> OnNextBallsGenerate; // Сгенерированы новые шары
	
	public event System.EventHandler<FieldEventArgs> OnEndGame; // Игра окончена

	// Следующие шары
	public Ball[] NextBalls {
		get {
			return nextBalls;
		}
	}

	// Следующие ячейки
	public Cell[] NextCells {
		get {
			return nextCells;
		}
	}

	// Очков за игру
	public int Score {
		get {
			return score;
		}
		// Setting the score raises OnScoreSet and, when it beats the record, also sets HiScore.
		// Resetting it to 0 never lowers the record.
		set {
			score = value;
			if (OnScoreSet != null) {
				OnScoreSet (this, new FieldEventArgs ());
			}
			if (score > hiScore) {
				HiScore = score;
			}
		}
	}
	
	// Рекорд
	public int HiScore {
		get {
			return hiScore;
		}
		set {
			hiScore = value;
			if (OnHiScoreSet != null) {
				OnHiScoreSet (this, new FieldEventArgs ());
			}
		}
	}
	
	// Добавление шара в поле
	private void addBall (Ball ball, Cell cell)
	{
		if (cell.Ball != null) { // Проверка занята ли ячейка (на всякий случай)
			throw new System.Exception(string.Format("Trying add ball:{0} in occupied cell:{1} at {2}",ball.GetHashCode(), cell.GetHashCode(), cell.Position));
		}

		cell.Ball = ball;			// Помещение шара в ячейку 
		ball2Cell.Add (ball, cell);	// Привязка ячейка по шару
		
		if (OnAddBall != null) {	// Отправка событи если они прикручены
			OnAddBall (this, new FieldEventArgs (ball, cell));
		}
	}
	
	// Добавлене нескольких шаров в поле
	private void addBalls (Ball[] balls, Cell[] cells)
	{	// Проверка равно ли число шаров и ячеекм (на всякий случай)
		if (balls.Length != cells.Length) {
			throw new System.Exception("Balls count not equal cells count");
		}
		for (int i = 0; i < balls.Length; i++) {
			if (balls [i] == null) {
				throw new System.Exception("Null instead Ball");
			}
			// A null cell means getRandomFreeCell ran out of free cells. Balls before it are
			// already placed, and the rest are dropped.
			if (cells [i] != null) {
				addBall (balls [i], cells [i]);
			} else {	// Если нет свободно места на поле игра заканчивается
				EndGame ();
				return;
			}
		}
	}
	
	// Конец игры
	private void EndGame ()
	{
		gameEnded = true;
		if (OnEndGame != null) {
			OnEndGame (this, new FieldEventArgs ());
		}
	}
	
	// Удаление шара в ячейке
	private void clearCell (Cell cell)
	{
		Ball ball = cell.Ball;
		ball2Cell.Remove (ball);
		cell.Ball = null;
		if (OnRemoveBall != null) {
			OnRemoveBall (this, new FieldEventArgs (ball));
		}
	}
	
	// Перемещение шара из ячейки в ячейку
	private void moveBall (Cell sCell, Cell fCell, Cell[] route)
	{
		Ball ball = sCell.Ball;
		ball2Cell.Remove (ball);
		sCell.Ball = null;
		
		fCell.Ball = ball;
		ball2Cell.Add (ball, fCell);
		
		if (OnMoveBall != null) {
			OnMoveBall (this, new FieldEventArgs (ball, sCell, fCell, route));
		}
	}
	
	// Событие вызываемое при попытке переместить шар
	public void MoveBall (Cell sCell, Cell fCell)
	{
		if (movingBall (sCell, fCell)) { // Если перемещение прошло успешно
			// If the ball lands on a cell reserved for a coming ball, that reservation is moved
			// elsewhere. getRandomFreeCell can return null when no cell is free, and addBalls then
			// ends the game.
			for (int i = 0; i < nextCells.Length; i++) {
				if (nextCells[i] == fCell) { // В случае перемещения шара в предварительную ячейку генрится новая предварительная ячейка на замену
					nextCells[i] = getRandomFreeCell();
					break;
				}
			}
			// Balls are placed only when the move cleared nothing. After placing, the new balls
			// are checked for lines, and then free space is tested. generateNextBalls must run
			// last because getFreeCells excludes the current nextCells.
			if (!clearCheckedCells (fCell)) { // Проверка удалились ли шары из-за перемещения, если нет, то генерятся следующие шары и проверяются следующие ячейки и т.д.
				addBalls (nextBalls, nextCells);
				if (!gameEnded) {
					clearCheckedCells (nextCells);
					if (getFreeCells().Length == 0) {
						EndGame ();
					}
					generateNextBalls ();
				}
			}
			// The board is saved after every accepted move, including the one that ends the game.
			// An unreachable target does not save.
			FieldSerializer.SerField2File(this);
		}
	}
	
	// Перемещение шара
	private bool movingBall (Cell sCell, Cell fCell)
	{
		if (sCell.Ball == null) { // Проверка на наличие шара
			throw new System.Exception("No ball to move");
		}
		if (fCell.Ball != null) { // Проверка на то, что ячейка свободна
			throw new System.Exception("Finish cell is not free");
		}
		
		// The path search walks only free neighbours, so balls block the route. A null result
		// means the move is refused with no state change.
		Cell[] route = LeeAlgorithm<Cell>.GetRoute (sCell, fCell, GetFreeNeighborCells); // Поиск пути для шара, если путь не найден, то в route == null
		if (route != null) {
			moveBall (sCell, fCell, route); // Перемещение шара
			return true;
		}
		
		return false;
	}


	// Получение смежных ячеек в которых нет шара
    public Cell[] GetFreeNeighborCells(Cell cell)
    {
        List<Cell> neighbors = new List<Cell>();
        Cell v = getNeighborCell(cell, new Vector2(0, 1));
        if (v != null && v.Ball == null)
        {
            neighbors.Add(v);
        }
        Cell a = getNeighborCell(cell, new Vector2(0, -1));
        if (a != null && a.Ball == null)
        {
            neighbors.Add(a);
        }
        Cell h = getNeighborCell(cell, new Vector2(1, 0));
        if (h != null && h.Ball == null)
        {
            neighbors.Add(h);
        }
        Cell b = getNeighborCell(cell, new Vector2(-1, 0));
        if (b != null && b.Ball == null)
        {
            neighbors.Add(b);
        }
        return neighbors.ToArray();
    }

    // Получение смежной ячейки по положению
    private Cell getNeighborCell(Cell cell, Vector2 direction)
    {
        if (!position2Cell.ContainsKey(cell.Position + direction))
        {
            return null;
        }
        return position2Cell[cell.Position + direction];
    }

	// Проверка ячейки с удалением если необходимо (см. описание метода clearCheckedCells)
	private bool clearCheckedCells (Cell cell)
	{
		List<Ball> checkedBalls = checkPosition (cell.Position); // Поиск одинаковых шаров в линию с шаром из ячейки
		if (checkedBalls.Count > 0) {
			foreach (Ball ball in checkedBalls) {
				clearCell (ball2Cell [ball]); // Удаление шаров если они есть
			}
			// Points are count * (count / 5) * 10 with integer division, so a cleared line shorter
			// than five scores nothing. For example, 5 balls give 5*1*10 = 50, 9 balls give 9*1*10
			// = 90 and 10 balls give 10*2*10 = 200.
			Score += checkedBalls.Count * (checkedBalls.Count / 5) * 10;
			return true;
		}
		return false;
	}
	
	// Проверка ячеек на наличие линий из одинаковых шаров и их удаление
	private void clearCheckedCells (Cell[] cells)
	{
		// A HashSet is used because two neighbouring placed balls can report the same line, and
		// clearCell would otherwise run twice on one ball and fail the ball2Cell lookup.
		HashSet<Ball> trashBalls = new HashSet<Ball> (); // Так как на шары может быть направлено 2 проверки 
														 // то в случае попадания в линию, другая проверка не проходит
														 // дополнительно из-за этого добавляется проверка на дубликаты
		foreach (Cell cell in cells) {
			List<Ball> cb = checkPosition (cell.Position);
			foreach (Ball b in cb) {
				trashBalls.Add (b);
			}
		}
		if (trashBalls.Count > 0) {
			foreach (Ball trashBall in trashBalls) {
				clearCell (ball2Cell [trashBall]);
			}
			// This uses the same formula as the single-cell overload, but it is applied to the
			// merged set, so a ball crossed by two checked lines is counted once.
			Score += trashBalls.Count * (trashBalls.Count / 5) * 10;
		}
	}
	
	// Генерация нового set'а шаров
	private void generateNextBalls ()
	{
		nextBalls = getRandomBall (nextBallCount);
		nextCells = getRandomFreeCell (nextBallCount);
		if (OnNextBallsGenerate != null) {
			OnNextBallsGenerate (this, new FieldEventArgs ());
		}
	}

	// Получение случайного шара
	private Ball getRandomBall ()
	{
		return new Ball (getRandomColor ());
	}

	// Получение случайных шаров с заданным количеством
	private Ball[] getRandomBall (int count)
	{
		Ball[] balls = new Ball[count];
		for (int i = 0; i < count; i++) {
			balls [i] = getRandomBall ();
		}
		return balls;
	}
	
	// Получение случайного цвета
	private Color getRandomColor ()
	{
		return colors [Random.Range (0, colors.Length)];
	}
	
	// Получение случайной свободной ячейки
	private Cell getRandomFreeCell ()
	{
		return getRandomFreeCell (1) [0];
	}

	// Получение случайных свободных ячейк с заданным количеством
	private Cell[] getRandomFreeCell (int count)
	{
		List<Cell> list = new List<Cell> (getFreeCells ());
		Cell[] cells = new Cell[count];
		for (int i = 0; i < count; i++) {
			// When fewer free cells exist than requested, the remaining entries stay null.
			if (list.Count <= 0) {
				break;
			}
			int k = Random.Range (0, list.Count);
			Cell cell = list [k];
			cells [i] = cell;
			list.Remove (cell);
		}
		return cells;
	}
	
	// Получение всех свободных ячеек
	private Cell[] getFreeCells ()
	{
		// Cells already reserved for the next balls count as occupied, so two reservations never
		// share a cell.
		List<Cell> freeCells = new List<Cell> ();
		List<Cell> nextCells;
		if (this.nextCells != null) {
			nextCells = new List<Cell> (this.nextCells);
		} else {
			nextCells = new List<Cell>();
		}
		foreach (Cell c in cells) {
			if (c.Ball == null && ! nextCells.Contains(c)) {
				freeCells.Add (c);
			}
		}
		return freeCells.ToArray ();
	}

	// Проверка на наличие линии с шаром
	// В случае обнаружения возвращает все шары принимающие участие в этой линии
	private List<Ball> checkPosition (Vector2 position)
	{
		List<Ball> trashBall = new List<Ball> ();
		List<Ball> _v = checkV (position); // Вертикаль
		List<Ball> _h = checkH (position); // Горизонталь
		List<Ball> _a = checkA (position); // Диагональ /
		List<Ball> _b = checkB (position); // Диагональ \
		// A ball sitting on two qualifying lines, such as a cross, is added once. All qualifying
		// lines are cleared together.
		if (_v.Count >= removeBallsCount) {
			addUniqBalls (ref trashBall, _v);
		}
		if (_h.Count >= removeBallsCount) {
			addUniqBalls (ref trashBall, _h);
		}
		if (_a.Count >= removeBallsCount) {
			addUniqBalls (ref trashBall, _a);
		}
		if (_b.Count >= removeBallsCount) {
			addUniqBalls (ref trashBall, _b);
		}
		return trashBall;
	}

	// Проверка на наличие линии с шаром (по вертикали)
	private List<Ball> checkV (Vector2 position)
	{
		return checkLine (position, new Vector2 (0, -1), new Vector2 (0, 1));
	}
	
	// Проверка на наличие линии с шаром (по горизонтали)
	private List<Ball> checkH (Vector2 position)
	{
		return checkLine (position, new Vector2 (-1, 0), new Vector2 (1, 0));
	}
	
	// Проверка на наличие линии с шаром (вдоль '/')
	private List<Ball> checkA (Vector2 position)
	{
		return checkLine (position, new Vector2 (-1, -1), new Vector2 (1, 1));
	}
	
	// Проверка на наличие линии с шаром (вдоль '\')
	private List<Ball> checkB (Vector2 position)
	{
		return checkLine (position, new Vector2 (-1, 1), new Vector2 (1, -1));
	}
	
	// Проверка на наличие линии с шаром (в указанных направлениях)
	private List<Ball> checkLine (Vector2 position, Vector2 direction1, Vector2 direction2)
	{
		List<Ball> balls = new List<Ball> ();
		Vector2 tPosition1 = position + direction1;
		Vector2 tPosition2 = position + direction2;
		Ball ball = position2Cell [position].Ball;
		if (ball != null) {
			balls.Add (ball);
			Ball ballInDirection1 = null;
			if (position2Cell.ContainsKey (tPosition1)) {
				ballInDirection1 = position2Cell [tPosition1].Ball;
			}
			Ball ballInDirection2 = null;
			if (position2Cell.ContainsKey (tPosition2)) {
				ballInDirection2 = position2Cell [tPosition2].Ball;
			}
			while (ballInDirection1 != null && ballInDirection1.Color == ball.Color) {
				balls.Add (ballInDirection1);
				tPosition1 += direction1;
				if (! position2Cell.ContainsKey (tPosition1)) {
					break;
				}
				ballInDirection1 = position2Cell [tPosition1].Ball;
			}
			while (ballInDirection2 != null && ballInDirection2.Color == ball.Color) {
				balls.Add (ballInDirection2);
				tPosition2 += direction2;
				if (! position2Cell.ContainsKey (tPosition2)) {
					break;
				}
				ballInDirection2 = position2Cell [tPosition2].Ball;
			}
		}
		return balls;
	}
	
	private void addUniqBalls (ref List<Ball> orig, List<Ball> add)
	{
		foreach (Ball ball in add) {
			if (! orig.Contains (ball)) {
				orig.Add (ball);
			}
		}
	}
}

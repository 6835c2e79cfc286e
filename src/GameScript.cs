using UnityEngine;

public class GameScript : MonoBehaviour
{
	public int FieldSize = 9; 							// Длинна стороны поля
	public int NextBallsCount = 3; 						// Число следующих шаров
	public int RemoveBallsCount = 5; 					// Число шаров в линию для удаления
	public bool AnimateBallMoving = true; 				// Анимация перемещения шаров

	public bool OrthographicCamera = true; 				// Ортографическая камера
	public GameObject CellPref; 						// Префаб ячейки
	public GameObject BallPref; 						// Префаб шара
	public AudioSource fadeoutSound; 					// Звук удаления шаров
	public Color[] Colors; 								// Доступные цвета
	public CameraSettings OrthographicCameraSettings; 	// Настройки ортографической камеры
	public CameraSettings PerspectiveCameraSettings; 	// Настройки перспективной камеры
	public GameObject GuiScript; 						// Объект с GUI

	public bool StartOnAwake; 							// Начинать новую игру при запуске (для отладки)
	private Field field; 								// Поле (игровая сущность)

	private FieldScene fieldScene; 						// Поле (Сцена)
	private GameObject fieldSceneObject;				// Объект для сцены

	public bool GameStarted;							// Начата ли игра
	

	public void Awake ()
	{
		// Камера по выбранному пресету
		CameraSettings cameraSettings = OrthographicCamera ? OrthographicCameraSettings : PerspectiveCameraSettings;
		Camera.main.orthographic = OrthographicCamera;
		Camera.main.transform.position = cameraSettings.Position;
		Camera.main.transform.rotation = cameraSettings.Rotation;
		if (System.IO.File.Exists (FieldSerializer.fileName)) {
			GuiScript.GetComponent<GuiScript>().Continuable = true;
		}
	}



	// Начать новую игру
	public void StartNew ()
	{
		StartNew (null);
	}
	public void StartLoad ()
	{
		if (field == null) {
			Field savedField = FieldSerializer.SerFile2Field ();
			// The save file is read a second time here, so the field that is started is a fresh
			// instance rather than the one checked.
			if (! savedField.gameEnded ) {
				StartNew (FieldSerializer.SerFile2Field ());
			} else {						// Законченную игру не продолжить: обратно в меню
				GuiScript.GetComponent<GuiScript> ().ShowEnd (savedField, new FieldEventArgs ());
			}
		}
	}
	public void StartNew (Field nField)
	{
		int hiScore = PlayerPrefs.GetInt ("HiScore", 0); // Загрузка сохранённого рекорда
		
		// On a restart, the old score is zeroed before the old field is dropped, so the GUI score
		// display resets.
		if (fieldSceneObject != null) { 	// Если сцена есть
			field.Score = 0; 				// Сброс счёта
			GuiScript.GetComponent<GuiScript> ().OnActivatedMenu -= fieldScene.ActivatedMenu;	// Отписать старую сцену
			fieldScene.Destroy(); 			// Уничтожить сцену
			Destroy (fieldSceneObject);		// Уничтожить объект сцены
		}

		// Создание новой казуальной сущности
		bool loadGame = false;
		if (nField != null) {
			field = nField;
			field.HiScore = hiScore;	// Рекорд из PlayerPrefs
			loadGame = true;
		} else {
			field = new Field (FieldSize, Colors, NextBallsCount, RemoveBallsCount, hiScore);
		}

		// Создание визуальной сущности
		fieldSceneObject = new GameObject ("FieldScene");
		fieldScene = fieldSceneObject.AddComponent<FieldScene> ();
		fieldScene.CellPref = CellPref;
		fieldScene.BallPref = BallPref;
		// The Field setter subscribes the scene to board events, so this must happen before any
		// move.
		fieldScene.Field = field;
		fieldScene.AnimateBallMoving = AnimateBallMoving;
		fieldScene.fadeoutSound = fadeoutSound;


		// Визуализация интерфейса игры
		GuiScript guiScript = GuiScript.GetComponent<GuiScript> ();
		guiScript.HiScore = hiScore;
		field.OnScoreSet			+= guiScript.SetScore;
		field.OnHiScoreSet			+= guiScript.SetHiScore;
		field.OnEndGame				+= EndGame;
		field.OnEndGame				+= guiScript.ShowEnd;
		guiScript.OnActivatedMenu	+= fieldScene.ActivatedMenu;
		
		GameStarted = true;
		
		// A new game is saved at once, while a loaded game only updates the GUI.
		if (loadGame) {
			guiScript.OnLoadedGame ();
			guiScript.SetScore (field.Score);
		} else {
			FieldSerializer.SerField2File(field);
		}
	}
	public void EndGame (object sender, FieldEventArgs e)
	{
		GameStarted = false;
	}
}

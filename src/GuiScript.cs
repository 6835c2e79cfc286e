/*
 * Drives the main menu and the in-game UI. It shows or hides the menu through the Animator bool
 * "MenuActive", shows or hides the game UI, the quit prompt and the Continue button, and starts
 * games through the GameScript component. Every menu change goes through setActivatedMenu, which
 * raises OnActivatedMenu so listeners can follow menu state. The Field event handlers write score
 * and high-score text, and the high score is also saved to PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.UI;

public class GuiScript : MonoBehaviour {
	public GameObject MenuGui;
	public GameObject GameUi;
	public GameObject GameScript;
	public GameObject Asker;
	public GameObject ContinueButton;
	public GameObject ScoreTextObject;
	public GameObject HiScoreTextObject;
	/// <summary>
	/// Read only in Start to decide whether Continue is shown at launch.
	/// </summary>
	public bool Continuable = false;
	public GameObject menuMusicButton;
	public AudioSource clickSound;
	public AudioSource backgroundMusic;

	/// <summary>
	/// True while the menu or the quit prompt is up, even when the menu animation is hidden.
	/// </summary>
	private bool activatedMenu = false;
	private int hiScore = 0;
		
	public bool ActivatedMenu
	{
		get {
			return activatedMenu;
		}
	}
		
	/// <summary>
	/// Raises the event on every call, even when the value does not change.
	/// </summary>
	private void setActivatedMenu(bool value)
	{
		activatedMenu = value;
		if(OnActivatedMenu != null)
		{
			OnActivatedMenu(this, System.EventArgs.Empty);
		}
	}

	public event System.EventHandler OnActivatedMenu;
	
	private void showMenu(bool value)
	{
		MenuGui.GetComponent <Animator>().SetBool("MenuActive",value);
	}

	/// <summary>
	/// Unlike SetHiScore, this setter updates the text but does not write PlayerPrefs.
	/// </summary>
	public int HiScore {
		get {
			return hiScore;
		}
		set {
			hiScore = value;
			// Pads to six digits, so 42 shows as "000042"; larger numbers print in full.
			HiScoreTextObject.GetComponent<Text>().text = string.Format("{0:000000}", hiScore);
		}
	}
	
	public void SetScore(int score)
	{
		ScoreTextObject.GetComponent<Text>().text = string.Format("{0:000000}", score);
	}
		
	/// <summary>
	/// The sender must be a Field; any other sender makes the cast null and the property access
	/// throws.
	/// </summary>
	public void SetScore(object sender, FieldEventArgs e)
	{
		SetScore((sender as Field).Score);
	}
		
	public void SetHiScore(int score)
	{
		hiScore = score;
		HiScoreTextObject.GetComponent<Text>().text = string.Format("{0:000000}", hiScore);
		// Stored under the key "HiScore" and saved at once.
		PlayerPrefs.SetInt("HiScore", score);
		PlayerPrefs.Save();
	}
	
	public void SetHiScore(object sender, FieldEventArgs e)
	{
		SetHiScore((sender as Field).HiScore);
	}
	
	// Use this for initialization
	public void Start () {
		GameUi.SetActive(false);
		Asker.SetActive(false);
		if (!Continuable)
			ContinueButton.SetActive (false);
		else {
			ContinueButton.SetActive (true);
		}
		setActivatedMenu(true);
		showMenu(true);
		// Debugging: StartOnAwake starts a new game at launch, as New game does.
		if (GameScript.GetComponent<GameScript> ().StartOnAwake)
			OnStartNewGameButton ();
	}
		
	public void OnStartNewGameButton()
	{
		clickSound.Play ();
		GameScript.GetComponent<GameScript>().StartNew();
		GameUi.SetActive(true);
		setActivatedMenu(false);
		showMenu(false);
		// Continue is enabled only if StartNew left the game marked as started.
		if (GameScript.GetComponent<GameScript> ().GameStarted) {
			ContinueButton.SetActive (true);
		} else {
			ContinueButton.SetActive(false);
		}
	}
		
	/// <summary>
	/// Works like the new-game path but plays no click and does not call StartNew.
	/// </summary>
	public void OnLoadedGame()
	{
		GameUi.SetActive(true);
		setActivatedMenu(false);
		showMenu(false);
		if (GameScript.GetComponent<GameScript> ().GameStarted) {
			ContinueButton.SetActive (true);
		} else {
			ContinueButton.SetActive(false);
		}
	}
	
	public void OnMenuButton()
	{
		clickSound.Play ();
		setActivatedMenu(true);
		showMenu(true);
	}
		
	public void OnContinueButton()
	{
		clickSound.Play ();
		setActivatedMenu(false);
		showMenu(false);
		// The menu is hidden before loading begins.
		GameScript.GetComponent<GameScript>().StartLoad();
	}
		
	public void OnQuitButton()
	{
		clickSound.Play ();
		Asker.SetActive(true);
		// The menu state stays active while the menu itself slides away for the prompt.
		setActivatedMenu(true);
		showMenu(false);
	}
		
	public void OnYesButton()
	{
		clickSound.Play ();
		Application.Quit();
	}
		
	public void OnNoButton()
	{
		clickSound.Play ();
		Asker.SetActive(false);
		setActivatedMenu(true);
		showMenu(true);
	}
	
	public void ShowEnd(object sender, FieldEventArgs e)
	{
		// After a game ends there is nothing to continue, so the button is hidden.
		ContinueButton.SetActive (false);
		setActivatedMenu (true);
		showMenu (true);
	}

	public void MusicSwitcher()
	{
		this.clickSound.Play ();
		
		// Toggles by whether the music is playing now, and labels the button to match.
		if (backgroundMusic.isPlaying) 
		{
			backgroundMusic.Stop();
			menuMusicButton.GetComponentInChildren<Text> ().text = "Music off";
		}
		else {
			backgroundMusic.Play();
			menuMusicButton.GetComponentInChildren<Text> ().text = "Music on";
		}
	}

}

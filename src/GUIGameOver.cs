/*
 * Shows the game-over screen in one of two ways. StartScreenDiedAway leaves the away-mission
 * screen with the death image, while StartScreen leaves the normal UI and picks the escape or
 * death image based on wonGame. Both blank the text, lock the quit button, and type out the
 * uppercased endString one character at a time before re-enabling quit.
 */
using System.Collections;
using UnityEngine;

public class GUIGameOver : MonoBehaviour
{
	public UIRoot gameOverUI;

	public Camera gameOver2DCam;

	public UITexture shuttle;

	public UITexture gameOverLabel;

	public UILabel GameOverText;

	public UIButton QuitButton;

	/// <summary>
	/// Final message; both entry points uppercase it before typing it out.
	/// </summary>
	public string endString;

	private IEnumerator ShowScreenDiedAway()
	{
		foreach (UnityEngine.Transform child in GameMain.Instance.screenAwayMissionGUI.GetComponentsInChildren<UnityEngine.Transform>())
		{
			child.gameObject.layer = LayerMask.NameToLayer("Default");
		}
		GameMain.Instance.screenAwayMissionGUI.awayMissionScreen2DCam.cullingMask = 1;
		NGUITools.SetActive(gameOverUI.gameObject, true);
		NGUITools.SetActive(shuttle.gameObject, false);
		gameOverLabel.mainTexture = Resources.Load("EndGame/endGameScreen-YouDied") as Texture;
		yield return StartCoroutine(ScreenWipe.use.DoRandomShapeWipe(GameMain.Instance.mainCam, gameOver2DCam, 0.5f, GameMain.Instance.meshes));
		NGUITools.SetActive(GameMain.Instance.screenAwayMissionGUI.gameObject, false);
	}

	private IEnumerator ShowScreen()
	{
		GameMain.Instance.guiController.windows.CloseEverything();
		foreach (UnityEngine.Transform child in GameMain.Instance.guiController.normal2DUI.GetComponentsInChildren<UnityEngine.Transform>())
		{
			child.gameObject.layer = LayerMask.NameToLayer("Default");
		}
		GameMain.Instance.mainCam.cullingMask = 1;
		NGUITools.SetActive(gameOverUI.gameObject, true);
		// The else-if repeats the wonGame test, so exactly one of the two images and shuttle
		// states is chosen.
		if (!GameMain.Instance.theStation.wonGame)
		{
			NGUITools.SetActive(shuttle.gameObject, false);
			gameOverLabel.mainTexture = Resources.Load("EndGame/endGameScreen-YouDied") as Texture;
		}
		else if (GameMain.Instance.theStation.wonGame)
		{
			NGUITools.SetActive(shuttle.gameObject, true);
			gameOverLabel.mainTexture = Resources.Load("EndGame/endGameScreen-YouEscaped") as Texture;
		}
		yield return StartCoroutine(ScreenWipe.use.DoRandomShapeWipe(GameMain.Instance.mainCam, gameOver2DCam, 0.5f, GameMain.Instance.meshes));
		NGUITools.SetActive(GameMain.Instance.guiController.normal2DUI.gameObject, false);
	}

	public void StartScreenDiedAway()
	{
		GameOverText.text = string.Empty;
		StartCoroutine(ShowScreenDiedAway());
		string endText = endString;
		// Quit stays disabled until TeletypeText finishes, so the whole message is shown before
		// the player can leave.
		UIEventListener.Get(QuitButton.gameObject).onClick = GameMain.Instance.guiController.QuitToMenu;
		QuitButton.isEnabled = false;
		endText = endText.ToUpper();
		StartCoroutine(TeletypeText(endText));
	}

	public void StartScreen()
	{
		GameOverText.text = string.Empty;
		StartCoroutine(ShowScreen());
		string endText = endString;
		UIEventListener.Get(QuitButton.gameObject).onClick = GameMain.Instance.guiController.QuitToMenu;
		QuitButton.isEnabled = false;
		endText = endText.ToUpper();
		StartCoroutine(TeletypeText(endText));
	}

	/// <summary>
	/// The label's current length is used as the index of the next character, which relies on the
	/// label having been emptied just before. One character is added per 0.01 s wait, and one of
	/// two teletype sounds is picked at random, since Range(0, 2) yields 0 or 1.
	/// </summary>
	private IEnumerator TeletypeText(string finalText)
	{
		AudioSource teletype;
		if (Random.Range(0, 2) == 0)
		{
			teletype = GameObject.Find("Teletype1").GetComponent<AudioSource>();
		}
		else
		{
			teletype = GameObject.Find("Teletype2").GetComponent<AudioSource>();
		}
		teletype.Play();
		do
		{
			GameOverText.text += finalText[GameOverText.text.Length];
			yield return new WaitForSeconds(0.01f);
		}
		while (GameOverText.text.Length < finalText.Length);
		teletype.Stop();
		QuitButton.isEnabled = true;
	}
}

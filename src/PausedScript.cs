/*
 * Toggles a shared pause flag, showing the pause images and text and setting Time.timeScale to 0
 * or 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class PausedScript : MonoBehaviour {
	public Image pausedimg;
	public Image overlayimg;
	public Text pausedtext;
	public bool paused;

	public void PauseClick () {
		PlayerScore.gamePaused = !PlayerScore.gamePaused;
		paused = PlayerScore.gamePaused;
		pausedimg.enabled = PlayerScore.gamePaused;
		overlayimg.enabled = PlayerScore.gamePaused;
		pausedtext.enabled = PlayerScore.gamePaused;
		Time.timeScale = (PlayerScore.gamePaused == true) ? 0 : 1;
	}
	private void Start () {
		PlayerScore.gamePaused = true;
		// With the flag forced true, the toggle leaves the game unpaused at normal speed.
		PauseClick ();
		pausedimg.enabled = false;
		overlayimg.enabled = false;
		pausedtext.enabled = false;
	}

	private void Update () {
		// Other code can request a pause by setting PlayerScore.gamePaused; clearing it first lets
		// the toggle turn it back on with the overlay.
		if (PlayerScore.gamePaused && !paused) {
			PlayerScore.gamePaused = false;
			PauseClick ();
		}
	}
}

/*
 * Mode-select carousel built like the character screen: each GameMode prefab is spawned along
 * negative x, and the arrow buttons move nextModeIndex. Update turns a change into ChangeMode,
 * which moves the camera and writes the mode's id and energy-meter flag into PlayerScore at once.
 * SelectMode locks the arrows, and after two seconds it loads the scene named by the current
 * GameMode.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ModeSelection : MonoBehaviour
{
	public Transform myMainCamera;
	public GameObject[] modes;
	public GameObject[] selectModes;
	public int curModeIndex;
	int maxModeIndex;

	public int nextModeIndex;
	public Vector3 cameraTargetPos;
	public float itemsSeparation = 5f;
	public float cameraSpeed = 2.0f;
	string modeSceneName = string.Empty;

	public Text ModeNameText;

	/// <summary>
	/// Once SelectMode sets this, it stays set, so GoLeft and GoRight are ignored while the scene
	/// load is pending.
	/// </summary>
	bool modeSelected;

	void Start()
	{
		curModeIndex = 0;
		nextModeIndex = 0;
		cameraTargetPos = new Vector3(0f, 1.2f, 15f);
		myMainCamera.position = cameraTargetPos;
		maxModeIndex = modes.Length - 1;
		selectModes = new GameObject[modes.Length];

		for (var i = 0; i < modes.Length; i++)
		{
			// Each model is placed at x = 0.6 - i * itemsSeparation, which puts it 0.6 to the
			// right of the camera x that ChangeMode uses for the same index.
			GameObject go = Instantiate(modes[i], new Vector3(0.6f-i * itemsSeparation, 1.3f, 0), modes[i].transform.rotation);
			selectModes[i] = go;
		}
		
		// Setting -1 forces the first Update to call ChangeMode. The start index is the stored
		// PlayerScore.currentPlayer value.
		curModeIndex = -1;
		nextModeIndex = PlayerScore.currentPlayer;		
	}

	void GUIRefresh()
	{
		ChangeMode();
	}

	void Update() 
	{
		if (Input.GetKeyDown(KeyCode.Escape)) {
			Application.Quit();
		}
		myMainCamera.position = Vector3.Slerp(myMainCamera.position, cameraTargetPos, Time.deltaTime * cameraSpeed);

		if (nextModeIndex == curModeIndex) {
			return;
		}

		curModeIndex = nextModeIndex;
		ChangeMode();
		
	}

	public void GoLeft()
	{
		if (nextModeIndex > 0 && !modeSelected) {
			nextModeIndex -= 1;
		}
	}

	public void GoRight()
	{
		if (nextModeIndex < maxModeIndex && !modeSelected) {
			nextModeIndex += 1;
		}
	}
	
	public void ChangeMode()
	{
		cameraTargetPos = new Vector3(curModeIndex * itemsSeparation * -1, 1.2f, 15f);
		// PlayerScore is updated while the player is still browsing, not only after SelectMode.
		PlayerScore.gameMode = selectModes[curModeIndex].GetComponent<GameMode>().ModeId;
		PlayerScore.UseEnergyMeter = selectModes[curModeIndex].GetComponent<GameMode>().useEnergyMeter;
		ModeNameText.text = selectModes[curModeIndex].GetComponent<GameMode>().ModeName;

	}

	public void SelectMode()
	{
		modeSelected = true;
		StartCoroutine(WaitSeconds(2.0f));

	}
	
	public IEnumerator WaitSeconds (float seconds)
	{
		yield return new WaitForSeconds(seconds);
		// The mode values are written again after the wait, and the scene name is read from the
		// same GameMode component.
		PlayerScore.gameMode = selectModes[curModeIndex].GetComponent<GameMode>().ModeId;
		PlayerScore.UseEnergyMeter = selectModes[curModeIndex].GetComponent<GameMode>().useEnergyMeter;
		ModeNameText.text = selectModes[curModeIndex].GetComponent<GameMode>().ModeName;
		modeSceneName = selectModes[curModeIndex].GetComponent<GameMode>().GameModeScene;
		SceneManager.LoadScene(modeSceneName);

	}
}

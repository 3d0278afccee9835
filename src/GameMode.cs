using UnityEngine;

// One selectable mode on the mode selection screen.
public class GameMode : MonoBehaviour {
	public int ModeId;
	public string ModeName;
	public bool useEnergyMeter;
	public string GameModeScene;
}

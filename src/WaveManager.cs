/*
 * Drops boxes from above the player at random intervals and tracks the player's highest height for
 * a current/best score readout. WaveDefprop is a serializable set of enemy prefabs, counts and
 * group timings.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class WaveDefprop{
	public GameObject EasyEnemy;
	public GameObject MediumEnemy;
	public GameObject HardEnemy;
	public GameObject BossEnemy;

	public int group = 3;
	public int totalEasyEnemy;
	public int totalMediumEnemy;
	public int totalHardEnemy;
	public int totalBossEnemy;
	public float timeTillgroup;
	public float groupTimer = 3;
}

public class WaveManager : MonoBehaviour {
	public Transform player;
	public GameObject cubepf;
	public float minTimeBetweenBox = 0.5f;
	public float maxTimeBetweenBox = 1.5f;

	public float minBoxSize = 1f;
	public float maxBoxSize = 3f;

	public float minBoxSpeed = 1f;
	public float maxBoxSpeed = 3f;

	public float nextBoxTime;
	public float nextBoxSize;
	public float nextBoxSpeed;

	private float lastPosition;

	public float playerHighestPosition = 0f;

	public Text pointsText;

	void Start () {
		nextBoxTime = Random.Range(minTimeBetweenBox,maxTimeBetweenBox);
	}

	void Update () {
		if (player.position.y > playerHighestPosition) {
			playerHighestPosition = player.position.y;
		}

		// Heights are rounded to whole numbers and padded to three digits, e.g. 7.4 gives 007.
		pointsText.text = player.position.y.ToString ("000") + "/" + playerHighestPosition.ToString ("000");

		if (nextBoxTime > 0)
			nextBoxTime -= Time.deltaTime;
		else
		{
			// Each spawn draws the next delay, an x between -7 and 7 and a square size, then
			// places the box 20 units above the player.
			nextBoxTime = Random.Range(minTimeBetweenBox,maxTimeBetweenBox);
			lastPosition = Random.Range (-7f, 7f);
			nextBoxSize = Random.Range (minBoxSize, maxBoxSize);
			GameObject nextBox = Instantiate(cubepf, new Vector3(lastPosition, player.position.y + 20, 0), Quaternion.identity);
			nextBox.transform.localScale = new Vector3(nextBoxSize, nextBoxSize, 1f);
			// The box is handed the player transform through its CubeFall component.
			nextBox.GetComponent<CubeFall>().player = this.player;
		}
	
	}
}

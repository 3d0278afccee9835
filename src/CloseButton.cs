/*
 * Makes a button set a panel's active state to doOpen on each click.
 */
using UnityEngine;
using UnityEngine.UI;

public class CloseButton : MonoBehaviour {

	public Button closeBttn;
	public GameObject myPanel;
	public bool doOpen;
	// Use this for initialization
	void Start () {
		// The lambda reads doOpen at click time.
		closeBttn.onClick.AddListener(()=>{
			myPanel.SetActive(doOpen);

		});
	}
	
}

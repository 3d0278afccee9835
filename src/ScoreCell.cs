/*
 * Fills a reusable scroller cell from a ScoreItem: copies its strings into the labels and asks
 * FacebookManager to load the profile picture for its fbId.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreCell : ReuseScroller.BaseCell<ScoreItem>
{
	public Image profileImg;
    public Text txtDisplayName;
	public Text txtCupsGold;
	public Text txtCupsSilver;
	public Text txtCupsBronze;
	public Text txtRank;
	public Text txtScore;

	public override void UpdateContent(ScoreItem item)
	{
		txtDisplayName.text = item.displayName;
		txtCupsGold.text = item.cupsGold;
		txtCupsSilver.text = item.cupsSilver;
		txtCupsBronze.text = item.cupsBronze;
		txtRank.text = item.rank;
		txtScore.text = item.score;
		// Each call from the scroller refills a reused cell, so the image is requested again for
		// the new row.
		FacebookManager.LoadFacebookProfile(item.fbId, profileImg);

    }
}

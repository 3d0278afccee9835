/*
 * Holds one leaderboard row; the counts are strings, shown as given.
 */
using UnityEngine;

public class ScoreItem
{
	public string fbId;
    public string displayName;
	public string cupsGold;
	public string cupsSilver;
	public string cupsBronze;
	public string rank;
	public string score;
	public Sprite spritepf;
}

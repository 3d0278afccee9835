using System;

// This is for the Parse of the JSON in the MATCH
//if the JSON Structure changes adapt acordyngly this class
[Serializable]
public class MatchState
{
    /// <summary>
    /// Field names must match the server's JSON keys exactly. JsonUtility leaves keys it cannot
    /// match at 0.
    /// </summary>
    public int currentRoundTime;
    // this is the Player A (local Player always Player A side)
    public int playerAmaxHealth;
    public int playerAhealth;
    //this is the enemy player
    public int playerBmaxHealth;
    public int playerBhealth;


}

using System.Collections.Generic;

/// <summary>
/// The saved progress. The lists stay null in a new one; GameManager.ResetupLists fills them.
/// </summary>
[System.Serializable]
public class PlayerData
{
    public int coins;
    public int arcadeBestScore;
    public int trainingBestScore;
    public int trainingLastScore;
    public int timesPlayed;
    public int lastArcadeLevelReached;
    public int maxLevelTrainingReached;
    public int equippedSkin;
    public List<int> boughtSkins;
    public List<int> collectedAchievements;
    public List<int> completedAchievements;
}

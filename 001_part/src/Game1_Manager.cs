using UnityEngine;
using Talvovik.EntitySystem;
using Talvovik.Mechanics;

/// <summary>
/// On "MiniGameManager" in PetoJump and "BoardManager" in Match-3, beside the EndGamePopUpManager: the
/// jumping pet's look and the end of a game.
/// </summary>
public class Game1_Manager : MonoBehaviour {

    /// <summary>
    /// Shows the jumping pet ("Sprites") with the given sprite of its collection.
    /// </summary>
    public static void SetPetogotchiSprite(int spriteId)
    {
        GameObject.Find("Sprites").GetComponent<tk2dSprite>().spriteId = spriteId;
    }

    /// <summary>
    /// Pays the coins won, saves and opens the end-of-game pop-up with the score and those coins.
    /// </summary>
    public void EndGame(int score, int collectedCoins, int totalCoins)
    {
        EntitySystem.FindEntity("Stats/Attributes/Coins").Get<IStat>().Value += totalCoins;
        TalvovikManager.Instance.Save();
        GetComponent<EndGamePopUpManager>().LaunchEndGamePopUp(score, totalCoins);
    }
}

/*
 * Plays one sound-manager sound, chosen by index, when the object starts and stops it when the
 * object is disabled. Without a gameplay manager it does nothing.
 */
using UnityEngine;

public class BossSoundScape : MonoBehaviour
{
    public GameplayManager gameplayManager;
    public int soundIndex;

    // Start is called before the first frame update
    void Start()
    {
        if (gameplayManager != null)
        {
            gameplayManager.gameManager.soundManager.PlaySoundByIndex(soundIndex);
        }    
    }

    private void OnEnable()
    {
        
    }

    private void OnDisable()
    {
        if (gameplayManager != null)
        {
            gameplayManager.gameManager.soundManager.StopSoundByIndex(soundIndex);
        }
    }
}

using UnityEngine;

/// <summary>
/// Asks GameController to switch to trackToPlay when the player enters this trigger, unless that
/// track is already playing.
/// </summary>
public class MusicChange : MonoBehaviour 
{
    public int trackToPlay;
    void OnTriggerEnter2D (Collider2D obj)
    {
        if (obj.tag == "Player" && GameController.gameVariables.currentTrack != trackToPlay)
        {
            GameController.gameVariables.ChangeMusic(trackToPlay);
        }
    }
}

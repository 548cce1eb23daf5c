/*
 * Sets the indicator for the round being finished to the correct or wrong sprite, ignoring counts
 * of five or more.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerProgressScript : MonoBehaviour
{
    public Sprite[] StateSprites;
    public Image[] StateImages;

    public void AddAnswer(bool correct)
    {
        if(GameManager.RoundsFinished < 5)
        {
            StateImages[GameManager.RoundsFinished].sprite = StateSprites[correct? 1:2];
        }
    }
}

/*
 * Marks each level button as bought when PlayerPrefs has a key equal to its level name. It runs at
 * Start and again whenever CheckButtons is called after a purchase.
 */
using UnityEngine;

public class LevelManager : MonoBehaviour
{
    public LevelButton[] buttons;

    private void Start()
    {
        CheckButtons();
    }

    public void CheckButtons()
    {
        for (int i = 0; i < buttons.Length; i++)
        {
            if (PlayerPrefs.HasKey(buttons[i].levelName))
            {
                buttons[i].LevelIsPurchase();
            }
            
        }
    }
}

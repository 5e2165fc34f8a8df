/*
 * Holds a level button's price and name, and swaps its price display for the name text when the
 * level is marked as bought.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelButton : MonoBehaviour
{
    public GameObject priceElement;
    public GameObject levelNameText;
    public int price;
    public string levelName;

    public void LevelIsPurchase()
    {
        priceElement.SetActive(false);
        levelNameText.SetActive(true);
    }
}

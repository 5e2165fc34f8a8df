/*
 * Cycles the menu buttons through color schemes picked at random. A coroutine picks a scheme every
 * updateTime seconds and hands its start and press colors to each button for pointer events.
 * Meanwhile, Update eases every button's border and inner image toward the scheme's start colors.
 */
using System.Collections;
using UnityEngine;

public class MenuColorSheme : MonoBehaviour
{
    public Scheme[] schemes;
    public Menu_Button[] menuButtons;
    private int currentSheme;
    private int buttonsCount;

    public float updateTime = 5f;
    public float colorChangeSpeed = 1f;

    void Start()
    {
        buttonsCount = menuButtons.Length;

        StartCoroutine(ShemeAnimation());
    }

    void Update()
    {
        for (int i = 0; i < buttonsCount; i++)
        {
            menuButtons[i].borderImage.color = Color.Lerp(menuButtons[i].borderImage.color, schemes[currentSheme].borderColorStart, colorChangeSpeed * Time.deltaTime);
            menuButtons[i].InImage.color = Color.Lerp(menuButtons[i].InImage.color, schemes[currentSheme].inImageColorStart, colorChangeSpeed * Time.deltaTime);
        }
    }

    IEnumerator ShemeAnimation()
    {
        while (true)
        {
            // Random.Range with ints excludes the upper bound, so any index from 0 to
            // schemes.Length - 1 can come up, including the current one again.
            currentSheme = Random.Range(0, schemes.Length);
            for (int i = 0; i < buttonsCount; i++)
            {
                menuButtons[i].SetColors(schemes[currentSheme].borderColorStart, schemes[currentSheme].borderColorPress, schemes[currentSheme].inImageColorStart, schemes[currentSheme].inImageColorPress);
            }
            yield return new WaitForSeconds(updateTime);
        }
    }
}

[System.Serializable]
public class Scheme
{
    public Color32 borderColorStart;
    public Color32 borderColorPress;
    public Color32 inImageColorStart;
    public Color32 inImageColorPress;
    public Color32 gameNameColor;
}

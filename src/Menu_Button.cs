/*
 * Colors a menu button's border and inner image on press and release. SetColors, called by
 * MenuColorSheme, supplies the colors. Pressing shows the press colors and releasing shows the
 * start colors, which MenuColorSheme's Update then keeps easing toward the current scheme.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class Menu_Button : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public Image InImage, borderImage;
    Color32 inImageColorStart, inImageColorPress;
    Color32 borderImageColorStart;
    public Color32 borderImageColorPress;

    public void OnPointerDown(PointerEventData ped)
    {
        InImage.color = inImageColorPress;
        borderImage.color = borderImageColorPress;
    }

    public void OnPointerUp(PointerEventData ped)
    {
        InImage.color = inImageColorStart;
        borderImage.color = borderImageColorStart;
    }

    public void SetColors(Color32 bStart, Color32 bPress, Color32 inStart, Color32 inPress)
    {
        borderImageColorStart = bStart;
        borderImageColorPress = bPress;

        inImageColorStart = inStart;
        inImageColorPress = inPress;
    }
}

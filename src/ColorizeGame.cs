/*
 * Fades a material toward colors picked at random from colors. A coroutine picks a new target
 * every updateTime seconds, and Update eases the material's color toward that target each frame.
 */
using System.Collections;
using UnityEngine;

public class ColorizeGame : MonoBehaviour
{
    public Material material;
    public Color[] colors;

    public float updateTime = 8f;
    public float lerpSpeed = 5f;

    private Color currentColor;

    void Start()
    {
        currentColor = material.color;

        StartCoroutine(SwitchColor());
    }

    void Update()
    {
        material.color = Color.Lerp(material.color, currentColor, lerpSpeed * Time.deltaTime);
    }

    IEnumerator SwitchColor()
    {
        while (true)
        {
            yield return new WaitForSeconds(updateTime);
            currentColor = colors[Random.Range(0, colors.Length)];
        }
    }
}

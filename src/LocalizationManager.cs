/*
 * Sets every listed UI text to Russian or English. On first run, Awake stores a language based on
 * the system language in PlayerPrefs, then applies whichever language is stored. SetLanguage saves
 * a new choice and applies it. Texts pairs a Text with its two strings.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocalizationManager : MonoBehaviour
{
    public Texts[] allTextInScene;

    private void Awake()
    {
        if (!PlayerPrefs.HasKey("Language"))
        {
            if(Application.systemLanguage == SystemLanguage.Russian)
            {
                PlayerPrefs.SetString("Language", "Русский");
            }
            else
            {
                PlayerPrefs.SetString("Language", "English");
            }
        }
        UpdateInterface(PlayerPrefs.GetString("Language"));
    }

    public void SetLanguage(string language)
    {
        PlayerPrefs.SetString("Language", language);
        UpdateInterface(language);
    }

    public void UpdateInterface(string language)
    {
        // Only these two exact strings are recognized; any other value leaves the texts as they
        // are.
        switch (language)
        {
            case "Русский":
                for (int i = 0; i < allTextInScene.Length; i++)
                {
                    allTextInScene[i].RussianText();
                }
                break;
            case "English":
                for (int i = 0; i < allTextInScene.Length; i++)
                {
                    allTextInScene[i].EnglishText();
                }
                break;
        }
    }
}

[System.Serializable]
public class Texts
{
    public Text text;
    public string rusText;
    public string enText;

    public void RussianText()
    {
        text.text = rusText;
    }
    public void EnglishText()
    {
        text.text = enText;
    }
}

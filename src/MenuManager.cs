/*
 * Drives the main menu: settings, the tutorial window, scene loading, quitting and rating.
 * PlayerPrefs holds sound, language and per-mode best scores, which Start fills with defaults on
 * first run. The control scheme and sensitivity are kept in the same encrypted save file that
 * LevelsScript uses. Awake loads that file before Start reads it to set up the settings window,
 * and each change reloads, edits and saves it. Button sounds play only when the Sounds preference
 * is 1, and Start also initializes the ads service.
 */
using System.IO;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MenuManager : MonoBehaviour
{
    public GameObject SettingsWin;
    public GameObject LearnWin;
    public GameObject DeveloperWin;

    private PlayerSaveData playerSaveData;
    private const string playerSaveDataName = "save.json";

    public GameObject tiltButton, touchesButton;
    public Slider sensitivity;
    public Image soundR, soundL;
    public Text rus, en;

    public AudioClip buttonsClip;
    AudioSource audioSource;

    private const string gameID = "YOUR_UNITY_ADS_GAME_ID";

    private void Awake()
    {
        LoadData();
    }

    private void Start()
    {
        // Seeding 1 turns sound on by default; PlaySound and SetSoundParametr both read this key.
        if (!PlayerPrefs.HasKey("Sounds"))
        {
            PlayerPrefs.SetInt("Sounds", 1);
        }

        #region Проверка Rush-Game
        // Only missing keys get 0, so best scores already stored are left as they are.
        if (!PlayerPrefs.HasKey("MaxScoreClassic"))
        {
            PlayerPrefs.SetInt("MaxScoreClassic", 0);
        }
        if (!PlayerPrefs.HasKey("MaxScoreEnergy"))
        {
            PlayerPrefs.SetInt("MaxScoreEnergy", 0);
        }
        if (!PlayerPrefs.HasKey("MaxScoreAccuracy"))
        {
            PlayerPrefs.SetInt("MaxScoreAccuracy", 0);
        }
        if (!PlayerPrefs.HasKey("MaxScoreRacing"))
        {
            PlayerPrefs.SetInt("MaxScoreRacing", 0);
        }
        #endregion

        // PlaySound needs this source, so it has to be assigned before any button handler runs.
        audioSource = GetComponent<AudioSource>();

        // Reads the language key that LocalizationManager also writes; a value other than its two
        // strings leaves both labels unchanged.
        SetLanguageParametr(PlayerPrefs.GetString("Language"));
        SetSoundParametr();
        SetSettingsWin();

        Advertisement.Initialize(gameID, false);
    }

    public void LoadScene(string sceneName)
    {
        PlaySound(buttonsClip);
        SceneManager.LoadScene(sceneName);
    }

    /// <summary>
    /// Each window handler takes a bool, so one method both opens and closes its window.
    /// </summary>
    public void OpenSettings(bool isOpening)
    {
        PlaySound(buttonsClip);

        SettingsWin.SetActive(isOpening);
    }

    public void OpenLearnWin(bool isOpening)
    {
        PlaySound(buttonsClip);

        LearnWin.SetActive(isOpening);
    }

    public void RateGame()
    {
        PlaySound(buttonsClip);
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.EvlaviaGames.Rush");
    }

    public void ExitGame()
    {
        PlaySound(buttonsClip);
        Application.Quit();
    }

    private void LoadData()
    {
        // When no file exists, this default object stays, and SetSettingsWin shows its defaults.
        playerSaveData = new PlayerSaveData();

        string path = Application.persistentDataPath + "/" + playerSaveDataName;
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            path = Application.persistentDataPath + "/" + playerSaveDataName;
        }
        if (Application.platform == RuntimePlatform.Android)
        {
            path = Application.persistentDataPath + "/" + playerSaveDataName;
        }

        if (File.Exists(path))
        {
            //1) Читаем файл
            var stringJSON = File.ReadAllText(path);

            //2) Расшифровка
            var str = Crypto.DecryptStringAES(stringJSON);

            //3) Получаем объект из JSON
            playerSaveData = JsonUtility.FromJson<PlayerSaveData>(str);
        }
        else
        {
            Debug.LogError("Not Found PlayerSaveData File");
        }
    }

    /// <summary>
    /// Uses the same format and path as LevelsScript, JSON encrypted and then written.
    /// LevelsScript saves the same file, so each change loads it anew first.
    /// </summary>
    private void SaveData()
    {
        //1) Собираем json string из объекта
        string json = JsonUtility.ToJson(playerSaveData);

        //2) Шифруем его
        string str = Crypto.EncryptStringAES(json);

        //3) Сохраняем
        string path = Application.persistentDataPath + "/" + playerSaveDataName;
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            path = Application.persistentDataPath + "/" + playerSaveDataName;
        }
        if (Application.platform == RuntimePlatform.Android)
        {
            path = Application.persistentDataPath + "/" + playerSaveDataName;
        }

        File.WriteAllText(path, str);
    }

    public void SetSettingsWin()
    {
        // The visible button shows the current scheme: tilt for Accelerator, touches for any other
        // value.
        if (playerSaveData.control == GameControl.Accelerator)
        {
            tiltButton.SetActive(true);
            touchesButton.SetActive(false);
        }
        else
        {
            tiltButton.SetActive(false);
            touchesButton.SetActive(true);
        }

        sensitivity.value = playerSaveData.sensitivity;
    }

    public void ChangeInput()
    {
        // Flips the stored scheme and the visible button together, so the window keeps matching
        // the file.
        LoadData();
        if (playerSaveData.control == GameControl.Accelerator)
        {
            tiltButton.SetActive(false);
            touchesButton.SetActive(true);
            playerSaveData.control = GameControl.Touches;
        }
        else
        {
            tiltButton.SetActive(true);
            touchesButton.SetActive(false);
            playerSaveData.control = GameControl.Accelerator;
        }
        SaveData();
    }

    public void ChangeSensitivity()
    {
        LoadData();
        // This runs on each slider change, so the whole file is reloaded and rewritten every time.
        playerSaveData.sensitivity = sensitivity.value;

        SaveData();
    }

    private void SetSoundParametr()
    {
        // Example: with Sounds at 0, both icons are set to white at alpha 0.2 and look dimmed;
        // otherwise they are full white.
        Color c = Color.white;

        if (PlayerPrefs.GetInt("Sounds") == 0)
        {
            c.a = 0.2f;
            soundL.color = c;
            soundR.color = c;
        }
        else
        {
            soundL.color = c;
            soundR.color = c;
        }
    }

    public void ChangeSounds()
    {
        // Any value other than 0 counts as on, so this branch turns sound off.
        if (PlayerPrefs.GetInt("Sounds") == 0)
        {
            PlayerPrefs.SetInt("Sounds", 1);
        }
        else
        {
            PlayerPrefs.SetInt("Sounds", 0);
        }

        SetSoundParametr();
    }

    public void SetLanguageParametr(string language)
    {
        // The unselected language label is drawn at half alpha, and the selected one in full
        // white.
        Color color = Color.white;
        color.a = 0.5f;

        switch (language)
        {
            case "Русский":
                en.color = color;
                rus.color = Color.white;
                break;
            case "English":
                rus.color = color;
                en.color = Color.white;
                break;
        }
    }

    private void PlaySound(AudioClip clip)
    {
        // PlayOneShot lets clips overlap on the single source, here at full volume.
        if (PlayerPrefs.GetInt("Sounds") == 1)
        {
            audioSource.PlayOneShot(clip, 1);
        }
    }
}

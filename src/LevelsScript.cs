/*
 * Runs the level selection screen: it shows the player's money, buys or opens levels, and grants
 * money for rewarded ads. Money is kept in an encrypted JSON save file. Bought levels are marked
 * by PlayerPrefs keys named after each level, so LoadLevel opens a level only when its key exists
 * and otherwise tries to buy it. Every change reloads the file, edits it and writes it back. A
 * static cooldown time, set after a finished ad, holds back further ads and the not-enough-money
 * window for timeForAds seconds.
 */
using System.IO;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LevelsScript : MonoBehaviour
{
    private PlayerSaveData psd;
    private const float timeForAds = 300f;

    public Text moneyCount;
    public GameObject notEnoughMoneyWin;
    public LevelManager levelManager;
    public GameObject successfullyAds;

    private static int counter = 0;
    /// <summary>
    /// Static, so the cooldown outlives scene loads for the rest of the session; its start value of
    /// 0 lets the first ad through.
    /// </summary>
    private static float time = 0;
    private string psdName = "save.json";

    private void Awake()
    {
        LoadData();
        moneyCount.text = psd.moneyCount.ToString();
    }

    /// <summary>
    /// Takes the button so one handler serves every level: a bought level loads by name, and any
    /// other goes to PurchaseLevel with the button's price.
    /// </summary>
    public void LoadLevel(LevelButton button)
    {
        if (PlayerPrefs.HasKey(button.levelName))
        {
            SceneManager.LoadScene(button.levelName);
        }
        else
        {
            PurchaseLevel(button.price, button.levelName);
        }
    }

    public void LoadLevel(string levelName)
    {
        SceneManager.LoadScene(levelName);
    }

    public void PurchaseLevel(int price, string levelName)
    {
        // Example: with 120 saved and a price of 100, the player keeps 20, the level's key is set
        // to 1, the file is saved and the buttons are refreshed. With a price of 150, nothing
        // changes and NotEnoughMoney runs instead.
        LoadData();
        if(psd.moneyCount >= price)
        {
            psd.moneyCount -= price;
            PlayerPrefs.SetInt(levelName, 1);
            moneyCount.text = psd.moneyCount.ToString();

            SaveData();
            levelManager.CheckButtons();
        }
        else
        {
            NotEnoughMoney();
        }
    }

    public void NotEnoughMoney()
    {
        // While the ad cooldown runs, time lies in the future, so the window stays hidden; before
        // any ad, time is 0 and the window shows.
        if(time < Time.time)
        {
            notEnoughMoneyWin.SetActive(true);
        } 
    }

    private void LoadData()
    {
        // When no file exists, this fresh object stays in psd, so callers work with its default
        // values.
        psd = new PlayerSaveData();

        string path = Application.persistentDataPath + "/" + psdName;
        // Every platform reads and writes under persistent data; the app folder on iOS is
        // read-only.
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            path = Application.persistentDataPath + "/" + psdName;
        }
        if (Application.platform == RuntimePlatform.Android)
        {
            path = Application.persistentDataPath + "/" + psdName;
        }


        if (File.Exists(path))
        {
            //1) Читаем файл
            var stringJSON = File.ReadAllText(path);

            //2) Расшифровка
            var str = Crypto.DecryptStringAES(stringJSON);

            //3) Получаем объект из JSON
            psd = JsonUtility.FromJson<PlayerSaveData>(str);
        }
        else
        {
            Debug.LogError("Not Found PlayerSaveData File");
        }
    }

    /// <summary>
    /// MenuManager saves the same file, so each change loads it anew first.
    /// </summary>
    private void SaveData()
    {
        //1) Собираем json string из объекта
        string json = JsonUtility.ToJson(psd);

        //2) Шифруем его
        string str = Crypto.EncryptStringAES(json);

        //3) Сохраняем
        string path = Application.persistentDataPath + "/" + psdName;
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            path = Application.persistentDataPath + "/" + psdName;
        }
        if (Application.platform == RuntimePlatform.Android)
        {
            path = Application.persistentDataPath + "/" + psdName;
        }

        File.WriteAllText(path, str);
    }

    public void ShowRewardedAds()
    {
        // The time check stops an ad from being offered again until the cooldown set in
        // HandleResult has passed.
        if (Advertisement.IsReady("rewardedVideo") && time < Time.time)
        {
            var options = new ShowOptions { resultCallback = HandleResult };
            Advertisement.Show("rewardedVideo", options);
        }
    }

    void HandleResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                Debug.Log("The ad was successfully shown.");
                
                // Example: an ad that finishes when Time.time is 40 adds 25 money and sets time to
                // 340, so no further ad runs until the game clock passes 340 seconds.
                LoadData();
                psd.moneyCount += 25;
                moneyCount.text = psd.moneyCount.ToString();

                SaveData();

                time = Time.time;
                time += timeForAds;
                successfullyAds.SetActive(true);
                break;
            case ShowResult.Skipped:
                Debug.Log("The ad was skipped before reaching the end.");
                break;
            case ShowResult.Failed:
                Debug.LogError("The ad failed to be shown.");
                break;
        }
    }

    public void CloseSuccessfullyWin()
    {
        successfullyAds.SetActive(false);
    }
}

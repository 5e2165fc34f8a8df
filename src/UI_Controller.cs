/*
 * Switches between the menu, play and settings canvases and relays game events between the player
 * controller, the racing opponents and Unity Ads. PlayerController calls Dead and RanOutOfFuel,
 * and UI buttons call the remaining public methods. Deaths and fuel-outs both pass through
 * CheckAds, which shows a video ad on every seventh call. The input settings are read from and
 * written to the controller's save data.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Accelerator steers by device tilt, Touches by the on-screen left and right buttons.
/// </summary>
public enum GameControl
{
    Accelerator,
    Touches
}

public enum Level
{
    Classic,
    Energy,
    Accuracy,
    Racing,
    Infinity
}

public class UI_Controller : MonoBehaviour
{
    /// <summary>
    /// Static, so the count outlives one scene. With a limit of 6, the seventh call takes the count
    /// to 7, shows an ad and resets it to 0.
    /// </summary>
    private static int countForAds = 0, restartCountForAds = 6;

    public Level currentLevel;

    public GameObject playCanvas, menuCanvas, settingsCanvas;

    public PlayerController controller;

    public GameObject deadAnimator, tilt, touches, touchesButtons, showAdsOrNo;

    public Slider sensitivity;

    public Text moneyCount;

    public Moto[] motos;

    public RaceManager race;

    private void Start()
    {
        LoadInput();
        UpdateMenuWin();
    }

    public void StartGame()
    {
        controller.StartGame();
        menuCanvas.SetActive(false);

        deadAnimator.SetActive(false);

        playCanvas.SetActive(true);

        // Only Racing has opponents and a RaceManager to start.
        if(currentLevel == Level.Racing)
        {
            foreach(Moto m in motos)
            {
                m.StartGame();
            }
            race.StartGame();
        }
    }

    public void Dead()
    {
        menuCanvas.SetActive(true);
        deadAnimator.SetActive(true);

        playCanvas.SetActive(false);

        controller.PreloadPlayer();
        UpdateMenuWin();

        if (currentLevel == Level.Racing)
        {
            foreach (Moto m in motos)
            {
                m.StopGame();
            }
            race.StopGame();
        }

        CheckAds();
    }

    private void CheckAds()
    {
        countForAds++;

        if(countForAds > restartCountForAds)
        {
            countForAds = 0;

            ShowAds();
        }
    }

    private void ShowAds()
    {
        // If no ad is ready, none is shown, but the counter has already reset.
        if (Advertisement.IsReady())
        {
            Advertisement.Show("video");
        }
    }

    public void OpenMenuCanvas()
    {
        menuCanvas.SetActive(true);
        playCanvas.SetActive(false);

        controller.PreloadPlayer();
        UpdateMenuWin();
    }

    /// <summary>
    /// Ends a race without the death screen: spawning stops and opponents halt, but the canvases
    /// stay as they are.
    /// </summary>
    public void Stop()
    {
        controller.FinishRace();

        foreach (Moto m in motos)
        {
            m.StopGame();
        }

        race.StopGame();
    }

    /// <summary>
    /// Like Dead, but the death animation stays hidden.
    /// </summary>
    private void FuelDead()
    {
        menuCanvas.SetActive(true);
        playCanvas.SetActive(false);

        controller.PreloadPlayer();
        UpdateMenuWin();
        CheckAds();
    }

    private void UpdateMenuWin()
    {
        moneyCount.text = controller.GetMoneyCount.ToString();
    }

    public void RanOutOfFuel()
    {
        // With a rewarded video ready, the player is offered it; otherwise the menu returns after
        // 2 s. FuelDead is invoked by name, so renaming it breaks these calls.
        if (Advertisement.IsReady("rewardedVideo"))
        {
            showAdsOrNo.SetActive(true);
        }
        else
        {
            Invoke("FuelDead", 2f);
        }
    }

    public void NoShowAds()
    {
        showAdsOrNo.SetActive(false);
        Invoke("FuelDead", 1f);
    }

    public void OpenSettings(bool open)
    {
        // The toggles and slider are refreshed from saved data on every call, including a close.
        SetSettingsWin();

        settingsCanvas.SetActive(open);
    }

    public void LoadInput()
    {
        if (controller.GetData.control == GameControl.Touches)
        {
            touchesButtons.SetActive(true);
        }
        else if (controller.GetData.control == GameControl.Accelerator)
        {
            touchesButtons.SetActive(false);
        }
    }

    public void SetSettingsWin()
    {
        if(controller.GetData.control == GameControl.Accelerator)
        {
            tilt.SetActive(true);
            touches.SetActive(false);
        }
        else
        {
            tilt.SetActive(false);
            touches.SetActive(true);
        }

        sensitivity.value = controller.GetData.sensitivity;
    }

    public void ChangeInput()
    {
        if (controller.GetData.control == GameControl.Accelerator)
        {
            controller.SetControl(GameControl.Touches);
            tilt.SetActive(false);
            touches.SetActive(true);
        }
        else
        {
            controller.SetControl(GameControl.Accelerator);
            tilt.SetActive(true);
            touches.SetActive(false);
        }

        // The touch buttons follow the new mode, and the choice is saved at once.
        LoadInput();
        controller.SaveData();
    }

    public void BackToMenu()
    {
        // Saving before the scene load keeps the input choice, sensitivity and money.
        controller.SaveData();

        SceneManager.LoadScene("Game_Menu");
    }
}

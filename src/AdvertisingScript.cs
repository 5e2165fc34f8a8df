/*
 * Plays a rewarded video ad on request and reacts to how it ended. ShowRewardedAds starts the ads
 * service if needed and shows the ad only when the "rewardedVideo" placement reports ready, so a
 * press can do nothing. The ads service then calls HandleResult with the outcome, which logs it
 * and, for a finished ad, may call into the player controller and hide the offer object.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class AdvertisingScript : MonoBehaviour
{
    public SpawnObjects spawner;
    public PlayerController controller;
    public GameObject showAdsOrNo;

    private const string gameID = "YOUR_UNITY_ADS_GAME_ID";

    public void ShowRewardedAds()
    {
        // Initializing here covers the case where no other script has started the service yet.
        if (!Advertisement.isInitialized)
        {
            Advertisement.Initialize(gameID, false);
        }

        if (Advertisement.IsReady("rewardedVideo"))
        {
            var options = new ShowOptions { resultCallback = HandleResult };
            Advertisement.Show("rewardedVideo", options);
        }
    }

    void HandleResult(ShowResult result)
    {
        switch (result)
        {
            // Only Classic grants a reward, which is fuel, and then the offer is hidden. On any
            // other level a finished ad pays nothing.
            case ShowResult.Finished:
                Debug.Log("The ad was successfully shown.");
                if (spawner.currentLevel == Level.Classic)
                {
                    //Додати реварди рекламою
                    controller.AddFuel_ADS();
                    showAdsOrNo.SetActive(false);
                }
                break;
            case ShowResult.Skipped:
                Debug.Log("The ad was skipped before reaching the end.");
                break;
            case ShowResult.Failed:
                Debug.LogError("The ad failed to be shown.");
                break;
        }
    }
}

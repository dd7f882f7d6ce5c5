/*
 * Confirm dialog that lets the player activate an object either by watching a Vungle ad or by
 * paying souls, and reports success through the callback given to Init. Watching an ad pauses
 * input, time and music and shows a loading view until the ad starts. A timer in Update treats a
 * loading view left up too long as an unwatched ad. The pay and finish paths return to the combat
 * field and clear the callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UI_AdActiveObject_Confirm : MonoBehaviour
{
    public GameObject confirmRoot;
    public GameObject loadingRoot;
    public Text soulPriceText;

    public GameObject adEnableGO;
    public GameObject adDisableGO;

    private int soulPrice;
    private CombatRole_Player activePlayer;
    private Action<bool> resultCallback;

    private float loadingADDelay = 10f;
    private float curLoadingDelay = 10f;
    
    private void Update()
    {
        // The countdown runs only while the loading view is visible; once it drops below zero the
        // > 0 check stops it re-firing.
        if (loadingRoot.activeInHierarchy && curLoadingDelay > 0f)
        {
            curLoadingDelay -= Time.deltaTime;

            if (curLoadingDelay < 0)
            {
                OnVundleAdFinished(false);
            }
        }
    }

    public void Init_AdActiveObject_Confirm(CombatRole_Player player, int price, System.Action<bool> resultcb)
    {
        activePlayer = player;
        soulPrice = price;
        resultCallback = resultcb;

        confirmRoot.SetActive(true);
        loadingRoot.SetActive(false);

        soulPriceText.text = soulPrice.ToString();

        // Only one of the two button states is shown, chosen by whether an ad is ready.
        adEnableGO.SetActive(VungleInit.IsAdOK());
        adDisableGO.SetActive(!VungleInit.IsAdOK());
    }

    public void ONBTNCallback_WatchAD()
    {
        VungleInit.DisplayAd(OnVundleAdFinished);

        // These pauses are undone in OnVundleAdFinished.
        PlayerInput.DisableInput();
        TimeManager.SetTimeScale(0f);
        BGMManager.instance.FadeBGM(0f, 0.2f);


        ShowLoadingAD();
        // HideLoadingAD unsubscribes itself, so it runs once per ad start.
        Vungle.onAdStartedEvent += HideLoadingAD;

        SoundCue.PlayPrefabAndDestroy("SFX/SFX_UI_General_Click");
    }

    public void ONBTNCallback_PaySoul()
    {
        // With 120 souls and a price of 100, 100 is deducted on every client through the RPC; with
        // 80, nothing is deducted and the callback gets false.
        bool isEnoughSoul = activePlayer.soul >= soulPrice;

        if (isEnoughSoul)
        {
            activePlayer.photonView.photonView.RPC("AdjustSoulNetwork", PhotonTargets.All, -soulPrice);
        }

        if (resultCallback != null)
        {
            resultCallback(isEnoughSoul);
        }

        DisposeUI_AdActiveObject_Confirm();
        UIManager.instance.ShowUI_CombatField();

        if (!isEnoughSoul)
        {
            UIManager.instance.combatfieldPanel.bubbleConversationManager.AddBubbleForRole(activePlayer, StaticDataManager.languageLib.GetLanaguage("uiText_System_NotEnoughSoul"), 500, 2);
        }

        SoundCue.PlayPrefabAndDestroy("SFX/SFX_UI_General_Click");
    }

    public void ONBTNCallback_Close()
    {
        // Closing counts as an unwatched ad, so gameplay resumes and the callback receives false.
        OnVundleAdFinished(false);
        SoundCue.PlayPrefabAndDestroy("SFX/SFX_UI_General_Close");
    }

    public void OnVundleAdFinished(bool isWatched)
    {
        Debug.Log("OnVungleAdFinshed :: " + isWatched);

        //Resume Gameplay
        PlayerInput.EnableInput();
        TimeManager.SetTimeScale(1f);
        BGMManager.instance.FadeBGM(1f, 0.2f);
        UIManager.instance.ShowUI_CombatField();

        if (resultCallback != null)
        {
            resultCallback(isWatched);
        }

        DisposeUI_AdActiveObject_Confirm();

        UIManager.instance.ShowUI_CombatField();
    }

    private void DisposeUI_AdActiveObject_Confirm()
    {
        // Resetting the price and dropping the callback means later finish calls, such as the
        // loading timeout, invoke nothing until Init runs again.
        soulPrice = 9999999;
        resultCallback = null;
    }

    //	Internal Utility	---------------------------------------------------------------
    private void ShowLoadingAD()
    {
        confirmRoot.gameObject.SetActive(false);

        loadingRoot.gameObject.SetActive(true);

        // Restarts the timeout, 10 seconds by default, for each ad attempt.
        curLoadingDelay = loadingADDelay;
    }

    private void HideLoadingAD()
    {
        Vungle.onAdStartedEvent -= HideLoadingAD;

        loadingRoot.gameObject.SetActive(false);
    }
}

/*
 * Runs the hot-update screen. It creates a HotUpdate_AliYun component, then switches between the
 * loading, different-version and new-update panels as that component reports progress through the
 * callbacks. Buttons open an external download page, start the new update, or continue past the
 * version notice. On finish, the reported versions go into Config and asset preloading starts.
 * InitUI_HotUpdate must run first, because the button callbacks use the hotUpdate reference it
 * sets.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_HotUpdate : MonoBehaviour 
{
	public GameObject difVerGO;
	public GameObject loadingGO;
	public GameObject newUpdateGO;

	public Text currentStepText;
	public Image loadingBar;


	/// <summary>
	/// Set only in InitUI_HotUpdate; the NewUpdate and Continue button callbacks call into it.
	/// </summary>
	HotUpdate_AliYun hotUpdate;

	public string downloadUrl = string.Empty;


	public bool isTest;

	//================================================================
	// UI Init
	//================================================================
	public void InitUI_HotUpdate(bool isStartInTestMode)
	{
		GameObject hotUpdateObj = new GameObject("HotUpdate_AliYun");
		hotUpdate = hotUpdateObj.AddComponent<HotUpdate_AliYun> ();
		
		// Static field, so every HotUpdate_AliYun instance shares this prefix.
		HotUpdate_AliYun.addressPrefix = "https://storage.example/" + (isTest ? "Dev/" : "Release");

		currentStepText.text = StaticDataManager.languageLib.GetLanaguage("uiText_hotupdate_loadingVerTxt");
		
		loadingGO.SetActive (true);
		difVerGO.SetActive (false);
		newUpdateGO.SetActive (false);
	}
	
	public GameObject difAPKGO;

	//================================================================
	// CallBack
	//================================================================
	public void OnUpdateProcess(float curValue, string text)
	{
		// fillAmount is a 0..1 fraction, so a curValue of 0.5 fills half the bar.
		loadingBar.fillAmount = curValue;
		currentStepText.text = text;
	}

	public void OnUpdateZip()
	{
		currentStepText.text = string.Format(StaticDataManager.languageLib.GetLanaguage("uiText_unziping"));
	}

	public void OnHotupdateFinished (string apkVer, string excelVer, string levelVer) {
		Config.curAPKVer = apkVer;
		Config.curExcelVer = excelVer;
		Config.curLevelVer = levelVer;
		GameStarter.instance.PreloadGameAsset();
	}

	public void OnHotupdateShowDifferentAPK()
	{
		loadingGO.SetActive (false);
		difVerGO.SetActive (true);
		newUpdateGO.SetActive (false);

		// The APK download option is hidden in test mode.
		difAPKGO.gameObject.SetActive (!isTest);
	}

	public void OnHotupdate_ShowNewDownload()
	{
		loadingGO.SetActive (false);
		difVerGO.SetActive (false);
		newUpdateGO.SetActive (true);
	}

	//================================================================
	// BTN CallBack
	//================================================================
	public void OnBTNCallback_GoToDownloadAPK()
	{
		Application.OpenURL ("https://download.example/app");
	}

	public void OnBTNCallback_NewUpdate()
	{
		// Returns to the loading panel so later progress callbacks show on a visible bar.
		loadingGO.SetActive (true);
		difVerGO.SetActive (false);
		newUpdateGO.SetActive (false);
		hotUpdate.OnStartDownloadNewUpdate (false);
	}

	public void OnBTNCallback_Continue()
	{
		hotUpdate.OnHotUpdateFinished ();
	}
}

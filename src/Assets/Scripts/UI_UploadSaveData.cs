/*
 * Drives the save-data sync popup. ShowUploadSaveData shows a localized waiting message for an
 * upload or a download and hides the result panel. ShowResult or ShowDownloadResult then swaps to
 * the result panel with a success or failure message, and a successful download also
 * re-initializes runtime data. The close button hides the whole popup.
 */
using UnityEngine;
/// <summary>
/// 上传存档数据
/// </summary>
public class UI_UploadSaveData : MonoBehaviour
{
	public UnityEngine.UI.Text waitingText;
	public GameObject resultPanel;
	public UnityEngine.UI.Text resultText;

	/// <summary>
	/// 显示正在上传，或者正在下载
	/// </summary>
	public void ShowUploadSaveData(bool isUpload)
	{
		waitingText.gameObject.SetActive(true);
		// isUpload picks between the upload and download loading strings, so one waiting text
		// serves both directions.
		waitingText.text = StaticDataManager.languageLib.GetLanaguage(isUpload ? "uiText_uploadSaveData_loading" : "uiText_downloadSaveData_loading");
		resultPanel.gameObject.SetActive(false);
	}
	/// <summary>
	/// //返回上传的结果
	/// </summary>
	public void ShowResult(bool isSuc, string failReason)
	{
		waitingText.gameObject.SetActive(false);
		resultPanel.gameObject.SetActive(true);        
		if (isSuc)
		{
			resultText.text = StaticDataManager.languageLib.GetLanaguage("uiText_uploadSaveData_Suc");
		}
		else
		{
			// The localized failure text is used as a format string, with failReason filling its
			// {0} placeholder.
			resultText.text = string.Format( StaticDataManager.languageLib.GetLanaguage("uiText_uploadSaveData_Fail") , failReason);
		}
	}
    /// <summary>
    /// //返回下载的结果
    /// </summary>
    public void ShowDownloadResult(bool isSuc, string failReason = null)
    {
        waitingText.gameObject.SetActive(false);
        resultPanel.gameObject.SetActive(true);
        if (isSuc)
        {
            resultText.text = StaticDataManager.languageLib.GetLanaguage("uiText_downloadSaveData_Suc");
            // Runtime data is re-initialized only on success, after the message has been set.
            RuntimeDataManager.InitRuntimeData();
        }
        else
        {
            // failReason defaults to null, which string.Format renders as empty text.
            resultText.text = string.Format(StaticDataManager.languageLib.GetLanaguage("uiText_downloadSaveData_Fail"), failReason);
        }
    }
   
    //按钮回调，关闭窗口
    public void OnBTNCallback_Close()
    {
        this.gameObject.SetActive(false);
        SoundCue.PlayPrefabAndDestroy("SFX/SFX_UI_General_Close");
    }   
}

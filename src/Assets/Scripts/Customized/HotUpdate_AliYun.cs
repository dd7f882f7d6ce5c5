/*
 * Checks data versions at startup and installs newer Excel and level data from zip archives, then
 * fetches remote settings. Start reads the versions stored in persistent storage and compares them
 * with those listed in the app's bundled dataVer.txt, extracting bundled archives first. It then
 * reads androidVer.txt from the remote host: a newer app version is handed to the update panel,
 * and otherwise newer remote data archives are queued. Queued archives are fetched and extracted
 * one at a time through OnStartDownloadNewUpdate and DoDownloadNewUpdate, which share
 * downloadUrlDic and the version fields. OnHotUpdateFinished then chains the time server URL, the
 * network config and the title notification requests, each retried before falling back.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine.UI;
using PlayFab;
using PlayFab.ClientModels;
using ICSharpCode.SharpZipLib.Zip;

public class HotUpdate_AliYun : MonoBehaviour
{
    /// <summary>
    /// Base URL for every remote request: version list, data archives, time server, network config
    /// and title notification.
    /// </summary>
    public static string addressPrefix = "https://storage.example/";
    /// <summary>
    /// Pending archive URLs keyed by data type: 0 for Excel data and 1 for level data. The key
    /// decides which version file is written after extraction.
    /// </summary>
    private Dictionary<int, string> downloadUrlDic = new Dictionary<int, string>();
    public bool isLoadExcelData;
    public bool isLoadLevelData;
    public string verPath;

    /// <summary>
    /// Versions already installed in persistent storage, as three underscore-separated parts.
    /// </summary>
    public string localExcelVer;
    public string localLevelVer;
    public string localAPKVer;

    /// <summary>
    /// Hold the bundled versions during the local pass and the remote versions afterwards.
    /// DoDownloadNewUpdate copies them into the local fields once an archive is extracted.
    /// </summary>
    public string serverExcelVer;
    public string serverLevelVer;
    public string serverAPKVer;

    public bool isNeedUpdate = true;
    private string subTitle = "_jumphero";


    /// <summary>
    /// The screen is kept awake for the whole session, including long downloads and extraction.
    /// </summary>
    void Start()
    {
       StartCoroutine(LoadLocalAPKVersion());

        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }

    /// <summary>
    /// A missing version file leaves the default "00_000_00000", so the stored version still splits
    /// into three parts.
    /// </summary>
    IEnumerator LoadLocalAPKVersion()
    {
        localExcelVer = "00_000_00000";

        if (File.Exists(Config.PersistentPath + "/excelDataVER.bytes"))
        {
            byte[] excelBytes = File.ReadAllBytes(Config.PersistentPath + "/excelDataVER.bytes");
            localExcelVer = DataUtils.GetString(excelBytes).Trim();
        }

        localLevelVer = "00_000_00000";

        if (File.Exists(Config.PersistentPath + "/levelDataVER.bytes"))
        {
            byte[] levelBytes = File.ReadAllBytes(Config.PersistentPath + "/levelDataVER.bytes");
            localLevelVer = DataUtils.GetString(levelBytes).Trim();
        }

        string path = Application.streamingAssetsPath;

        WWW www = new WWW(path + "/dataVer.txt");
        yield return www;

        if (string.IsNullOrEmpty(www.error))
        {
            string[] parsedStr = www.text.Split('\n');
            localAPKVer = parsedStr[0];
            serverExcelVer = parsedStr[1];
            serverLevelVer = parsedStr[2];

            // Every version string must have at least three '_' parts, or indexing throws.
            string[] excelLocalVerArr = localExcelVer.Split('_');
            int localExcelVerH = Fun.GetInt(excelLocalVerArr[0]);
            int localExcelVerM = Fun.GetInt(excelLocalVerArr[1]);
            int localExcelVerL = Fun.GetInt(excelLocalVerArr[2]);

            string[] excelServerVerArr = serverExcelVer.Split('_');
            int serverExcelVerH = Fun.GetInt(excelServerVerArr[0]);
            int serverExcelVerM = Fun.GetInt(excelServerVerArr[1]);
            int serverExcelVerL = Fun.GetInt(excelServerVerArr[2]);

            string[] levelLocalVerArr = localLevelVer.Split('_');
            int localLevelVerH = Fun.GetInt(levelLocalVerArr[0]);
            int localLevelVerM = Fun.GetInt(levelLocalVerArr[1]);
            int localLevelVerL = Fun.GetInt(levelLocalVerArr[2]);

            string[] levelServerVerArr = serverLevelVer.Split('_');
            int serverLevelVerH = Fun.GetInt(levelServerVerArr[0]);
            int serverLevelVerM = Fun.GetInt(levelServerVerArr[1]);
            int serverLevelVerL = Fun.GetInt(levelServerVerArr[2]);

            isLoadExcelData = false;
            if (HotUpdate.IsNewerVersion(serverExcelVerH, serverExcelVerM, serverExcelVerL, localExcelVerH, localExcelVerM, localExcelVerL))
            {
                isLoadExcelData = true;
            }

            isLoadLevelData = false;
            if (HotUpdate.IsNewerVersion(serverLevelVerH, serverLevelVerM, serverLevelVerL, localLevelVerH, localLevelVerM, localLevelVerL))
            {
                isLoadLevelData = true;
            }

            Debug.LogError(serverExcelVer + "::" + localExcelVer);
            Debug.LogError(serverLevelVer + "::" + localLevelVer);

            if (isLoadExcelData || isLoadLevelData)
            {
                downloadUrlDic.Clear();

                // Bundled archive names use only the third version part, as returned by
                // Fun.GetInt, while remote URLs also use the first two parts.
                if (isLoadExcelData)
                {
                    string finalKey = path + "/excelData_" + serverExcelVerL + ".zip";
                    downloadUrlDic.Add(0, finalKey);
                }

                if (isLoadLevelData)
                {
                    string finalKey = path + "/levelData_" + serverLevelVerL + ".zip";
                    downloadUrlDic.Add(1, finalKey);
                }

                // Extracts the bundled archives first. When the queue empties with isLocal true,
                // OnStartDownloadNewUpdate moves on to LoadGameVer.
                OnStartDownloadNewUpdate(true);
            }
            else
            {
                StartCoroutine(LoadGameVer(0));
            }
        }
        else
        {
            // A failed read of the bundled file restarts this coroutine with no retry limit.
            Debug.LogError(www.error);
            StartCoroutine(LoadLocalAPKVersion());
        }
    }

    /// <summary>
    /// Compares the app version with the remote list. Only if the app version is not older does it
    /// queue newer remote data archives.
    /// </summary>
    IEnumerator LoadGameVer(int triedCount)
    {
        string url = addressPrefix;
        url += "androidVer.txt";

        WWW www = new WWW(url);
        Debug.Log(www.url);

        yield return www;

        if (string.IsNullOrEmpty(www.error))
        {
            // The remote file uses the same layout as dataVer.txt, with the app version first and
            // then the Excel and level data versions.
            string[] excelLocalVerArr = localAPKVer.Split('_');
            int localExcelVerH = Fun.GetInt(excelLocalVerArr[0]);
            int localExcelVerM = Fun.GetInt(excelLocalVerArr[1]);
            int localExcelVerL = Fun.GetInt(excelLocalVerArr[2]);

            string[] parsedStr = www.text.Split('\n');
            serverAPKVer = parsedStr[0];
            excelLocalVerArr = serverAPKVer.Split('_');
            int serverExcelVerH = Fun.GetInt(excelLocalVerArr[0]);
            int serverExcelVerM = Fun.GetInt(excelLocalVerArr[1]);
            int serverExcelVerL = Fun.GetInt(excelLocalVerArr[2]);

            bool isNeedUpdate = false;

            if (HotUpdate.IsNewerVersion(serverExcelVerH, serverExcelVerM, serverExcelVerL, localExcelVerH, localExcelVerM, localExcelVerL))
            {
                isNeedUpdate = true;
            }

            Debug.Log("APK ver : " + localAPKVer + " :: " + serverAPKVer);

            if (isNeedUpdate)
            {
                // A newer app version stops the data check here. This coroutine does not call
                // OnHotUpdateFinished on this path.
                UIManager.instance.hotUpdatePanel.OnHotupdateShowDifferentAPK();
            }
            else
            {
                // These are trimmed, unlike the bundled values, so a trailing '\r' from CRLF line
                // endings does not reach the version split or the URL.
                serverExcelVer = parsedStr[1].Trim();
                serverLevelVer = parsedStr[2].Trim();

                Debug.Log(localExcelVer);

                excelLocalVerArr = localExcelVer.Split('_');
                int localExcelVerH2 = Fun.GetInt(excelLocalVerArr[0]);
                int localExcelVerM2 = Fun.GetInt(excelLocalVerArr[1]);
                int localExcelVerL2 = Fun.GetInt(excelLocalVerArr[2]);

                string[] excelServerVerArr = serverExcelVer.Split('_');
                int serverExcelVerH2 = Fun.GetInt(excelServerVerArr[0]);
                int serverExcelVerM2 = Fun.GetInt(excelServerVerArr[1]);
                int serverExcelVerL2 = Fun.GetInt(excelServerVerArr[2]);

                string[] levelLocalVerArr = localLevelVer.Split('_');
                int localLevelVerH = Fun.GetInt(levelLocalVerArr[0]);
                int localLevelVerM = Fun.GetInt(levelLocalVerArr[1]);
                int localLevelVerL = Fun.GetInt(levelLocalVerArr[2]);

                string[] levelServerVerArr = serverLevelVer.Split('_');
                int serverLevelVerH = Fun.GetInt(levelServerVerArr[0]);
                int serverLevelVerM = Fun.GetInt(levelServerVerArr[1]);
                int serverLevelVerL = Fun.GetInt(levelServerVerArr[2]);

                Debug.Log("Excel ver : " + localExcelVer + " :: " + serverExcelVer);
                Debug.Log("Level ver : " + localLevelVer + " :: " + serverLevelVer);

                isLoadExcelData = false;
            if (HotUpdate.IsNewerVersion(serverExcelVerH2, serverExcelVerM2, serverExcelVerL2, localExcelVerH2, localExcelVerM2, localExcelVerL2))
                {
                    isLoadExcelData = true;
                }

                isLoadLevelData = false;
                if (HotUpdate.IsNewerVersion(serverLevelVerH, serverLevelVerM, serverLevelVerL, localLevelVerH, localLevelVerM, localLevelVerL))
                {
                    isLoadLevelData = true;
                }

                if (isLoadExcelData || isLoadLevelData)
                {
                    downloadUrlDic.Clear();

                    if (isLoadExcelData)
                    {
                        string[] serverVerSplitArr = serverExcelVer.Split('_');
                        // With serverExcelVer "1_02_00345" this gives addressPrefix +
                        // "1_02/excelData_00345.zip". The raw text of each part is used here.
                        string finalKey = addressPrefix + serverVerSplitArr[0] + "_" + serverVerSplitArr[1] + "/excelData_"
                            + serverVerSplitArr[2] + ".zip";
                        downloadUrlDic.Add(0, finalKey);
                    }
                    if (isLoadLevelData)
                    {
                        string[] serverVerSplitArr = serverLevelVer.Split('_');
                        string finalKey = addressPrefix + serverVerSplitArr[0] + "_" + serverVerSplitArr[1] + "/levelData_"
                            + serverVerSplitArr[2] + ".zip";
                        downloadUrlDic.Add(1, finalKey);
                    }

                    // Queuing only fills downloadUrlDic. Downloading starts when
                    // OnStartDownloadNewUpdate is called, which this coroutine does not do.
                    UIManager.instance.hotUpdatePanel.OnHotupdate_ShowNewDownload();
                }
                else
                {
                    OnHotUpdateFinished();
                }
            }
        }
        else
        {
            // Outside test mode, the first failure skips the update check. In test mode the
            // request is tried up to five times, for triedCount 0 through 4.
            if (triedCount > 3 || !UIManager.instance.hotUpdatePanel.isTest)
            {
                OnHotUpdateFinished();
            }
            else
            {
                Debug.LogError(www.error);
                triedCount++;
                StartCoroutine(LoadGameVer(triedCount));
            }
        }
    }

    /// <summary>
    /// Processes the queue one archive at a time: it takes whichever entry enumeration yields first
    /// and removes it before downloading. After each success, DoDownloadNewUpdate calls this method
    /// again, so the chain ends only when the queue is empty.
    /// </summary>
    public void OnStartDownloadNewUpdate(bool isLocal)
    {
        if (downloadUrlDic.Count <= 0)
        {
            if (isLocal)
            {
                // The bundled pass is done, so the remote version check comes next.
                StartCoroutine(LoadGameVer(0));
            }
            else
            {
                OnHotUpdateFinished();
            }
        }
        else
        {
            int key = 0;
            string download = string.Empty;

            foreach (KeyValuePair<int, string> pair in downloadUrlDic)
            {
                key = pair.Key;
                download = pair.Value;
                break;
            }

            downloadUrlDic.Remove(key);
            StartCoroutine(DoDownloadNewUpdate(0, key, download, isLocal));
        }
    }

    /// <summary>
    /// Reports progress each frame while downloading, then extracts into the persistent folder.
    /// Finally it records the new version for the given type.
    /// </summary>
    IEnumerator DoDownloadNewUpdate(int triedCount, int type, string url, bool isLocal)
    {
        Debug.Log("Download : " + url);

        WWW www = new WWW(url);
        while (!www.isDone)
        {
            // The label comes from the language table, followed by the percentage to two decimals,
            // e.g. progress 0.5 shows "50.00%".
            string text = string.Format("{0} {1:F}%", StaticDataManager.languageLib.GetLanaguage("uiText_downloadingData"), www.progress * 100.0f);

            if (isLocal)
            {
                text = string.Format("{0} {1:F}%", StaticDataManager.languageLib.GetLanaguage("uiText_downloadingDataLocal"), www.progress * 100.0f);
            }

            UIManager.instance.hotUpdatePanel.OnUpdateProcess(www.progress,
                text);
            yield return null;
        }

        if (string.IsNullOrEmpty(www.error))
        {
            UIManager.instance.hotUpdatePanel.OnUpdateZip();

            if (!Directory.Exists(Config.PersistentPath + "/tempFolder"))
            {
                Directory.CreateDirectory(Config.PersistentPath + "/tempFolder");
            }

            // Writing the archive to a fixed temp file means each download overwrites the previous
            // one.
            File.WriteAllBytes(Config.PersistentPath + "/tempFolder/tempFile.zip", www.bytes);

            ZipEntry zip = null;
            ZipInputStream zipInStream = null;
            zipInStream = new ZipInputStream(File.OpenRead(Config.PersistentPath + "/tempFolder/tempFile.zip"));

            int doneCount = 0;
            // Yields a frame at entry counts that are multiples of the current modulus. For
            // example, after 10 entries a new value of 8 makes the next yield at 16. Random.Range
            // with ints returns 7 to 11.
            int randomWhileCount = 10;

            while ((zip = zipInStream.GetNextEntry()) != null)
            {
                UnzipFile(zip, zipInStream, Config.PersistentPath);
                doneCount++;

                if (doneCount % randomWhileCount == 0)
                {
                    randomWhileCount = Random.Range(7, 12);
                    yield return new WaitForEndOfFrame();
                }
            }

            Debug.Log("zip count : " + doneCount);

            try
            {
                zipInStream.Close();
            }
            catch (System.Exception ex)
            {
                Debug.Log("UnZip Error : " + ex.Message);
                throw ex;
            }

            // Runs only after every entry is extracted. An interrupted extraction keeps the old
            // version file, and the archive is fetched again on the next launch.
            if (type == 0)
            {
                localExcelVer = serverExcelVer;
                Debug.Log(serverExcelVer);
                DataUtils.SaveStringToPath(serverExcelVer, Config.PersistentPath + "/excelDataVER.bytes");
            }
            else if (type == 1)
            {
                localLevelVer = serverLevelVer;
                DataUtils.SaveStringToPath(serverLevelVer, Config.PersistentPath + "/levelDataVER.bytes");
            }

            OnStartDownloadNewUpdate(isLocal);
        }
        else
        {
            Debug.Log("On Load Data Failed : " + type + " :: " + www.error);
            // A bundled archive (isLocal) is retried with no limit. A remote one gets five
            // attempts, and then the rest of the queue is dropped.
            if (triedCount > 3 && !isLocal)
            {
                downloadUrlDic.Clear();
                OnHotUpdateFinished();
            }
            else
            {
                triedCount++;
                StartCoroutine(DoDownloadNewUpdate(triedCount, type, url, isLocal));
            }
        }
    }

    /// <summary>
    /// Clears any queued archives, reports the installed versions to the panel, then starts the
    /// remote settings chain.
    /// </summary>
    public void OnHotUpdateFinished()
    {
        downloadUrlDic.Clear();
        UIManager.instance.hotUpdatePanel.OnHotupdateFinished(localAPKVer, localExcelVer, localLevelVer);
        Debug.Log("OnHotUpdateFinished");
        StartCoroutine(GetTimeServerUrl(0));
    }

    /// <summary>
    /// Each step of the chain starts the next one whether it succeeds or, after five attempts,
    /// falls back.
    /// </summary>
    IEnumerator GetTimeServerUrl(int triedCount)
    {
        string url = addressPrefix + "timeServer.txt";
        Debug.Log("Start get time server url from : " + url);

        WWW www = new WWW(url);
        yield return www;

        if (string.IsNullOrEmpty(www.error))
        {
            Debug.Log("Got time server url : " + www.text.Trim());
            TimeManager.timeURL = www.text.Trim();
            StartCoroutine(GetNetworkConfig(0));
        }
        else
        {
            if (triedCount > 3)
            {
                // A null URL is what TimeManager receives when the time server list cannot be
                // fetched.
                TimeManager.timeURL = null;
                StartCoroutine(GetNetworkConfig(0));
            }
            else
            {
                Debug.LogError("Get Time Server Error : " + www.error);
                triedCount++;
                StartCoroutine(GetTimeServerUrl(triedCount));
            }
        }
    }

    IEnumerator GetNetworkConfig(int triedCount)
    {
        string url = addressPrefix + "networkConfig.txt";

        WWW www = new WWW(url);
        Debug.Log("Start get network config from : " + url);

        yield return www;

        if (string.IsNullOrEmpty(www.error))
        {
            // When the config was already applied (value "set"), ResetConfig receives the new text
            // before the stored value is replaced.
            if (GameStarter.networkConfig == "set")
            {
                GameStarter.instance.ResetConfig(www.text);
            }

            GameStarter.networkConfig = www.text;
            // Cached so a later failed fetch can fall back to the last config that was received.
            DataUtils.SaveStringToPath(www.text, Config.PersistentPath + "/lastinternetconfig.bytes");
            StartCoroutine(GetTitleNotification(0));
        }
        else
        {
            if (triedCount > 3)
            {
                // With no cache file, an empty string is used as the config.
                string oldNetworkConfig = string.Empty;

                if (File.Exists(Config.PersistentPath + "/lastinternetconfig.bytes"))
                {
                    byte[] excelBytes = File.ReadAllBytes(Config.PersistentPath + "/lastinternetconfig.bytes");
                    oldNetworkConfig = DataUtils.GetString(excelBytes);
                }

                if (GameStarter.networkConfig == "set")
                {
                    GameStarter.instance.ResetConfig(oldNetworkConfig);
                }

                GameStarter.networkConfig = oldNetworkConfig;
                StartCoroutine(GetTitleNotification(0));
            }
            else
            {
                Debug.LogError("Get network config Error : " + www.error);
                triedCount++;
                StartCoroutine(GetNetworkConfig(triedCount));
            }
        }
    }

    /// <summary>
    /// Last link in the chain. The platform picks the file suffix, and the result goes into static
    /// fields on UI_TitleNotification.
    /// </summary>
    IEnumerator GetTitleNotification(int triedCount)
    {
        if (HotUpdate.instance.platformIdx == Config.PLATFORM_MIGU)
        {
            subTitle = "_jumphero";
        }
        else
        {
            subTitle = "_android";
        }

        string url = addressPrefix + "titleNotification"+ subTitle + ".txt";
        WWW www = new WWW(url);
        Debug.Log("Start get title notification from : " + url);

        yield return www;

        if (string.IsNullOrEmpty(www.error))
        { 
            string[] textInfoStr = DataUtils.SplitStringToStringListBrace(www.text);

            // At least two parts are needed, the id and then the text. Otherwise the previous
            // values stay as they are.
            if (textInfoStr.Length > 1)
            {
                UI_TitleNotification.titleNotificationId = textInfoStr[0];
                UI_TitleNotification.titleNotificationStr = textInfoStr[1];
            }
        }
        else
        {
            if (triedCount > 3)
            {
                UI_TitleNotification.titleNotificationId = string.Empty;
                UI_TitleNotification.titleNotificationStr = string.Empty;
            }
            else
            {
                Debug.LogError("Get Title Notification Error : " + www.error);
                triedCount++;
                StartCoroutine(GetTitleNotification(triedCount));
            }
        }
    }

    /// <summary>
    /// Writes one entry below dirPath. Directory entries create folders, and file entries replace
    /// any existing file.
    /// </summary>
    static void UnzipFile(ZipEntry zip, ZipInputStream zipInStream, string dirPath)
    {
        if (!string.IsNullOrEmpty(zip.Name))
        {
            string path = dirPath;
            path += "/" + zip.Name;
            path = path.Replace("\\", "/");

            // Entries whose resolved path leaves dirPath are skipped. For example, with dirPath
            // "/data" and entry "../x", the full path "/x" does not start with "/data/".
            string rootPath = Path.GetFullPath(dirPath).Replace("\\", "/").TrimEnd('/') + "/";
            if (!Path.GetFullPath(path).Replace("\\", "/").StartsWith(rootPath, System.StringComparison.Ordinal))
            {
                return;
            }

            if (IsDirectory(path))
            {
                Debug.LogWarning("Create  file paht " + path);
                
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
            }
            else
            {
                FileStream streamWriter = null;
                
                if (File.Exists(path))
                {
                    File.Delete(path);
                }

                // Creates the parent folder, since an archive may list a file without listing its
                // folder first.
                string fold = path.Remove(path.LastIndexOf('/'));
                if (!Directory.Exists(fold))
                {
                    Directory.CreateDirectory(fold);
                    Debug.LogError("create : " + fold);
                }

                streamWriter = File.Create(path);

                int size = 2048;
                byte[] data = new byte[2048];
                while (true)
                {
                    // ZipInputStream.Read returns 0 at the end of the current entry, which ends
                    // the copy for this file.
                    size = zipInStream.Read(data, 0, data.Length);
                    if (size > 0)
                    {
                        streamWriter.Write(data, 0, size);
                    }
                    else
                    {
                        break;
                    }
                }

                streamWriter.Close();
            }
        }
    }

    /// <summary>
    /// Zip directory entries end with '/'. The path is never empty because it always contains the
    /// separator added before the entry name.
    /// </summary>
    static bool IsDirectory(string path)
    {
        if (path[path.Length - 1] == '/')
        {
            return true;
        }

        return false;
    }
}

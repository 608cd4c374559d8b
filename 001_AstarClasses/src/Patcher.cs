/*
 * Checks a remote server for notices, patch notes and changed asset bundles, downloads what
 * changed, and records the version of each file in PlayerPrefs so later runs fetch only what
 * differs. Start fetches the notice once both message managers exist. StartPatch runs the main
 * patch through Patch_, which downloads the patch table and note, compares versions, downloads
 * each queued bundle, loads fonts and finally sets Completed. StartResourcePatch runs a second
 * pass over a dynamic table through StartResourcePatch_. Both passes share the static flags and
 * progress counters, so they should not run at the same time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Checksum;

/// <summary>
/// Coroutine-driven component; callers poll Completed and the static flags and properties rather
/// than receiving a callback.
/// </summary>
public class Patcher : MonoBehaviour
{
    /// <summary>
    /// Set to true only at the very end of a successful patch run; any failure ends the coroutine
    /// early and leaves it false.
    /// </summary>
    bool completed_ = false;
    public bool Completed { get { return completed_; } }

    /// <summary>
    /// Files queued for download in the current run, keyed by table path, with the version to
    /// record once the download succeeds.
    /// </summary>
    Dictionary<string, int> downloadFiles = new Dictionary<string, int>();
    /// <summary>
    /// Filled only by the dynamic pass, for bundles whose saved version string already matches the
    /// server.
    /// </summary>
    Dictionary<string, int> downloadedFiles = new Dictionary<string, int>();

    /// <summary>
    /// Both flags are reset by Start and StartResourcePatch and raised as soon as any entry is
    /// queued; CheckVersion is also raised when a run completes.
    /// </summary>
    public static bool CheckVersion = false;

    public static bool HasNewVersion = false;
    static string patchNote_ = string.Empty;
    public static string PatchNote { get { return patchNote_; } }

    /// <summary>
    /// Raw dotted version strings read from the patch note; AS_Version and PE_Version parse them,
    /// so those properties are only meaningful after Patch_ has read the note.
    /// </summary>
    static string appStore_BinaryVersion = string.Empty;
    static string patchEnabled_BinaryVersion = string.Empty;
    static bool alertReceived_ = false;
    public static bool AlertReceived { get { return alertReceived_; } }
    /// <summary>
    /// Holds the last parsed notice; AlertReceived turns true only after it has been assigned.
    /// </summary>
    static PacketBundle.alertnoti_ alert_ = null;
    public static PacketBundle.alertnoti_ AlertNoti { get { return alert_; } }

    void Awake()
    {
        alertReceived_ = false;
        alert_ = null;
        // Created here rather than at declaration, so StartResourcePatch must not run before
        // Awake.
        addition_resources_list = new List<string>();
    }

    /// <summary>
    /// Lets callers drop a notice they have shown, so the AlertReceived check does not fire again.
    /// </summary>
    public static void ClearAlert()
    {
        alertReceived_ = false;
        alert_ = null;
    }

    /// <summary>
    /// Runs once per component, polling every frame until both singletons exist, because the
    /// failure path and the patch screens depend on them.
    /// </summary>
    IEnumerator Start()
    {
        while (GlobalMessegeHandler.instance == null)
            yield return 0;

        while (ConfirmWidgetManager.instance == null)
            yield return 0;

        alertReceived_ = false;
        CheckVersion = false;
        HasNewVersion = false;
        alert_ = null;

        // The 30-second limit uses realtime, so it still runs out while Time.timeScale is zero.
        WWW alert = new WWW(URLS.GAMESERVER_URL + "dratadex/notice.html");
        float sendTime = Time.realtimeSinceStartup;
        while (!alert.isDone)
        {
            if (Time.realtimeSinceStartup - sendTime > 30)
            {
                GalrarexHub.DeviceAlertViewDelegate("Notice", "Network is not connected. Please check your connection and try again. (TimeOut)",
                                                  null, false, null, null, null, "0_Base", "Start", null);
                GalrarexHub.DeviceStopIndicator();
                yield break;
            }
            yield return 0;
        }

        // A finished request with an error ends the coroutine and leaves AlertReceived false, so
        // waiting callers never see a notice.
        if (alert.error != null)
        {
            GalrarexHub.DeviceAlertViewDelegate("Notice", "Network is not connected. Please check your connection and try again. (Notice Fail)",
                                                  null,false,null,null,null, "0_Base", "Start", null);
            GalrarexHub.DeviceStopIndicator();
            yield break;
        }

        // The level, type, message and URL are logged before the flag is set, so a caller polling
        // AlertReceived always finds AlertNoti filled.
        PacketBundle pbundle = PacketHelper.ParsePacketBundle(alert.text);
        alert_ = pbundle.alertnoti;
        Debug.LogError("AlertNoti");
        Debug.LogWarning("Level : " + alert_.level);
        Debug.LogWarning("Type : " + alert_.type);
        Debug.LogWarning("Msg : " + alert_.msg);
        Debug.LogWarning("Url : " + alert_.url);
        alertReceived_ = true;
    }

    /// <summary>
    /// Removes the dots and parses the digits, e.g. "1.2.3" becomes 123; int.Parse throws if
    /// anything other than digits is left.
    /// </summary>
    public static int AS_Version { get { string version = appStore_BinaryVersion.Replace(".", string.Empty);
                                  return int.Parse(version); } }
    public static int PE_Version { get { string version = patchEnabled_BinaryVersion.Replace(".", string.Empty);
                                  return int.Parse(version); } }

    /// <summary>
    /// Compares the built-in binary version with the minimum the server allows; e.g. B_Version 120
    /// and PE_Version 123 gives false, which blocks the game at the end of Patch_.
    /// </summary>
    public static bool Executable { get { return MagicConstants.B_Version >= PE_Version; } }
    /// <summary>
    /// True whenever the built-in version differs from the store version in either direction, not
    /// only when it is older.
    /// </summary>
    public static bool WarnningPatch { get { return (MagicConstants.B_Version == AS_Version) ? false : true; } }

    public void StartPatch()
    {
        Debug.Log("Caching enabled : " + Caching.enabled);
        // Clears Unity's download cache first, so each bundle in this run is fetched again from
        // the server.
        Caching.CleanCache();
        Debug.Log("URLS.PATCHER_URL : " + URLS.PATCHER_URL);
        Debug.Log("URLS.GAMESERVER_URL : " + URLS.GAMESERVER_URL);
        Debug.Log("Bundle storage path : " + AssetBundleManager.DocumentsPath);
        // 버전관리 파일에 오류가 있을 경우 수작업으로 버전정보를 재설정하기 위한 코드
        AssetBundleManager.ClearFuckingCachedb();
        // Each call passes version 0 for a bundle that ships with the installer.
        AssetBundleManager.CheckInstallerableBundle("GlobalDataStore", 0);
        AssetBundleManager.CheckInstallerableBundle("Font_LanguagePack.chh", 0);
        AssetBundleManager.CheckInstallerableBundle("Font_LanguagePack.chs", 0);
        AssetBundleManager.CheckInstallerableBundle("Font_LanguagePack.eng", 0);
        AssetBundleManager.CheckInstallerableBundle("Font_LanguagePack.fr", 0);
        AssetBundleManager.CheckInstallerableBundle("Font_LanguagePack.ger", 0);
        AssetBundleManager.CheckInstallerableBundle("Font_LanguagePack.jpn", 0);
        AssetBundleManager.CheckInstallerableBundle("Font_LanguagePack.kor", 0);
        AssetBundleManager.CheckInstallerableBundle("GlobalTerms", 0);

        // Reset before the coroutine starts, so a caller polling Completed does not see the result
        // of an earlier run.
        completed_ = false;
        StartCoroutine_Auto(Patch_());
    }

    /// <summary>
    /// Steps run in a fixed order: fetch both tables, read versions, queue changed files, download
    /// them one by one, load fonts, then check whether this binary may run.
    /// </summary>
    IEnumerator Patch_()
    {
        // download PatchTable
        WWW patch_table = new WWW(URLS.PATCHER_URL + "PatchTable");
        // Both requests run together, and one 30-second limit covers them both.
        WWW patch_note = new WWW(URLS.PATCHER_URL + "PatchNote");

        float sendTime = Time.realtimeSinceStartup;
        while (!patch_table.isDone || !patch_note.isDone)
        {
            if (Time.realtimeSinceStartup - sendTime > 30)
            {
                GalrarexHub.DeviceAlertViewDelegate("Notice", "Network is not connected. Please check your connection and try again. (TimeOut)",
                                                  null, false, null, null, null, null,  null, null);
                GalrarexHub.DeviceStopIndicator();
                yield break;
            }
            yield return 0;
        }

        if (patch_table.error != null)
        {
            GalrarexHub.DeviceAlertViewDelegate("Notice", "Network is not connected. Please check your connection and try again. (PatchTable Receive Fail)",
                                                  null, false, null, null, null, null, null, null);
            GalrarexHub.DeviceStopIndicator();
            yield break;
        }

        if (patch_note.error != null)
        {
            GalrarexHub.DeviceAlertViewDelegate("Notice", "Network is not connected. Please check your connection and try again. (PatchNote Receive Fail)",
                                                  null, false, null, null, null, null, null, null);
            GalrarexHub.DeviceStopIndicator();
            yield break;
        }


        DatabaseHolder patch_note_holder = (DatabaseHolder)(patch_note.assetBundle.mainAsset);
        patch_note_holder.MakeDatabase();
        // Columns are indexed from 1 by language, so the enum value is shifted by one; columns 100
        // and 101 hold the version strings instead of text.
        int langType = (int)GlobalOptions.SelectedLanguage + 1;
        patchNote_ = patch_note_holder.Column(langType).Cell("FileName");
        appStore_BinaryVersion = patch_note_holder.Column(101).Cell("FileName");
        patchEnabled_BinaryVersion = patch_note_holder.Column(100).Cell("FileName");
        Debug.LogError("appStore_BinaryVersion : " + appStore_BinaryVersion +   "   >" + AS_Version);
        Debug.LogError("patchEnabled_BinaryVersion : " + patchEnabled_BinaryVersion + "   >" + PE_Version);
        Debug.Log("Patch string number : " + langType + "    >" + patchNote_);        

        DatabaseHolder patch_table_holder = (DatabaseHolder)(patch_table.assetBundle.mainAsset);
        patch_table_holder.MakeDatabase();

        Debug.Log("PatchTable contents");
        // Each table row is a field dictionary whose "FileName" and "version" entries drive the
        // comparison below.
        foreach (string line in patch_table_holder.content)
        {
            Debug.Log(line);
        }

        // Check updated files        
        foreach (Dictionary<string, string> fields in patch_table_holder._database.Values)
        {
            string path = fields["FileName"];
            int version = int.Parse(fields["version"]);
            string savedName = path;
            // The PlayerPrefs key is the path with slashes turned into underscores, e.g. "UI/Main"
            // is checked under "UI_Main".
            savedName = savedName.Replace('/', '_');

            // This row only clears NewAgreement so the agreement is shown again; it is never
            // downloaded.
            if(path == "Version/UserAgreement")
            {
                PlayerPrefs.DeleteKey("NewAgreement");
                PlayerPrefs.Save();
                continue;
            }

            // A file is queued when its saved int differs from the table version or when no key
            // exists yet; Add throws if the table lists the same path twice.
            if (PlayerPrefs.HasKey(savedName))
            {
                Debug.Log("Has key : " + path + "  saved version " + PlayerPrefs.GetInt(savedName) + "  patch version " + version);
                if (PlayerPrefs.GetInt(savedName) != version)
                {
                    Debug.LogWarning("Modified key : " + path + "   patch version " + version);
                    HasNewVersion = true;
                    CheckVersion = true;
                    downloadFiles.Add(path, version);
                }
            }
            else
            {
                Debug.LogWarning("New key : " + path + "   patch version " + version);
                HasNewVersion = true;
                CheckVersion = true;
                downloadFiles.Add(path, version);
            }
        }

        // Fixes the total before any download starts, so progress is measured in whole files.
        totalProgress = downloadFiles.Count;
        patch_table.assetBundle.Unload(true);
        patch_table.Dispose();

        patch_note.assetBundle.Unload(true);
        patch_note.Dispose();

        Debug.Log("CheckingPatchComplete enter ");
        foreach (KeyValuePair<string, int> pair in downloadFiles)
        {
            Debug.LogWarning("check : " + pair.Key);
            // Progress comes in deltas: scalar holds the last fraction seen for the current file,
            // so readings of 0.3 and then 0.8 add 0.3 and then 0.5 to the running total.
            scalar = 0;
            AssetBundleManager.PatchedFile pfile = AssetBundleManager.instance.DownloadFile(pair.Key);
            while (!pfile.completed)
            {
                currentProgress += pfile.Progress - scalar;
                scalar = pfile.Progress;
                yield return 0;
            }

            if (pfile.web.assetBundle == null)
            {
				// On a missing bundle, -1 is stored so the next run sees a mismatch with any
				// non-negative table version and queues the file again; the run stops with a
				// critical message and Completed stays false.
				PlayerPrefs.SetInt(pfile.name, -1);
                PlayerPrefs.Save();
                ConfirmController cv = GlobalMessegeHandler.instance.OpenCriticalMsg(0);
                cv.SetMsg(string.Empty, LanguagePack.Lang.MsgString(39));
                yield break;
            }

            // The version is written only after a successful download, so an interrupted run
            // leaves the older value and retries that file.
            PlayerPrefs.SetInt(pfile.name, pair.Value);
            Debug.Log("Patched file : " + pfile.web.url + "   version : " + pair.Value);
            // Downloading the terms bundle stores its version under NewAgreement for the agreement
            // screen to compare.
            if (pfile.name == "GlobalTerms")
            {
                PlayerPrefs.SetInt("NewAgreement", pair.Value);
            }
            PlayerPrefs.Save();
            pfile.Release(true);
        }

        
        // Fonts are loaded only after every bundle is patched, so the language-pack bundles are
        // already current.
        FontAssetLoader.instance.Initialize();
        while (!FontAssetLoader.instance.Initialized) { yield return 0; }

        // The store link depends on the market name; any name not matched falls through to the
        // last link.
        string market_url = string.Empty;
        if (DRATADEXHubAndroid.MARKET_NAME.Equals("tstore"))         market_url = "http://m.gamestore.example/r?c=2153";
        else if (DRATADEXHubAndroid.MARKET_NAME.Equals("olleh"))     market_url = "http://m.gamestore.example/r?c=3030";
        else if (DRATADEXHubAndroid.MARKET_NAME.Equals("oz"))        market_url = "http://m.gamestore.example/r?c=3031";
        else if (DRATADEXHubAndroid.MARKET_NAME.Equals("google.global")) market_url = "http://m.gamestore.example/r?c=3973";
        else                                                    market_url = "http://m.gamestore.example/r?c=3974";


        // This check runs after downloads, so a blocked binary still gets updated bundles but
        // never reaches Completed.
        if (!Executable)
        {
            GalrarexHub.DeviceAlertViewDelegate(LanguagePack.Lang.MsgString(49), LanguagePack.Lang.MsgString(39),
                                              market_url,false, null, null, null, null, null, null);
            GalrarexHub.DeviceStopIndicator();
            yield break;
        }
        
        Debug.Log("Patch completed");
        completed_ = true;
        CheckVersion = true;
        AssetBundleManager.ClearFuckingCachedb();
    }

    /// <summary>
    /// Shared by both patch coroutines and read through the static properties below by any progress
    /// display.
    /// </summary>
    static float totalProgress = 0;
    static float currentProgress = 0;
    static float scalar = 0;

    public static float PatchProgress { get { return (currentProgress / totalProgress); } }
    public static int MaxPatchFiles { get { return (int)totalProgress; } }
    /// <summary>
    /// Both counts cast by truncation; e.g. a currentProgress of 2.7 shows 2 downloaded files.
    /// </summary>
    public static int DownloadedPatchFiles { get { return (int)currentProgress; } }

    /// <summary>
    /// Kept in step with downloadFiles: each time an entry is queued, the same path and name string
    /// is appended here, and the download loop pairs them by index.
    /// </summary>
    List<string> addition_resources_list;

    /// <summary>
    /// Clears every flag, counter and collection before starting, so a second call starts from an
    /// empty state rather than adding to the last run.
    /// </summary>
    public void StartResourcePatch()
    {
        completed_ = false;
        CheckVersion = false;
        HasNewVersion = false;
        scalar = 0;
        totalProgress = 0;
        currentProgress = 0;
        Caching.CleanCache();
        AssetBundleManager.ClearFuckingCachedb();
        addition_resources_list.Clear();
        downloadFiles.Clear();
        downloadedFiles.Clear();
        StartCoroutine("StartResourcePatch_");
    }

    /// <summary>
    /// Unlike Patch_, this pass registers every listed bundle with the manager and saves version
    /// strings at queue time instead of after the download.
    /// </summary>
    IEnumerator StartResourcePatch_()
    {
        // download Resource_PatchTable
        WWW resource_patch_table = new WWW(URLS.PATCHER_URL + "DynamicPatchTable");

        float sendTime = Time.realtimeSinceStartup;
        while (!resource_patch_table.isDone)
        {
            if (Time.realtimeSinceStartup - sendTime > 30)
            {
                GalrarexHub.DeviceAlertViewDelegate("Notice", "Network is not connected. Please check your connection and try again. (TimeOut)",
                                                  null, false, null, null, null, null, null, null);
                GalrarexHub.DeviceStopIndicator();
                yield break;
            }
            yield return 0;
        }

        if (resource_patch_table.error != null)
        {
            GalrarexHub.DeviceAlertViewDelegate("Notice", "Network is not connected. Please check your connection and try again. (Resource_patch_table Receive Fail)",
                                                  null, false, null, null, null, null, null, null);
            GalrarexHub.DeviceStopIndicator();
            yield break;
        }

        // Each row supplies Path, BundleName, a Version string and a BundleOption number cast to
        // the enum.
        DatabaseHolder resource_patch_table_holder = (DatabaseHolder)(resource_patch_table.assetBundle.mainAsset);
        resource_patch_table_holder.MakeDatabase();

        Debug.LogError(" CCCCCC : " + resource_patch_table_holder._database.Values.Count);
        // Check updated files        
        foreach (Dictionary<string, string> fields in resource_patch_table_holder._database.Values)
        {
            string path = fields["Path"];
            string filename = fields["BundleName"];
            string version_s = fields["Version"];
            // Non-zero versions are read as three underscore-separated integers, e.g. "105_7_2"
            // gives an app version of 105; fewer parts throw when indexed.
            string[] version_ = version_s.Split('_');
            BundleOption bundleType = (BundleOption)(int.Parse(fields["BundleOption"]));
            // Registration happens before the version check, so rows with version "0" are still
            // known to the manager, just never downloaded.
            AssetBundleManager.instance.AddAssetBundle(path + filename, bundleType);
            Debug.LogError("Version : " + version_s);
            if (version_s == "0")
                continue;

            int version_app = int.Parse(version_[0]);
            int version_date = int.Parse(version_[1]);
            int version_count = int.Parse(version_[2]);
            // A local file with a matching saved string is only recorded; a local file with no
            // saved key is neither recorded nor queued.
            if (AssetBundleManager.instance.IsHasFile(path + filename))
            {
                Debug.Log("Has resource file : " + path + filename + "  saved date " + PlayerPrefs.GetString(path + filename) + " server version " + version_s);
                if (PlayerPrefs.HasKey(path + filename) && PlayerPrefs.GetString(path + filename) == version_s)
                {
                    Debug.LogWarning("Reloaded key : " + path + filename + "   patch date " + version_s);
                    downloadedFiles.Add(path + filename, version_app);
                }
                else if (PlayerPrefs.HasKey(path + filename) && PlayerPrefs.GetString(path + filename) != version_s)
                {
                    Debug.LogWarning("Modified key : " + path + filename + "   patch date " + version_s);
                    HasNewVersion = true;
                    CheckVersion = true;

                    // Deletion takes the bundle name without its path; the saved version is then
                    // rewritten at once, so a failed download still leaves the new string stored.
                    AssetBundleManager.instance.DeleteFile(filename);

                    addition_resources_list.Add(path + filename);
                    downloadFiles.Add(path + filename, version_app);

                    PlayerPrefs.DeleteKey(path + filename);
                    PlayerPrefs.SetString(path + filename, version_s);
                    PlayerPrefs.Save();
                }
                
            }
            else
            {
                // A bundle missing on disk is queued only when its app version is at least the
                // built-in binary version, e.g. B_Version 105 takes entries marked 105 or higher.
                if (MagicConstants.B_Version <= version_app)
                {
                    Debug.LogWarning("Addition resource file : " + path + filename + "   patch version " + version_app);
                    HasNewVersion = true;
                    CheckVersion = true;
                    addition_resources_list.Add(path + filename);
                    downloadFiles.Add(path + filename, version_app);

                    PlayerPrefs.SetString(path + filename, version_s);
                    PlayerPrefs.Save();
                }
            }                
        }

        // The table bundle is unloaded before the downloads start, which is safe because every
        // needed field was copied into the two collections.
        totalProgress = downloadFiles.Count;
        resource_patch_table.assetBundle.Unload(true);
        resource_patch_table.Dispose();
        int index = 0;
        Debug.Log("CheckingPatchComplete enter ");
        foreach (KeyValuePair<string, int> pair in downloadFiles)
        {
            Debug.LogWarning("check : " + pair.Key);
            string path = pair.Key;
            // Each list entry is the same path and name string as the key, so the replace leaves
            // path empty and filename holds the full string.
            string filename = addition_resources_list[index];
            path = path.Replace(filename, string.Empty);
            index++;
            scalar = 0;
            AssetBundleManager.PatchedFile pfile = AssetBundleManager.instance.DownloadDanamicPatchFile(path, filename);
            while (!pfile.completed)
            {
                currentProgress += pfile.Progress - scalar;
                scalar = pfile.Progress;
                yield return 0;
            }

            if (pfile.web.assetBundle == null)
            {
                // Stores -1 as an int under the file name and stops with a critical message,
                // leaving Completed false.
                PlayerPrefs.SetInt(pfile.name, -1);
                PlayerPrefs.Save();
                ConfirmController cv = GlobalMessegeHandler.instance.OpenCriticalMsg(0);
                cv.SetMsg(string.Empty, LanguagePack.Lang.MsgString(39));
                yield break;
            }
            
            // No version is written here because it was saved when the file was queued.
            pfile.Release(true);
        }

        Debug.Log("Patch completed");
        // Completed is reached only when every queued bundle downloaded; there is no
        // binary-version check in this pass.
        completed_ = true;
        CheckVersion = true;
        AssetBundleManager.ClearFuckingCachedb();
    }
}

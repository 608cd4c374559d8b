using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Downloads the patch server's bundle files into DocumentsPath (a folder under
/// Application.persistentDataPath) and keeps the list of the dynamic patch table's bundles. A file
/// is stored under its patch path with '/' turned into '_', the name ResourcesBundle reads it by.
/// </summary>
public class AssetBundleManager : MonoBehaviour
{
	/// <summary>
	/// One download: completed turns true once the transfer has ended and, when it succeeded, the
	/// file has been stored.
	/// </summary>
	public class PatchedFile
	{
		public string name;
		public WWW web;
		public bool completed = false;

		public float Progress { get { return web != null ? web.progress : 1f; } }

		public void Release(bool unloadAllLoadedObjects)
		{
			if (web == null)
				return;
			Debug.Log("Release patched file : " + name + "  unload all : " + unloadAllLoadedObjects);
			web.Dispose();
			web = null;
		}
	}

	const string PartSuffix = ".part";

	static AssetBundleManager s_Instance = null;
	public static AssetBundleManager instance { get { return s_Instance; } }

	public static string DocumentsPath
	{
		get { return Path.Combine(Application.persistentDataPath, "AssetBundles"); }
	}

	public Dictionary<string, BundleOption> dynamic_assetbundle_map = new Dictionary<string, BundleOption>();

	void Awake()
	{
		s_Instance = this;
		DontDestroyOnLoad(this);
	}

	void OnApplicationQuit()
	{
		s_Instance = null;
	}

	static string LocalName_(string key)
	{
		return key.Replace('/', '_');
	}

	static string LocalPath_(string key)
	{
		return Path.Combine(DocumentsPath, LocalName_(key));
	}

	/// <summary>
	/// A bundle whose file is missing gets the given version written as its installed version, so
	/// the patch table's version differs from it and the file is fetched again.
	/// </summary>
	public static void CheckInstallerableBundle(string bundleName, int version)
	{
		if (File.Exists(LocalPath_(bundleName)))
			return;
		PlayerPrefs.SetInt(LocalName_(bundleName), version);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Removes the partial files that interrupted downloads left behind.
	/// </summary>
	public static void ClearFuckingCachedb()
	{
		if (!Directory.Exists(DocumentsPath))
			return;
		foreach (string file in Directory.GetFiles(DocumentsPath, "*" + PartSuffix))
		{
			Debug.Log("Remove unfinished download : " + file);
			File.Delete(file);
		}
	}

	public void AddAssetBundle(string bundlePath, BundleOption option)
	{
		dynamic_assetbundle_map[bundlePath] = option;
	}

	public bool IsHasFile(string bundlePath)
	{
		return File.Exists(LocalPath_(bundlePath));
	}

	/// <summary>
	/// Deletes the stored file of that name, also when it was stored under a longer patch path.
	/// </summary>
	public void DeleteFile(string fileName)
	{
		if (!Directory.Exists(DocumentsPath))
			return;
		string bare = LocalName_(fileName);
		foreach (string file in Directory.GetFiles(DocumentsPath))
		{
			string stored = Path.GetFileName(file);
			if (stored == bare || stored.EndsWith("_" + bare))
			{
				Debug.Log("Delete bundle file : " + stored);
				File.Delete(file);
			}
		}
	}

	public PatchedFile DownloadFile(string path)
	{
		return Download_(URLS.PATCHER_URL + path, LocalName_(path), path);
	}

	public PatchedFile DownloadDanamicPatchFile(string path, string fileName)
	{
		return Download_(URLS.PATCHER_URL + path + fileName, path + fileName, path + fileName);
	}

	PatchedFile Download_(string url, string fileName, string storeKey)
	{
		PatchedFile pfile = new PatchedFile();
		pfile.name = fileName;
		pfile.web = new WWW(url);
		StartCoroutine_Auto(Store_(pfile, storeKey));
		return pfile;
	}

	IEnumerator Store_(PatchedFile pfile, string storeKey)
	{
		WWW web = pfile.web;
		while (!web.isDone)
			yield return 0;

		if (web.error == null)
		{
			Directory.CreateDirectory(DocumentsPath);
			string path = LocalPath_(storeKey);
			File.WriteAllBytes(path + PartSuffix, web.bytes);
			if (File.Exists(path))
				File.Delete(path);
			File.Move(path + PartSuffix, path);
		}
		else
		{
			Debug.LogError("Patch file download failed : " + web.url + "  " + web.error);
		}
		pfile.completed = true;
	}
}

using System;
using System.Collections;
using System.Text;
using UnityEngine;

/// <summary>
/// Reads through UnityEngine.WWW: http(s) addresses of the servers, and files of the persistent
/// data folder and of the package's StreamingAssets folder. Each read runs as a coroutine on the
/// GameBaseController and answers through its callback when done.
/// </summary>
public class WWWService
{
    private const string StreamingAssetsFolderPrefix = "StreamingAssets/";

    public WWWService()
    {
    }

    /// <summary>
    /// The folder the game keeps its downloaded and saved files in.
    /// </summary>
    public string PersistentDataPath
    {
        get { return Application.persistentDataPath; }
    }

    /// <summary>
    /// Loads the bundle of a resource: from the StreamingAssets folder for a shipped file
    /// ("StreamingAssets/..."), otherwise from the persistent data folder it was downloaded to.
    /// Answers (success, error text, bundle); a null item is a failure.
    /// </summary>
    public void LoadAssetBundle(ResourseItemInfo resItemInfo, Action<bool, string, AssetBundle> onComplete)
    {
        if (resItemInfo == null)
        {
            onComplete(false, "ResourseItemInfo is null", null);
            return;
        }

        string url;
        if (resItemInfo.ResoursePath.StartsWith(StreamingAssetsFolderPrefix))
        {
            url = getStreamingAssetsUrl(resItemInfo.ResourseRelativePath);
        }
        else
        {
            url = "file://" + GameSystem.Instance.ResourseManager.IOService.CreateFullPersistentFilePath(resItemInfo.ResourseRelativePath);
        }

        if (GameBaseController.IsLogLoadAssetInfo)
        {
            Logger.Log("LoadAssetBundle:" + url);
        }

        startCoroutine(loadAssetBundle(url, onComplete));
    }

    /// <summary>
    /// Downloads the bytes at url; onProgress gets the share done (0 to 1) while it runs.
    /// </summary>
    public void LoadBytes(string url, Action<LoadBytesResult> onComplete, Action<float> onProgress)
    {
        startCoroutine(loadBytes(url, onComplete, onProgress));
    }

    /// <summary>
    /// Reads a text file of the package's StreamingAssets folder.
    /// </summary>
    public void LoadStreamingAssetsString(string fileName, Action<LoadStringResult> onComplete)
    {
        LoadUTF8String(getStreamingAssetsUrl(fileName), onComplete);
    }

    /// <summary>
    /// Reads the text at url, decoded as UTF-8.
    /// </summary>
    public void LoadUTF8String(string url, Action<LoadStringResult> onComplete)
    {
        startCoroutine(loadUTF8String(url, onComplete));
    }

    private IEnumerator loadAssetBundle(string url, Action<bool, string, AssetBundle> onComplete)
    {
        WWW www = new WWW(url);
        // Yielding the WWW gives the bundle in a later frame, as Unity does even for a file, so a
        // callback that loads again never runs inside the load that called it.
        yield return www;

        bool isSuccess = false;
        string errorText = www.error;
        AssetBundle assetBundle = null;
        if (string.IsNullOrEmpty(errorText))
        {
            assetBundle = www.assetBundle;
            if (assetBundle != null)
            {
                isSuccess = true;
                errorText = string.Empty;
            }
            else
            {
                errorText = "not an asset bundle: " + url;
            }
        }
        www.Dispose();

        onComplete(isSuccess, errorText, assetBundle);
    }

    private IEnumerator loadBytes(string url, Action<LoadBytesResult> onComplete, Action<float> onProgress)
    {
        WWW www = new WWW(url);
        while (!www.isDone)
        {
            if (onProgress != null)
            {
                onProgress(www.progress);
            }
            yield return null;
        }

        LoadBytesResult result = new LoadBytesResult();
        if (string.IsNullOrEmpty(www.error))
        {
            result.IsSuccess = true;
            result.Bytes = www.bytes;
        }
        else
        {
            result.IsSuccess = false;
            result.ErrorText = www.error;
        }
        www.Dispose();

        onComplete(result);
    }

    private IEnumerator loadUTF8String(string url, Action<LoadStringResult> onComplete)
    {
        WWW www = new WWW(url);
        while (!www.isDone)
        {
            yield return null;
        }

        LoadStringResult result = new LoadStringResult();
        if (string.IsNullOrEmpty(www.error))
        {
            result.IsSuccess = true;
            // A byte-order mark in front of the text is dropped.
            result.Text = Encoding.UTF8.GetString(www.bytes).TrimStart('\uFEFF');
        }
        else
        {
            result.IsSuccess = false;
            result.ErrorText = www.error;
        }
        www.Dispose();

        onComplete(result);
    }

    /// <summary>
    /// The address of a file of the StreamingAssets folder: on Android the folder is already a
    /// jar:file:// address inside the package; elsewhere it is a disk path, read as file://.
    /// </summary>
    private string getStreamingAssetsUrl(string relativePath)
    {
        string path = Application.streamingAssetsPath + "/" + relativePath;
        if (path.Contains("://"))
        {
            return path;
        }
        return "file://" + path;
    }

    private void startCoroutine(IEnumerator routine)
    {
        GameSystem.Instance.GameBaseController.StartCoroutine(routine);
    }
}

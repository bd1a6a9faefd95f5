/*
 * Reads, writes, lists and deletes files under the persistent data path supplied by WWWService.
 * CreateFullPersistentFilePath turns each relative path into a full one. Loads report their
 * outcome through result objects that carry IsSuccess plus Text, Bytes, Texture2D or ErrorText,
 * and LoadPersistentImage builds on LoadPersistentFileBuffer. Writers create any missing parent
 * directory first. ClearLocalAsset deletes two fixed settings and resource-list files and logs any
 * exception rather than throwing it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

public class IOService
{
    public IOService()
    {
    }

    /// <summary>
    /// Runs synchronously, so onComplete is called before the method returns. It receives either
    /// the file text or the translated "FileNotExist" message.
    /// </summary>
    public void LoadPersistentFileText(string persistentPath, Action<LoadStringResult> onComplete)
    {
        LoadStringResult loadStringResult;
        loadStringResult = new LoadStringResult();
        string text = this.CreateFullPersistentFilePath(persistentPath);
        if (File.Exists(text))
        {
            string text2 = File.ReadAllText(text);
            loadStringResult.IsSuccess = true;
            loadStringResult.Text = text2;
        }
        else
        {
            loadStringResult.IsSuccess = false;
            loadStringResult.ErrorText = Extensions.Translate("FileNotExist");
        }
        onComplete(loadStringResult);
    }

    public LoadBytesResult LoadPersistentFileBuffer(string persistentPath)
    {
        LoadBytesResult loadBytesResult;
        loadBytesResult = new LoadBytesResult();
        if (this.IsPersistentFileExist(persistentPath))
        {
            string path = this.CreateFullPersistentFilePath(persistentPath);
            byte[] array = File.ReadAllBytes(path);
            loadBytesResult.IsSuccess = true;
            loadBytesResult.Bytes = array;
        }
        else
        {
            loadBytesResult.IsSuccess = false;
            loadBytesResult.ErrorText = "文件不存在!";
        }
        return loadBytesResult;
    }

    /// <summary>
    /// Takes a full path and does no existence check. Unlike the persistent loaders, a missing file
    /// surfaces as the exception from File.ReadAllBytes, so IsSuccess is only ever set to true
    /// here.
    /// </summary>
    public LoadBytesResult LoadStreamingFileBuffer(string streamingFullPath)
    {
        LoadBytesResult loadBytesResult;
        loadBytesResult = new LoadBytesResult();
        byte[] array = File.ReadAllBytes(streamingFullPath);
        loadBytesResult.IsSuccess = true;
        loadBytesResult.Bytes = array;
        return loadBytesResult;
    }

    public LoadImageResult LoadPersistentImage(string persistentPath)
    {
        LoadImageResult loadImageResult;
        loadImageResult = new LoadImageResult();
        LoadBytesResult loadBytesResult = LoadPersistentFileBuffer(persistentPath);
        if (loadBytesResult.IsSuccess)
        {
            // 4x4 is only a starting size; LoadImage resizes the texture to match the decoded
            // image.
            Texture2D texture2D = new Texture2D(4, 4);
            texture2D.LoadImage(loadBytesResult.Bytes);
            loadImageResult.Texture2D = texture2D;
            loadImageResult.IsSuccess = true;
        }
        else
        {
            loadImageResult.IsSuccess = false;
            loadImageResult.ErrorText = "文件不存在!";
        }
        return loadImageResult;
    }

    /// <summary>
    /// Coroutine: yielding the request suspends it until the bundle finishes loading from memory,
    /// and then the completed request is passed to onComplete.
    /// </summary>
    private IEnumerator beginCreateAssetBundleRequest(byte[] buffer, Action<AssetBundleCreateRequest> onComplete)
    {
        AssetBundleCreateRequest request = AssetBundle.CreateFromMemory(buffer);
        yield return request;
        onComplete(request);
    }

    public bool IsPersistentFileExist(string filePersistentPath)
    {
        bool flag;
        flag = false;
        string path = this.CreateFullPersistentFilePath(filePersistentPath);
        FileInfo fileInfo = new FileInfo(path);
        if (fileInfo.Exists)
        {
            flag = true;
        }
        return flag;
    }

    /// <summary>
    /// Does nothing when the file is absent, so callers can call it without checking first.
    /// </summary>
    public void RemovePersistentFile(string filePersistentPath)
    {
        if (this.IsPersistentFileExist(filePersistentPath))
        {
            string path = this.CreateFullPersistentFilePath(filePersistentPath);
            File.Delete(path);
        }
    }

    /// <summary>
    /// Takes a full path, not one relative to the persistent data directory.
    /// </summary>
    public void RemoveFile(string fileFullPath)
    {
        FileInfo fileInfo = new FileInfo(fileFullPath);
        if (fileInfo.Exists)
        {
            fileInfo.Delete();
        }
    }

    /// <summary>
    /// Overwrites any existing file. The parent directory is created first, so a nested relative
    /// path such as "a/b/c.bin" works on its first write.
    /// </summary>
    public void SavePersistentFile(string filePersistentPath, byte[] fileBuffer)
    {
        string path = this.CreateFullPersistentFilePath(filePersistentPath);
        string directoryName = Path.GetDirectoryName(path);
        if (!Directory.Exists(directoryName))
        {
            Directory.CreateDirectory(directoryName);
        }
        File.WriteAllBytes(path, fileBuffer);
    }

    public void WriteAllTextToPersistentFile(string filePersistentPath, string fileText)
    {
        string path = this.CreateFullPersistentFilePath(filePersistentPath);
        string directoryName = Path.GetDirectoryName(path);
        // The old file is deleted before writing. Encoding.UTF8 makes File.WriteAllText emit a
        // byte-order mark.
        if (this.IsPersistentFileExist(filePersistentPath))
        {
            this.RemovePersistentFile(filePersistentPath);
        }
        if (!Directory.Exists(directoryName))
        {
            Directory.CreateDirectory(directoryName);
        }
        File.WriteAllText(path, fileText, Encoding.UTF8);
    }

    public string CreateFullPersistentFilePath(string persistentPath)
    {
        // Joins the base path and the relative path with "/" and strips every trailing slash. For
        // example, base "/data" with "Setting/" gives "/data/Setting", which is then usable for
        // Directory.Exists.
        return (GameSystem.Instance.ResourseManager.WWWService.PersistentDataPath + "/" + persistentPath).TrimEnd(new char[]
        {
            '/'
        });
    }

    public List<string> LoadPersistentFiles(string persistentPath)
    {
        List<string> result;
        result = new List<string>();
        string text = this.CreateFullPersistentFilePath(persistentPath);
        if (Directory.Exists(text))
        {
            // Searches all subdirectories and turns backslashes into "/", so the results are full
            // paths with forward slashes only.
            result = (from p in Directory.GetFiles(text, "*", SearchOption.AllDirectories)
                      select p.Replace('\\', '/')).ToList<string>();
        }
        else
        {
            // A missing directory is logged and yields an empty list, not an exception.
            Logger.Log("Directory not found:" + text);
        }
        return result;
    }

    public List<string> LoadPersistentFiles(string persistentPath, params string[] fileExtentions)
    {
        List<string> list = this.LoadPersistentFiles(persistentPath);
        // Compares the lowercased extension including its dot, so callers must pass lowercase
        // entries such as ".png"; an entry ".PNG" never matches.
        return (from p in list
                where fileExtentions.Contains(Path.GetExtension(p).ToLower())
                select p).ToList<string>();
    }

    public void ClearLocalAsset()
    {
        // Goes through GameSystem's IOService rather than this instance. Each removal is skipped
        // if the file is absent.
        try
        {
            string persistentPath = "Setting/UserSettingInfo.bin";
            GameSystem.Instance.ResourseManager.IOService.RemovePersistentFile(persistentPath);
            string persistentPath2 = "ResourseManager/Config/ResourseListInfo.json";
            GameSystem.Instance.ResourseManager.IOService.RemovePersistentFile(persistentPath2);
            Logger.Log("Delete complate");
        }
        catch (Exception ex)
        {
            Logger.LogError("clearLocalAsset error:" + ex.GetExceptionTraceText());
        }
    }
}

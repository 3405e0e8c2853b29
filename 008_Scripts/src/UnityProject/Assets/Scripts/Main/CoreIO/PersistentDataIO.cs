/*
 * Does file work for the app's data. It maps a path kind to a content, download or temp location,
 * and moves, deletes, writes and lists files. Most methods first normalize and validate the path,
 * then wrap the file calls in try/catch. On an exception they log through Debug and return false
 * or null instead of throwing. A delete on a path that is already missing counts as success, but a
 * move or an emptiness check on a missing path fails. GetLocalFileList walks a directory tree and
 * builds one FileMetaData per file.
 */
using System;
using System.IO;
using UnityEngine;
using NordaVan.TCore.TFileIO;
using System.Security.Cryptography;
using System.Linq;

namespace NordaVan.Albevex {
  public static class PersistentDataIO {

    /// <summary>
    /// Any PathType other than Content, Download or Temporary gives null, so callers must check the
    /// result.
    /// </summary>
    public static string GetPath(PathType pathType, string filePath) {
      switch(pathType) {
        case PathType.Content: return GetContentPath(filePath);
        case PathType.Download: return GetDownloadPath(filePath);
        case PathType.Temporary: return GetTemporaryPath(filePath);
        default: return null;
      }
    }

    public static string GetContentPath(string filePath) {
      return ResourceManager.GetResourceFilePath(filePath);
    }

    /// <summary>
    /// Download and temp files go in fixed "download" and "temp" folders under
    /// ResourceManager.GetRootPath(). For example, "a/b.zip" becomes download/a/b.zip under that
    /// root.
    /// </summary>
    public static string GetDownloadPath(string filePath) {
      return FileIOHelper.PathCombine(FileIOHelper.PathCombine(ResourceManager.GetRootPath(), "download"), filePath);
    }

    public static string GetTemporaryPath(string filePath) {
      return FileIOHelper.PathCombine(FileIOHelper.PathCombine(ResourceManager.GetRootPath(), "temp"), filePath);
    }

    public static string NormalizePath(string path) {
      return FileIOHelper.PathCombine(path, null);
    }

    /// <summary>
    /// Checks only the form of the path. It fails if the normalized path is null or empty, or if it
    /// holds any character from Path.GetInvalidPathChars. It does not check whether the path
    /// exists.
    /// </summary>
    public static bool ValidPath(string absolutePath) {
      string normalizedPath = NormalizePath(absolutePath);
      if(string.IsNullOrEmpty(normalizedPath)) {
        Debug.LogWarning("Path is null or empty.");
        return false;
      }
      try {
        if(normalizedPath.IndexOfAny(Path.GetInvalidPathChars()) >= 0)
        {
            Debug.LogWarning("Path contains invalid characters. " + normalizedPath);
            return false;
        }
      }
      catch(Exception e) {
        Debug.LogError(e);
        return false;
      }
      return true;
    }

    /// <summary>
    /// Returns the parent part of the path from Path.GetDirectoryName. If that call throws, it logs
    /// the error and returns null.
    /// </summary>
    public static string GetDirectoryWithinPersistentDataPath(string absoluteFilePath) {
      try {
        return Path.GetDirectoryName(absoluteFilePath);
      } catch (Exception e) {
        Debug.LogError(e);
      }
      return null;
    }

    /// <summary>
    /// Replaces the target with the source. Both paths must pass ValidPath and the source must
    /// exist; otherwise it returns false and changes nothing. The move counts as done only when the
    /// source is gone and the target exists afterwards.
    /// </summary>
    public static bool MoveAndReplaceFile(string absoluteFileSourcePath, string absoluteFileTargetPath) {
      string normalizedFileSourcePath = NormalizePath(absoluteFileSourcePath);
      string normalizedFileTargetPath = NormalizePath(absoluteFileTargetPath);
      if(!ValidPath(normalizedFileSourcePath) || !ValidPath(normalizedFileTargetPath)) {
        Debug.LogWarning("Fail to move file.");
        return false;
      }

      try {
        // Check if the source file exists
        if(!File.Exists(normalizedFileSourcePath)) {
          Debug.Log("Cannot move non existing file " + normalizedFileSourcePath);
          return false;
        }

        // Check if the target file exists
        if(File.Exists(normalizedFileTargetPath)) {
          // File.Move throws when the destination already exists, so an old target is deleted
          // first.
          File.Delete(normalizedFileTargetPath);
        }

        // Create missing directories if necessary
        string directoryPath = Path.GetDirectoryName(normalizedFileTargetPath);
        if(!Directory.Exists(directoryPath)) 
        {
            Directory.CreateDirectory(directoryPath);
        }

        // Move file
        File.Move(normalizedFileSourcePath, normalizedFileTargetPath);

        // Check if overwrite was successfull
        if(File.Exists(normalizedFileSourcePath) || !File.Exists(normalizedFileTargetPath)) {
          Debug.LogWarning("Fail to move file from " + normalizedFileSourcePath + " to " + normalizedFileTargetPath);
          return false;
        }
      }
      catch(Exception e) {
        //log error
        Debug.LogError(e);
        return false;
      }
      return true;
    }

    /// <summary>
    /// Checks for a file before a directory. If neither exists it returns true, because the path
    /// counts as already removed.
    /// </summary>
    public static bool DeleteFileOrDirectory(string absolutePath) {
      string normalizedPath = NormalizePath(absolutePath);
      if(!ValidPath(normalizedPath)) {
        Debug.LogWarning("[PersistentDataIO.DeleteFileOrDirectory] Path is invalid. normalizedPath: " + normalizedPath);
        return false;
      }

      bool fileExist = false;
      bool directoryExist = false;
      try
      { 
        fileExist = File.Exists(normalizedPath);
        directoryExist = Directory.Exists(normalizedPath);
      }
      catch (Exception e)
      {
        Debug.Log("[PersistentDataIO.DeleteFileOrDirectory] Exception: " + e);
        return false;
      }
      if (fileExist)
      {
        return DeleteFile(normalizedPath);
      }
      if (directoryExist)
      { 
        return DeleteDirectory(normalizedPath);
      }
      return true;
    }

    /// <summary>
    /// A missing file counts as success. A second File.Exists check after the delete turns a silent
    /// failure into false.
    /// </summary>
    public static bool DeleteFile(string absolutePath) {
      string normalizedPath = NormalizePath(absolutePath);
      if(!ValidPath(normalizedPath)) {
        Debug.LogWarning("[PersistentDataIO.DeleteFile] Path is invalid. normalizedPath: " + normalizedPath);
        return false;
      }

      try {
        // Check if the file exists
        if(!File.Exists(normalizedPath)) {
          Debug.LogWarning("[PersistentDataIO.DeleteFile] File does not exist. normalizedPath: " + normalizedPath);
          //succeed is defined by omitting this file
          return true;
        }

        // Delete file
        File.Delete(normalizedPath);

        // Check if delete was successfull
        if(File.Exists(normalizedPath)) {
          Debug.LogWarning("[PersistentDataIO.DeleteFile] File not deleted. normalizedPath: " + normalizedPath);
          return false;
        }
      }
      catch(Exception e) {
        //log error
        Debug.LogError(e);
        return false;
      }
      return true;
    }

    /// <summary>
    /// Deletes the directory recursively, with everything inside. A missing directory returns true.
    /// </summary>
    public static bool DeleteDirectory(string absolutePath) {
      string normalizedPath = NormalizePath(absolutePath);
      if(!ValidPath(normalizedPath)) {
        Debug.LogWarning("[PersistentDataIO.DeleteDirectory] Path is invalid. normalizedPath: " + normalizedPath);
        return false;
      }

      try 
      {
        // Check if the directory exists
        if(!Directory.Exists(normalizedPath)) {
          Debug.LogWarning("[PersistentDataIO.DeleteDirectory] Directory does not exist. normalizedPath: " + normalizedPath);
          //succeed is defined by omitting this directory
          return true;
        }

        // Delete the directory with all its content
        Directory.Delete(normalizedPath, true);

        // Check if delete was successfull
        if(Directory.Exists(normalizedPath)) {
          Debug.LogWarning("[PersistentDataIO.DeleteDirectory] Directory not deleted. normalizedPath: " + normalizedPath);
          return false;
        }
      }
      catch(Exception e) {
        //log error
        Debug.LogError("[PersistentDataIO.DeleteDirectory] Exception: " + e);
        return false;
      }
      return true;
    }

    /// <summary>
    /// Counts files at every depth but ignores folders, so a tree of empty subfolders counts as
    /// empty. An invalid path, a missing directory or an exception also returns false, so false
    /// alone does not mean files are present.
    /// </summary>
    public static bool IsDirectoryEmpty(string absoluteDirectoryPath) {
      string normalizedPath = NormalizePath(absoluteDirectoryPath);
      if(!ValidPath(normalizedPath)) {
        Debug.LogWarning("Invalid path.");
        return false;
      }

      try
      {
        if(!Directory.Exists(normalizedPath)) {
          Debug.LogWarning("Directory does not exist. " + normalizedPath);
          return false;
        }

        if(Directory.GetFiles(normalizedPath, "*", SearchOption.AllDirectories).Length != 0) {
          return false;
        }
      }
      catch(Exception e) {
        //log error
        Debug.LogError(e);
        return false;
      }
      return true;
    }

    /// <summary>
    /// A missing directory fails here through IsDirectoryEmpty. The recursive delete also removes
    /// the empty subfolders that IsDirectoryEmpty ignored.
    /// </summary>
    public static bool DeleteEmptyDirectory(string absoluteDirectoryPath) {
      string normalizedPath = NormalizePath(absoluteDirectoryPath);
      if(!IsDirectoryEmpty(normalizedPath)) {
        Debug.LogWarning("Fail to delete directory.");
        return false;
      }

      try
      {
        // Delete the empty directory
        Directory.Delete(normalizedPath, true);

        // Check if delete was successfull
        if(Directory.Exists(normalizedPath)) {
          Debug.LogWarning("Directory could not be deleted. " + normalizedPath);
          return false;
        }
      }
      catch(Exception e) {
        //log error
        Debug.LogError(e);
        return false;
      }
      Debug.Log("Directory deleted. " + normalizedPath);
      return true;
    }

    /// <summary>
    /// Deletes the top-level files and then each subdirectory, but keeps the directory itself.
    /// There is no ValidPath check here, so a missing or bad path shows up as a DirectoryInfo
    /// exception, which is logged and returns false.
    /// </summary>
    public static bool ClearDirectoryContent(string absoluteDirectoryPath) {
      string normailzedPath = NormalizePath(absoluteDirectoryPath);
      try {
        DirectoryInfo di = new DirectoryInfo(normailzedPath);
        foreach(FileInfo fi in di.GetFiles()) {
          fi.Delete();
        }

        // Delete subdirectories recursively
        DirectoryInfo[] diArr = di.GetDirectories();
        foreach(DirectoryInfo subdi in diArr) {
          subdi.Delete(true);
        }

        if(Directory.GetFiles(normailzedPath, "*", SearchOption.AllDirectories).Length != 0) {
          Debug.LogWarning("Some files or directories could not be deleted. " + normailzedPath);
          return false;
        }
      }
      catch(Exception e) {
        //log error
        Debug.LogWarning(e);
        return false;
      }
      return true;
    }

    /// <summary>
    /// When isFile is true, only the parent folder is created; for example, data/dl/a.zip creates
    /// data/dl. A null folder makes CreateDirectory throw, which returns false.
    /// </summary>
    public static bool CreateDirectoriesIfNecessary(string path, bool isFile)
    {
      string normalizedPath = NormalizePath(path);
      try{
        var folder = isFile ? Path.GetDirectoryName(normalizedPath) : normalizedPath;
        if (!Directory.Exists(folder))
        {
          Directory.CreateDirectory(folder);
        }
      } catch (Exception e) {
        Debug.LogError("[PersistentDataIO.CreateDirectoriesIfNecessary] Exception: " + e);
        return false;
      }
      return true;
    }

    /// <summary>
    /// Creates the parent folders and then writes, replacing any existing file. An empty array
    /// gives an empty file. The write uses filePath as given, and only the folder step normalizes
    /// it.
    /// </summary>
    public static bool WriteFileBytes(string filePath, byte[] bytes)
    {
      if (string.IsNullOrEmpty(filePath) || bytes == null)
      {
        return false;
      }

      if (!CreateDirectoriesIfNecessary(filePath, true))
      {
        return false;
      }

      try
      {
        File.WriteAllBytes(filePath, bytes);
      } catch (Exception ex) {
        Debug.LogError("[PersistentDataIO.WriteFileBytes] Exception: " + ex);
        return false;
      }

      return true;
    }

    public static bool WriteFile(string filePath, string content)
    {
      if (string.IsNullOrEmpty(filePath) || content == null)
      {
        return false;
      }

      if (!CreateDirectoriesIfNecessary(filePath, true))
      {
        return false;
      }

      try
      {
        // File.WriteAllText writes UTF-8 without a byte order mark.
        File.WriteAllText(filePath, content);
      } catch (Exception ex) {
        Debug.LogError("[PersistentDataIO.WriteFile] Exception: " + ex);
        return false;
      }

      return true;
    }

    /// <summary>
    /// Returns null when the directory is missing or cannot be listed, but an empty array when the
    /// directory exists and is empty.
    /// </summary>
    public static FileMetaData[] GetLocalFileList(string directoryPath, FileMetaDataFlags flags, IFileHashing hashingSolution)
    {
      FileMetaData[] result = null;
      string normalizedDirectoryPath = NormalizePath(directoryPath);
      string[] fileList = null;

      try
      {
        if (Directory.Exists(normalizedDirectoryPath))
        {
          fileList = Directory.GetFiles(normalizedDirectoryPath, "*", SearchOption.AllDirectories);
        }
      }
      catch (Exception e)
      {
        Debug.LogError(e);
      }

      if (fileList == null)
      {
        return null;
      }

      float timeBeforeHashing = Time.realtimeSinceStartup;

      result = new FileMetaData[fileList.Length]; 
      for (int i = 0; i < result.Length; ++i)
      {
        // Each relative path is cut by position, dropping directoryPath.Length + 1 characters. For
        // example, with /data/dl (8 characters), /data/dl/sub/a.bin becomes sub/a.bin.
        string entireRelativePath = fileList[i];
        //remove common directory path prefix and normalize remaining path
        string fileRelativePath = NormalizePath(entireRelativePath.Substring(directoryPath.Length + 1));

        // A hash is computed only when a hashing solution is given and the Hash flag is set. If
        // size or date is not requested, it stays -1.
        string fileHash = (hashingSolution != null && (flags & FileMetaDataFlags.Hash) != 0) ? hashingSolution.GetHashString(entireRelativePath) : null;
        long fileSize = -1;
        long unixTime = -1;

        if ((flags & FileMetaDataFlags.Size) != 0) {
          // A failed read returns 0, so a size of 0 can mean an empty file or an unreadable one.
          fileSize = GetFileSize(entireRelativePath);
        }

        if ((flags & FileMetaDataFlags.Date) != 0) {
          System.DateTime lastWriteTime = GetLastWriteTimeFromFile(entireRelativePath);
          System.DateTime epochStart = new System.DateTime(1970, 1, 1, 0, 0, 0, 0, System.DateTimeKind.Utc);
          // Gives seconds since the Unix epoch in UTC. The cast truncates, so 1.9 becomes 1. A
          // failed read gives DateTime.MinValue, which turns into a large negative number.
          unixTime = (long)(lastWriteTime.ToUniversalTime() - epochStart).TotalSeconds;
        }
        result[i] = new FileMetaData(fileRelativePath, fileHash, fileSize, unixTime);
      }

      float timeForHashing = Time.realtimeSinceStartup - timeBeforeHashing;
      Debug.Log("[PersistentDataIO.GetLocalFileList] timeElapsed: " + timeForHashing);

      return result;
    }

    /// <summary>
    /// Refresh makes FileInfo re-read the attributes. The result is in local time, and an exception
    /// returns DateTime.MinValue.
    /// </summary>
    public static System.DateTime GetLastWriteTimeFromFile(string path)
    {
      try
      {
        FileInfo file = new FileInfo(path); 
        if (file != null)
        {
          file.Refresh();
        }
        return file.LastWriteTime;
      }
      catch (Exception ex)
      {
        Debug.LogError("[PersistentDataIO.GetFileSize] GetLastWriteTimeFromFile: " + ex);
      }
      return System.DateTime.MinValue;
    }

    /// <summary>
    /// A missing file makes FileInfo.Length throw; this is logged and returns 0.
    /// </summary>
    public static long GetFileSize(string filePath)
    {
      long fileLength = 0;
      try
      {
        FileInfo file = new FileInfo(filePath); 
        if (file != null)
        {
          file.Refresh();
          fileLength = file.Length;
        }
      }
      catch (Exception ex)
      {
        Debug.LogError("[PersistentDataIO.GetFileSize] Exception: " + ex);
      }
      return fileLength;
    }
  }
}

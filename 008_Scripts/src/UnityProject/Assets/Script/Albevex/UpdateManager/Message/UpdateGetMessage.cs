/*
 * Holds a reply that lists files: status, message, an algo string, a path and an array of
 * FileMetaData. [Serializable] and [SerializeField] let Unity's serializer fill the private
 * fields, which callers read through getters.
 */
using System;
using UnityEngine;

namespace NordaVan.Albevex {
  [Serializable]
  public class UpdateGetMessage {
    [SerializeField]
    private int status;
    [SerializeField]
    private string message;
    [SerializeField]
    private string algo;
    [SerializeField]
    private string path;
    [SerializeField]
    private FileMetaData[] files;
    public int Status {get {return status;}}
    public string Message {get {return message;}}
    public string Algo {get {return algo;}}
    public string Path {get {return path;}}
    public FileMetaData[] Files {get {return files;}}
    public override string ToString()
    {
      // Files may be null, so only its length or "null" is printed.
      return "status: " + status.ToString() + " algo: " + algo + " path: " + path + " files: " + (files != null ? files.Length.ToString() : "null");
    }
  }
}

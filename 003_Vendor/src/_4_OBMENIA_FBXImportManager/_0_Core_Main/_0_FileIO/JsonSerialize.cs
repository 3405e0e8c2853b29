/*
 * Converts objects to and from JSON with Unity's JsonUtility, and the byte-array overload decodes
 * UTF-8 and then goes through the string overload. A null object gives null, null or empty strings
 * give default(T), and decoding or parsing errors are logged rather than thrown.
 */
using System;
using System.Runtime.Serialization.Json;
using System.Text;

using NordaVan.TCore.TUtilities.TStatic;

using UnityEngine;

namespace NordaVan.TCore.TFileIO.Json
{
  public class JsonSerialize
  {
    public static string Serialize(object o, JsonSerializeFlags flags = JsonSerializeFlags.None)
    {
      if (o == null) return null;
      // Only the PrettyPrint bit is read, and any other flag is ignored.
      bool bPrettyPrint = (flags & JsonSerializeFlags.PrettyPrint) != 0;
      return JsonUtility.ToJson(o, bPrettyPrint);
    }

    public static T Deserialize<T>(string s) where T : new()
    {
      T obj = default(T);
      if (string.IsNullOrEmpty(s)) return obj;
      try
      {
        obj = JsonUtility.FromJson<T>(s);
      }
      catch (Exception e)
      {
        Debug.LogError("[JsonSerialize.Deserialize] Exception: " + e);
      }
      return obj;
    }

    public static T Deserialize<T>(byte[] b) where T : new()
    {
      if (b.NullOrEmptyGeneric()) return default(T);
      string sJson = null;
      try
      {
        sJson = System.Text.Encoding.UTF8.GetString(b);
      }
      catch (Exception e)
      {
        Debug.LogError("[JsonSerialize.Deserialize] Exception: " + e);
      }
      if (sJson == null) return default(T);
      return Deserialize<T>(sJson);
    }
  }
}

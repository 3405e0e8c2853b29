/*
 * Wraps Unity's JsonUtility so that null or empty input and parse failures give default values and
 * a logged error instead of an exception.
 */
using System;
using System.Text;
using NordaVan.TCore.TUtilities.TStatic;
using UnityEngine;

public class JsonHelper
{
    public static string Serialize(object o)
    {
        if (o == null)
        { return null; }

        return JsonUtility.ToJson(o);
    }

    public static T Deserialize<T>(string s) where T : new()
    {
        // For reference types the default is null, so callers must check the result even though T
        // has a parameterless constructor.
        T result = default(T);

        if (string.IsNullOrEmpty(s))
        { return result; }

        try { result = JsonUtility.FromJson<T>(s); }
        catch (Exception e) { Debug.LogError("[JsonHelper.Deserialize] Exception: " + e); }

        return result;
    }

    public static T Deserialize<T>(byte[] b) where T : new()
    {
        if (DotNetHelper.NullOrEmptyGeneric(b))
        { return default(T); }

        string json = null;

        // The bytes are decoded as UTF-8 and then parsed by the string overload.
        try { json = Encoding.UTF8.GetString(b); }
        catch (Exception e) { Debug.LogError("[JsonHelper.Deserialize] Exception: " + e); }

        if (json == null)
        { return default(T); }

        return Deserialize<T>(json);
    }
}

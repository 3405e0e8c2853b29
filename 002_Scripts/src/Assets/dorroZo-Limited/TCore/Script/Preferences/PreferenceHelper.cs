/*
 * Static wrappers around PlayerPrefs that turn exceptions from HasKey and the Put methods into
 * logged warnings. Fetch methods report whether the key exists and return a default value when it
 * doesn't. Put methods write without calling PlayerPrefs.Save.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

namespace NordaVan.TCoreContent.TPreferences
{
  public class PreferenceHelper
  {
    #region Universal
    
    /// <summary>
    /// Returns false both when the key is missing and when PlayerPrefs throws.
    /// </summary>
    public static bool HasKey(string key)
    {
      bool hasKey = false;
      
      try
      {
        hasKey = PlayerPrefs.HasKey(key);
      }
      catch (Exception ex)
      {
        Debug.LogWarning ("[PreferenceHelper.HasKey] Error: " + ex.Message);
      }

      return hasKey;
    }
    
    #endregion

    #region Get
    
    public static bool FetchInt(string key, out int value)
    {
      bool hasKey = HasKey (key);
      // A missing key yields 0, matching the other Fetch defaults of 0f, false and "".
      value = hasKey ? PlayerPrefs.GetInt(key) : 0;

      return hasKey;
    }
    
    public static bool FetchFloat(string key, out float value)
    {
      bool hasKey = HasKey (key);
      value = hasKey ? PlayerPrefs.GetFloat(key) : 0f;

      return hasKey;
    }
    
    public static bool FetchBool(string key, out bool value)
    {
      bool hasKey = HasKey (key);
      // Any nonzero stored int reads as true, which matches PutBool's 1 and 0.
      value = hasKey ? PlayerPrefs.GetInt(key) != 0 : false;

      return hasKey;
    }
    
    public static bool FetchString(string key, out string value)
    {
      bool hasKey = HasKey (key);
      value = hasKey ? PlayerPrefs.GetString(key) : "";

      return hasKey;
    }
    
    #endregion
    
    #region Put
    
    public static void PutInt(string key, int value)
    {
      try
      {
        PlayerPrefs.SetInt (key, value);
      }
      catch (Exception ex)
      {
        Debug.LogWarning ("[PreferenceHelper.PutInt] Error: " + ex.Message);
      }
    }
    
    public static void PutFloat(string key, float value)
    {
      try
      {
        PlayerPrefs.SetFloat (key, value);
      }
      catch (Exception ex)
      {
        Debug.LogWarning ("[PreferenceHelper.PutFloat] Error: " + ex.Message);
      }
    }
    
    public static void PutBool(string key, bool value)
    {
      try
      {
        // Bools are stored as ints, 1 for true and 0 for false, and FetchBool reads them back.
        int intValue = (value ? 1 : 0);
        PlayerPrefs.SetInt (key, intValue);
      }
      catch (Exception ex)
      {
        Debug.LogWarning ("[PreferenceHelper.PutBool] Error: " + ex.Message);
      }
    }
    
    public static void PutString(string key, string value)
    {
      try
      {
        PlayerPrefs.SetString (key, value);
      }
      catch (Exception ex)
      {
        Debug.LogWarning ("[PreferenceHelper.PutString] Error: " + ex.Message);
      }
    }
    
    #endregion
  }
}

/*
 * Reads and writes objects as XML with XmlSerializer, and ReadXML loads a whole file as text and
 * passes it to ReadXMLFromString. Errors while opening, reading, parsing or writing are logged
 * instead of thrown, so reads return default(T) on failure and WriteXML simply returns.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

using UnityEngine;

namespace NordaVan.TCore.TFileIO.TXML
{
  public class XMLIO
  {
    public static T ReadXML<T>(string fileName)
    {
      var s = "";
      try
      {
        using (var reader = new StreamReader(fileName))
        {
          s = reader.ReadToEnd();
        }
      }
      catch (Exception e) { Debug.Log("[XMLIO.ReadXML] The file " + fileName + " could not be read:\n" + e.Message); }
      // An unreadable file and an empty file both end here with default(T).
      if (s == "")
      {
        return default(T);
      }
      return ReadXMLFromString<T>(s);
    }

    public static T ReadXMLFromString<T>(string xmlContent, bool removeBOM = true)
    {
      if (string.IsNullOrEmpty(xmlContent))return default(T);
      // RemoveBOM trims U+FEFF and U+200B from both ends of the text, not only the start.
      if (removeBOM) xmlContent = RemoveBOM(xmlContent);
      var ser = new XmlSerializer(typeof(T));
      XmlReader reader = null;
      try {reader = XmlReader.Create(new StringReader(xmlContent));}
      catch (Exception any) {Debug.LogWarning("[XMLIO.ReadXMLFromString] Exception: " + any.Message);}
      T ret = default(T);
      if (reader == null) return ret;
      try
      {
        ret = (T)ser.Deserialize (reader);
      }
      catch (Exception e) {Debug.LogWarning ("[XMLIO.ReadXMLFromString] Exception: " + e.Message);}
      if (reader != null) reader.Close ();
      return ret;
    }

    public static void WriteXML<T>(string fileName, T content)
    {
      var ser = new XmlSerializer(typeof(T));
      XmlWriter writer = null;
      try {writer = XmlWriter.Create(fileName);}
      catch (Exception any) {Debug.Log(any.Message);}
      if (writer != null)
      {
        try
        {
          ser.Serialize (writer, content);
        }
        catch (Exception e) { Debug.LogWarning ("Exception: " + e.Message); }
        // Closing runs even when serialization failed, which flushes and releases the file.
        writer.Close ();
      }
    }

    public static string RemoveBOM(string value)
    {
      return value.Trim('\uFEFF', '\u200B'); // ZERO WIDTH SPACE
    }
  }
}

/*
 * Converts objects to and from text. JSON goes through MiniJSON, with a dictionary-to-object
 * mapping for each parsed object, and XML goes through XmlSerializer. The JSON reader reports
 * success as a bool and hands back either a List<T> or a single T through a ref parameter. The XML
 * reader returns the object itself and falls back to default(T) on any failure, logging both parse
 * errors and slow loads.
 */
using MiniJSON;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;

public class DataUtility
{
    #region Public Methods

    public static string SerializeObject(System.Object ob)
    {
        return Json.Serialize(ob);
    }

    /// <summary>
    /// A JSON array becomes a List&lt;T&gt; built only from its object elements, so
    /// "[{...},{...},5]" yields two items. A JSON object becomes one T. Any other parse result
    /// leaves refObj untouched but still returns true. Exceptions thrown by parsing or mapping are
    /// logged and turned into false.
    /// </summary>
    public static bool DeserializeObject<T>(string encodingString, ref System.Object refObj) where T : class, new()
    {
        try
        {
            var deserializedData = Json.Deserialize(encodingString);

            if (deserializedData is IList)
            {

                var list = new List<T>();
                foreach (var elem in (deserializedData as IList))
                {
                    if (elem is Dictionary<string, object>)
                    {
                        var _o = new T();
                        _o = Util.toObject<T>(_o, elem as Dictionary<string, object>);
                        list.Add(_o);
                    }
                }
                refObj = list;
            }
            else if (deserializedData is Dictionary<string, object>)
            {
                refObj = Util.toObject<T>(new T(), deserializedData as Dictionary<string, object>);
            }

            return true;
        }
        catch (Exception ex)
        {
            // The logged type is the requested T, so a null refObj is safe here.
            CommonFunction.DebugMsgFormat("JSONDeserializeObject error!(type = {0})\n{1}\n{2}\n", typeof(T), ex.Message, ex.StackTrace);
            return false;
        }
    }

    /// <summary>
    /// Despite sharing a name with the JSON overload, this one-argument form parses XML.
    /// </summary>
    public static T DeserializeObject<T>(string pXmlizedString)
    {
        return XMLDeserializeObject<T>(pXmlizedString);
    }

    #endregion

    #region Private Functions

    // 輸出xml List<> to Class
    private static T XMLDeserializeObject<T>(string pXmlizedString)
    {
        // Only the empty string returns early; a null string is not equal to string.Empty, so it
        // reaches the UTF-8 conversion, whose exception is caught below.
        if (pXmlizedString == string.Empty)
            return default(T);

        float _starttime = Time.realtimeSinceStartup;

        try
        {
            XmlReaderSettings settings = new XmlReaderSettings();
            settings.CheckCharacters = false;
            // With these settings no external resource is resolved and invalid XML characters are
            // not rejected.
            settings.XmlResolver = null;

            using (MemoryStream memStream = new MemoryStream(StringToUTF8ByteArray(pXmlizedString)))
            using (XmlReader xmlReader = XmlReader.Create(memStream, settings))
            {
                XmlSerializer xs = new XmlSerializer(typeof(T));
                return (T)xs.Deserialize(xmlReader);
            }
        }
        catch (Exception ex)
        {
            Debug.LogError(string.Format("XMLDeserializeObject<{0}>() Error!\n{1}\n{2}", typeof(T).ToString(), ex.Message, ex.StackTrace));
            return default(T);
        }
        finally
        {
            pXmlizedString = null;

            float _endtime = Time.realtimeSinceStartup;

            // realtimeSinceStartup is in seconds, so a 1.5 s parse gives 1500 ms and gets logged;
            // the finally block runs after both success and failure.
            float _finish_time = (_endtime - _starttime) * 1000.0f;

            if (_finish_time > 1000)
            {
                Debug.Log(string.Format("XMLDeserializeObject<{0}> 花費時間 {1} ms", typeof(T).ToString(), _finish_time));
            }
        }
    }

    public static byte[] StringToUTF8ByteArray(string pXmlString)
    {
        UTF8Encoding encoding = new UTF8Encoding();
        return encoding.GetBytes(pXmlString);
    }
    #endregion
}

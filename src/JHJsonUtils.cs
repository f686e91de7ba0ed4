/*
 * Wraps LitJson with null-tolerant helpers. getJson parses text and returns null instead of
 * throwing. The option* readers return null or 0 when the data, the key or the value is absent, so
 * callers can probe optional reply fields without catching exceptions.
 */
using UnityEngine;
using System.Collections;
using LitJson;
using System.Collections.Generic;
using System;

public class JHJsonUtils
{
    /// <summary>
    /// 解析json并纠错
    /// </summary>
    /// <param name="str"></param>
    /// <returns></returns>
    public static JsonData getJson(string str)
    {
        try
        {
            // NUL characters become spaces, which keeps the text's length while removing them
            // before parsing.
            str = str.Replace('\0', ' ');
            JsonData jd = JsonMapper.ToObject(str);

            return jd;
        }
        catch
        {
            Debug.Log("json异常：" + str);
        }
        return null;
    }

    public static JsonData optionJson(JsonData sjd, string key)
    {
        if (sjd == null)
        {
            return null;
        }
        // JsonType.None marks a JsonData that holds no value, which is treated like a missing
        // object.
        if (sjd.GetJsonType() == JsonType.None)
        {
            return null;
        }
        IDictionary tdictionary = sjd;
        if (tdictionary == null || tdictionary.Count < 1 || !tdictionary.Contains(key))
        {
            return null;
        }

        return sjd[key];
    }

    /// <summary>
    /// Returns 0 for missing data, a missing key or a null value. int.Parse still throws on text
    /// such as "2.5".
    /// </summary>
    public static int optionInt(JsonData sjd, string key)
    {
        if (sjd == null || sjd.Count < 1)
        {
            return 0;
        }
        IDictionary tdictionary = sjd;
        if (tdictionary == null || !tdictionary.Contains(key))
        {
            return 0;
        }
        if (tdictionary[key] == null)
        {
            return 0;
        }
        return int.Parse(sjd[key].ToString());
    }
    /// <summary>
    /// Returns null for missing data, a missing key or a null value, so callers must handle null
    /// separately from an empty string.
    /// </summary>
    public static string optionString(JsonData sjd, string key)
    {
        if (sjd == null || sjd.Count < 1)
        {
            return null;
        }
        IDictionary tdictionary = sjd;
        if (tdictionary == null || !tdictionary.Contains(key))
        {
            return null;
        }
        if (sjd[key] == null)
        {
            return null;
        }
        return sjd[key].ToString();
    }
}

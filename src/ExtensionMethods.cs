/*
 * Adds extension helpers for Unity colors, transforms and images and for strings. They cover hex
 * color text, changing some position axes while keeping the others, a letters-and-digits check, a
 * generic join, lenient integer splitting and finding descendants by name. The helpers share no
 * state.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public static class ExtensionMethods
{
    public static string ToHexString(this Color32 c)
    {
        // Each channel becomes two uppercase hex digits in RGBA order; opaque red gives
        // "FF0000FF".
        return string.Format("{0:X2}{1:X2}{2:X2}{3:X2}", c.r, c.g, c.b, c.a);
    }
    
    public static string ToHexString(this Color color)
    {
        // The implicit conversion clamps each 0..1 float channel and scales it to a byte.
        Color32 col = color;
        return col.ToHexString();
    }
    
    public static void SetPosXY (this Transform t, Vector3 v)
    {
        // The current world z is kept, so only x and y come from v.
        t.transform.position = new Vector3(v.x, v.y, t.transform.position.z);
    }

    public static void SetLocalPosXY(this Transform t, Vector3 v)
    {
        t.transform.localPosition = new Vector3(v.x, v.y, t.transform.localPosition.z);
    }

    public static void SetPosZ(this Transform t, float z)
    {
        t.transform.position = new Vector3(t.transform.position.x, t.transform.position.y, z);
    }

    public static void SetLocalPosZ(this Transform t, float z)
    {
        t.transform.localPosition = new Vector3(t.transform.localPosition.x, t.transform.localPosition.y, z);
    }

    public static bool IsAlphaNum(this string str)
    {
        // Null or empty returns false, whereas All on an empty sequence would return true.
        if (string.IsNullOrEmpty(str)) return false;
        // char.IsLetter and char.IsNumber accept any Unicode letter or number, not only ASCII.
        return str.ToCharArray().All(c => char.IsLetter(c) || char.IsNumber(c));
    }

    public static void SetAlpha(this Image image, float alpha)
    {
        Color c = image.color;
        c.a = alpha;
        image.color = c;
    }

    // Join using IEnumerable<T>
    public static string Join<T>(this string joinWith, IEnumerable<T> list)
    {
        if (list == null)
            throw new ArgumentNullException("list");
        if (joinWith == null)
            throw new ArgumentNullException("joinWith");

        StringBuilder result = new StringBuilder();
        var enumerator = list.GetEnumerator();
        if (!enumerator.MoveNext())
            return string.Empty;

        // The separator goes only between items, so ", ".Join(new[]{1,2,3}) gives "1, 2, 3" and
        // one item gives no separator.
        while (true)
        {
            result.Append(enumerator.Current);
            if (!enumerator.MoveNext())
                break;
            result.Append(joinWith);
        }
        return result.ToString();
    }

    public static List<int> SplitToInts(this string sNumbers, char delimiter = ',')
    {
        // Parts that fail to parse are dropped, so "1,x,3" gives [1, 3].
        return sNumbers.Split(delimiter).Where(x => int.TryParse(x, out _)).Select(int.Parse).ToList();
    }

    public static Transform[] FindChildrenWithName(this Transform transform, string name, bool includeInactive = true)
    {
        // GetComponentsInChildren includes the transform itself, so it can be among the matches.
        return transform.GetComponentsInChildren<Transform>(includeInactive).Where(t => t.name == name).ToArray();
    }

}

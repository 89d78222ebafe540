// Stand-in for NGUI's NGUIText, NGUITools and BetterList: markup stripping, simple character layout, child helpers, a list.
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

public static class NGUIText
{
    public enum Alignment { Automatic, Left, Center }

    // Set by UILabel.UpdateNGUIText, as NGUI does.
    internal static int fontSize = 16;
    internal static float rectWidth;
    internal static float spacingY;

    static readonly Regex symbol = new Regex(@"\G\[(?:[0-9a-fA-F]{6}|[0-9a-fA-F]{8}|-|/?[bisuc]|/?sub|/?sup|url=[^\]]*|/url)\]");

    /// <summary>Length of the markup symbol ([rrggbb], [-], [b], [url=..], ...) starting at index, or 0.</summary>
    internal static int SymbolLength(string text, int index)
    {
        if (text[index] != '[') return 0;
        var m = symbol.Match(text, index);
        return m.Success ? m.Length : 0;
    }

    /// <summary>The text without its NGUI markup.</summary>
    public static string StripSymbols(string text)
    {
        if (text == null) return null;
        var sb = new System.Text.StringBuilder();
        for (int i = 0; i < text.Length; i++)
        {
            int len = SymbolLength(text, i);
            if (len > 0) i += len - 1; else sb.Append(text[i]);
        }
        return sb.ToString();
    }

    /// <summary>Each character's rectangle (x left, y bottom, z right, w top) from the top-left corner, lines going down;
    /// a wide character takes fontSize, a narrow one half of it; lines wrap at rectWidth.</summary>
    internal static List<Vector4> Place(string text)
    {
        var list = new List<Vector4>();
        float x = 0f, y = 0f, line = fontSize + spacingY;
        foreach (char c in text)
        {
            if (c == '\n') { x = 0f; y += line; list.Add(new Vector4(x, -y - fontSize, x, -y)); continue; }
            float w = c < 128 ? fontSize * 0.5f : fontSize;
            if (rectWidth > 0 && x > 0 && x + w > rectWidth) { x = 0f; y += line; }
            list.Add(new Vector4(x, -y - fontSize, x + w, -y));
            x += w;
        }
        return list;
    }

    /// <summary>Adds two corners (bottom-left, top-right) for each character of the text, and its index.</summary>
    public static void PrintExactCharacterPositions(string text, BetterList<Vector3> verts, BetterList<int> indices)
    {
        var rects = Place(text);
        for (int i = 0; i < rects.Count; i++)
        {
            verts.Add(new Vector3(rects[i].x, rects[i].y, 0f));
            verts.Add(new Vector3(rects[i].z, rects[i].w, 0f));
            indices.Add(i);
        }
    }
}

public static class NGUITools
{
    /// <summary>An instance of the prefab as a new child of the parent.</summary>
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        var go = (GameObject)Object.Instantiate(prefab);
        var t = go.transform;
        t.SetParent(parent.transform, false);
        t.localPosition = Vector3.zero;
        t.localRotation = Quaternion.identity;
        t.localScale = Vector3.one;
        go.layer = parent.layer;
        return go;
    }

    /// <summary>Takes a GameObject out of its parent and destroys it.</summary>
    public static void Destroy(Object obj)
    {
        if (obj is GameObject go) go.transform.parent = null;
        Object.Destroy(obj);
    }
}

public class BetterList<T> : List<T> { }

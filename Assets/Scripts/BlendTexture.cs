/*
 * Loads an atlas texture and a JSON text asset that share one resource path. By sprite name, it
 * returns texture coordinates and a size taken from that description.
 */
using System;
using System.Collections;
using UnityEngine;

public class BlendTexture
{
    Texture2D m_texture;
    Hashtable m_json;

    /// <summary>
    /// Both assets use the same path and differ only in type. If either is missing, the constructor
    /// logs a warning and m_json stays null.
    /// </summary>
    public BlendTexture(String iBlendTexturePath)
    {
        this.m_texture = Resources.Load(iBlendTexturePath, typeof(Texture2D)) as Texture2D;
        TextAsset textAsset = Resources.Load(iBlendTexturePath, typeof(TextAsset)) as TextAsset;

        if (m_texture == null || textAsset == null)
        {
            Debug.LogWarning("Can't find the texture and text by the path.");
            return;
        }

        this.m_json = MiniJSON.jsonDecode(textAsset.text) as Hashtable;
    }

    public Texture2D GetTexture()
    {
        return m_texture;
    }

    /// <summary>
    /// <en>Get the UV coordinates of the Rect.(Upper-right, Upper-left, Lower-right, Lower-left)</en>
    /// <de>Die X, Y texturkoordinate für rechteckig garntieren.(Oben-rechten, Oben-links, unten-rechten, unten-links)</de>
    /// </summary>
    public Vector2[] GetUV(String iName)
    {
        // Each name maps to an object whose Rect holds xMin, xMax, yMin and yMax.
        Hashtable subitem = this.m_json[iName] as Hashtable;
        Hashtable rect = subitem["Rect"] as Hashtable;

        // JSON numbers arrive as Double, so each is unboxed as Double before narrowing to Single.
        Single xMin = (Single)(Double)rect["xMin"];
        Single xMax = (Single)(Double)rect["xMax"];
        Single yMin = (Single)(Double)rect["yMin"];
        Single yMax = (Single)(Double)rect["yMax"];

        // Uses the same corner order as the default quad UVs in UIRect, so the result can be
        // passed straight to a UIRect or UIButton constructor.
        Vector2[] uv = new Vector2[] { new Vector2(xMax, yMax), new Vector2(xMin, yMax), 
                                       new Vector2(xMax, yMin), new Vector2(xMin, yMin) };

        return uv;
    }

    /// <summary>
    /// <en>Get the width and height of the Rect.</en>
    /// </summary>
    public Vector2 GetScale(String iName)
    {
        Hashtable subitem = this.m_json[iName] as Hashtable;
        Hashtable scale = subitem["Scale"] as Hashtable;

        Single width = (Single)(Double)scale["Width"];
        Single height = (Single)(Double)scale["Height"];

        return new Vector2(width, height);
    }
}

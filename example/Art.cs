using System;
using UnityEngine;

/// <summary>Blank art and plain object making for the scene builders.</summary>
public static class Art
{
    /// <summary>A blank sprite, pivot at the centre, 100 pixels a unit.</summary>
    public static Sprite Blank(int width = 100, int height = 100)
    {
        return Sprite.Create(new Texture2D(width, height), new Rect(0, 0, width, height), new Vector2(0.5f, 0.5f));
    }

    /// <summary>An active object under parent (null: a root) with the given components.</summary>
    public static GameObject Make(string name, Transform parent, params Type[] components)
    {
        GameObject go = new GameObject(name, components);
        if (parent != null) go.transform.SetParent(parent, false);
        return go;
    }
}

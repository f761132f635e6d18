using System;
using UnityEngine;
using UnityEngine.UI;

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

    /// <summary>A UI object at that local position, with a blank sprite when it has an Image.</summary>
    public static GameObject UI(string name, Transform parent, float x, float y, params Type[] components)
    {
        GameObject go = Make(name, parent, typeof(RectTransform));
        for (int i = 0; i < components.Length; i++)
            go.AddComponent(components[i]);
        go.transform.localPosition = new Vector3(x, y, 0);
        Image image = go.GetComponent<Image>();
        if (image != null)
            image.sprite = Blank();
        return go;
    }

    /// <summary>A panel under the scene's PanelController, resting off screen where its slide starts.</summary>
    public static T Panel<T>(string name, MenuPanel.PanelType type, PanelController panels, bool active) where T : MenuPanel
    {
        T panel = UI(name, panels.transform, -5f, 0).AddComponent<T>();
        panel.MenuType = type;
        panel.gameObject.SetActive(active);
        return panel;
    }

    /// <summary>A box collider on that layer.</summary>
    public static GameObject Collider(string name, Transform parent, int layer, Vector3 position, Vector2 size)
    {
        GameObject go = Make(name, parent, typeof(BoxCollider2D));
        go.layer = layer;
        go.transform.position = position;
        go.GetComponent<BoxCollider2D>().size = size;
        return go;
    }
}

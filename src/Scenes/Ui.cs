using System;
using UnityEngine;
using UnityEngine.UI;
using SellaVan.MoreGames;

/// <summary>
/// The plain UI pieces the scenes are built from: a named node under a parent, a text, and a
/// button with its label.
/// </summary>
public static class Ui
{
    public static GameObject Node(string name, GameObject parent, params Type[] components)
    {
        GameObject go = new GameObject(name, typeof(RectTransform));
        if (parent != null) go.transform.SetParent(parent.transform, false);
        foreach (Type type in components) go.AddComponent(type);
        return go;
    }

    public static Text Label(string name, GameObject parent, string text)
    {
        Text label = Node(name, parent).AddComponent<Text>();
        label.text = text;
        return label;
    }

    public static Button Button(string name, GameObject parent, string label)
    {
        Button button = Node(name, parent, typeof(Image)).AddComponent<Button>();
        Label("Text", button.gameObject, label);
        return button;
    }

    /// <summary>More-games icons under a parent: a raw image the icon is drawn in, and its button.</summary>
    public static MoreGameIcon[] Icons(GameObject parent, int count)
    {
        MoreGameIcon[] icons = new MoreGameIcon[count];
        for (int i = 0; i < count; i++)
        {
            icons[i] = Node("Icon" + i, parent, typeof(RawImage), typeof(Button)).AddComponent<MoreGameIcon>();
            icons[i].Icon = icons[i].GetComponent<RawImage>();
            icons[i].IconButton = icons[i].GetComponent<Button>();
        }
        return icons;
    }
}

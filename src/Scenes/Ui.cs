using System;
using UnityEngine;
using UnityEngine.UI;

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
}

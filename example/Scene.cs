// The host's part of loading a scene, as Unity does from a scene file: GameObjects are made inactive,
// their components get their [SerializeField] fields by name, then the objects are enabled.
using System.Collections.Generic;
using System.Reflection;
using Fungus;
using UnityEngine;

public static class Scene
{
    static readonly List<GameObject> objects = new List<GameObject>();

    /// <summary>
    /// Unloads the last scene: its objects are disabled and the active dialog is forgotten.
    /// </summary>
    public static void New()
    {
        foreach (var gameObject in objects)
        {
            gameObject.SetActive(false);
        }
        objects.Clear();
        SayDialog.ActiveSayDialog = null;
    }

    public static GameObject Create(string name, GameObject parent = null)
    {
        var gameObject = new GameObject(name);
        gameObject.SetActive(false);
        gameObject.transform.parent = parent?.transform;
        objects.Add(gameObject);
        return gameObject;
    }

    /// <summary>
    /// Adds a component and sets the serialized fields given as (field name, value).
    /// </summary>
    public static T Add<T>(GameObject gameObject, params (string field, object value)[] fields) where T : Component, new()
    {
        var component = gameObject.AddComponent<T>();
        foreach (var (field, value) in fields)
        {
            typeof(T).GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(component, value);
        }
        return component;
    }

    /// <summary>
    /// Enables every object, so that their components get OnEnable.
    /// </summary>
    public static void Load()
    {
        foreach (var gameObject in objects)
        {
            gameObject.SetActive(true);
        }
    }
}

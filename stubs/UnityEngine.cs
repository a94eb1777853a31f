// A plain stand-in for the Unity engine, which cannot run here: the members the scripts call, a tiny player
// loop and a text screen. Coordinates are screen pixels from the top left, and world units too.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine;

public class Object
{
    public string name = "";
    /// <summary>
    /// Only a null check here; Unity also gives false for an object that has been destroyed.
    /// </summary>
    public static implicit operator bool(Object exists) => exists is not null;
    /// <summary>
    /// Takes only a GameObject here, so passing a component throws an invalid cast, whereas Unity
    /// also accepts a component and keeps its GameObject.
    /// </summary>
    public static void DontDestroyOnLoad(Object target) => ((GameObject)target).keep = true;

    public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
    {
        var source = (GameObject)original;
        var copy = new GameObject(source.name + "(Clone)") { tag = source.tag };
        (copy.transform.position, copy.transform.rotation) = (position, rotation);
        foreach (var component in source.components) copy.Add((Component)component.MemberwiseClone());
        return copy;
    }
}

public class GameObject : Object
{
    internal static readonly List<GameObject> scene = new();
    internal readonly List<Component> components = new();
    internal bool keep;
    public string tag = "Untagged";
    public Transform transform = new();

    // A prefab stays out of the scene until it is instantiated.
    public GameObject(string name, bool prefab = false)
    {
        this.name = name;
        if (!prefab) scene.Add(this);
    }

    public T AddComponent<T>() where T : Component, new() => (T)Add(new T());

    internal Component Add(Component component)
    {
        component.gameObject = this;
        components.Add(component);
        if (scene.Contains(this)) (component as MonoBehaviour)?.Send("Awake");
        return component;
    }

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    public static GameObject Find(string name) => scene.Find(g => g.name == name);
    /// <summary>
    /// A tag that no object carries gives null here; Unity throws when the tag is not defined in
    /// its tag list.
    /// </summary>
    public static GameObject FindWithTag(string tag) => scene.Find(g => g.tag == tag);
}

public class Component : Object
{
    public GameObject gameObject;
    public Transform transform => gameObject.transform;
    public Renderer renderer => GetComponent<Renderer>();
    public Camera camera => GetComponent<Camera>();
    public T GetComponent<T>() => gameObject.GetComponent<T>();
}

public class MonoBehaviour : Component
{
    internal static readonly List<(float time, MonoBehaviour target, string method)> invokes = new();
    internal IEnumerator routine;
    internal float wake;
    internal bool started;
    public static void print(object message) => Console.WriteLine(message);
    public void Invoke(string methodName, float time) => invokes.Add((Time.time + time, this, methodName));
    /// <summary>
    /// Finds only public methods without parameters, so a private Start, Update or OnGUI, which
    /// Unity does call, is skipped here.
    /// </summary>
    internal object Send(string message) => GetType().GetMethod(message, Type.EmptyTypes)?.Invoke(this, null);
}

public class Transform { public Vector3 position; public Quaternion rotation; }
public class Renderer : Component { public bool enabled = true; public Material material = new(); }
public class SpriteRenderer : Renderer { }
public class Texture : Object { public int width, height; }
public class Texture2D : Texture { public Texture2D(int width, int height) => (this.width, this.height) = (width, height); }
public class GUISkin : Object { }
public class HideInInspector : Attribute { }
public class ExecuteInEditMode : Attribute { }
public class WaitForSeconds { public readonly float seconds; public WaitForSeconds(float seconds) => this.seconds = seconds; }
public static class Time { public static float time; }
public static class Screen { public static int width = 960, height = 640; }
public static class Debug { public static void Log(object message) => Console.WriteLine(message); }
public struct Quaternion { }

public class Material
{
    public Color color = Color.white;
    public Vector2? mainTextureOffset, mainTextureScale;
    public void SetTextureOffset(string name, Vector2 offset) => mainTextureOffset = offset;
    public void SetTextureScale(string name, Vector2 scale) => mainTextureScale = scale;
}

public class GUIStyle
{
    public string name;
    public static implicit operator GUIStyle(string name) => new() { name = name };
}

public record struct Color(float r, float g, float b, float a)
{
    public static Color gray => new(0.5f, 0.5f, 0.5f, 1);
    public static Color white => new(1, 1, 1, 1);
    public override string ToString() => $"({r},{g},{b},{a})";
}

public record struct Vector2(float x, float y)
{
    public void Set(float newX, float newY) => (x, y) = (newX, newY);
    public override string ToString() => $"({x},{y})";
}

public record struct Vector3(float x, float y, float z)
{
    public override string ToString() => $"({x},{y},{z})";
}

public record struct Rect(float x, float y, float width, float height)
{
    public float right => x + width;
    public float top => y;
    public bool Contains(Vector2 point) => point.x >= x && point.x < right && point.y >= y && point.y < y + height;
    public override string ToString() => $"({x},{y} {width}x{height})";
}

public class Camera : Component
{
    public Ray ScreenPointToRay(Vector3 position) => new() { origin = position with { z = transform.position.z } };
}

public struct Ray { public Vector3 origin; }
public struct RaycastHit { public Transform transform; }
public class BoxCollider : Component { public Vector3 size = new(1, 1, 1); }

public static class Physics
{
    // The nearest box under the ray's point that lies in front of it within maxDistance.
    public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance)
    {
        var box = GameObject.scene.Select(g => g.GetComponent<BoxCollider>()).Where(b => b
            && Math.Abs(b.transform.position.x - ray.origin.x) <= b.size.x / 2 && Math.Abs(b.transform.position.y - ray.origin.y) <= b.size.y / 2
            && b.transform.position.z >= ray.origin.z && b.transform.position.z - ray.origin.z <= maxDistance)
            .OrderBy(b => b.transform.position.z).FirstOrDefault();
        hit = new RaycastHit { transform = box?.transform };
        return box;
    }
}

public static class GUI
{
    public delegate void WindowFunction(int id);
    public static GUISkin skin;
    internal static Rect clip;
    internal static Vector2 origin;
    static readonly Stack<(Rect, Vector2)> groups = new();

    /// <summary>
    /// True in the frame the mouse goes down over it, while Unity's GUI.Button reports the click
    /// when the mouse is released.
    /// </summary>
    public static bool Button(Rect position, string text) => Draw("Button", position, text);
    public static bool Button(Rect position, Texture image) => Draw("Button", position, image?.name);
    public static void Label(Rect position, string text, GUIStyle style = null) => Draw("Label", position, text);
    public static void Label(Rect position, Texture image) => Draw("Label", position, image?.name);
    public static void EndGroup() => (clip, origin) = groups.Pop();

    // What lies inside is placed and clicked relative to the group, and clipped to it.
    public static void BeginGroup(Rect position, string text, GUIStyle style)
    {
        Draw(style.name, position, text);
        groups.Push((clip, origin));
        origin = new Vector2(origin.x + position.x, origin.y + position.y);
        clip = Intersect(clip, position with { x = origin.x, y = origin.y });
    }

    public static void Window(int id, Rect clientRect, WindowFunction func, string text)
    {
        // Runs func at once, where Window is called, while Unity draws windows above the other
        // controls.
        BeginGroup(clientRect, text, "Window");
        func(id);
        EndGroup();
    }

    // Puts it on the screen; true in the frame of a click on its visible part.
    static bool Draw(string kind, Rect position, string text)
    {
        var screen = position with { x = position.x + origin.x, y = position.y + origin.y };
        var visible = Intersect(clip, screen);
        if (visible.width <= 0 || visible.height <= 0) return false;
        Player.drawn.Add(kind + " " + screen + " " + text);
        return Input.GetMouseButtonDown(0) && visible.Contains(new Vector2(Input.mousePosition.x, Input.mousePosition.y));
    }

    static Rect Intersect(Rect a, Rect b)
    {
        float x = Math.Max(a.x, b.x), y = Math.Max(a.y, b.y);
        return new Rect(x, y, Math.Min(a.right, b.right) - x, Math.Min(a.y + a.height, b.y + b.height) - y);
    }
}

public class Event
{
    public static Event current = new();
    public Vector2 mousePosition => new(Input.mousePosition.x - GUI.origin.x, Input.mousePosition.y - GUI.origin.y);
}

public enum KeyCode { None, Escape }

public static class Input
{
    internal static bool click;
    internal static KeyCode key;
    public static Vector3 mousePosition { get; internal set; }
    public static bool GetKeyDown(KeyCode pressed) => pressed == key;
    public static bool GetMouseButtonDown(int button) => button == 0 && click;
}

// Kept in PlayerPrefs.txt in the working folder, key=value a line, so it lasts from run to run.
public static class PlayerPrefs
{
    // Read once, on first use, as the engine keeps them in memory.
    static Dictionary<string, string> saved;
    static Dictionary<string, string> Saved => saved ??= !File.Exists("PlayerPrefs.txt") ? new() : File.ReadAllLines("PlayerPrefs.txt")
        .Select(line => line.Split('=', 2)).Where(pair => pair.Length == 2).ToDictionary(pair => pair[0], pair => pair[1]);
    public static string GetString(string key) => Saved.GetValueOrDefault(key, "");
    public static int GetInt(string key) => int.TryParse(GetString(key), out int value) ? value : 0;
    public static float GetFloat(string key) => float.TryParse(GetString(key), CultureInfo.InvariantCulture, out float value) ? value : 0;
    public static void SetInt(string key, int value) => SetString(key, value.ToString());
    public static void SetFloat(string key, float value) => SetString(key, value.ToString(CultureInfo.InvariantCulture));

    public static void SetString(string key, string value)
    {
        Saved[key] = value;
        // Every set rewrites the whole file, whereas Unity writes to disk on PlayerPrefs.Save or
        // on quitting.
        File.WriteAllLines("PlayerPrefs.txt", saved.Select(pair => pair.Key + "=" + pair.Value));
    }
}

public static class Application
{
    public static bool isPlaying = true;
    internal static string loading;
    // The scene changes at the end of the frame, as in the engine.
    public static void LoadLevel(string name) => loading = name;
    public static void OpenURL(string url) => Console.WriteLine("OpenURL " + url);
    public static void Quit() => isPlaying = false;
}

// The engine's player loop: the host registers its scenes and calls Frame once a frame.
public static class Player
{
    public static readonly Dictionary<string, Action> scenes = new();
    internal static readonly List<string> drawn = new();
    static int frame;

    public static void Frame(float seconds, Vector3 mouse, bool click = false, KeyCode key = KeyCode.None)
    {
        Time.time += seconds;
        Console.WriteLine($"-- frame {++frame}, time {Time.time:0.##}");
        (Input.mousePosition, Input.click, Input.key) = (mouse, click, key);
        var behaviours = Behaviours();
        foreach (var behaviour in behaviours)
        {
            if (!behaviour.started) (behaviour.started, behaviour.routine) = (true, behaviour.Send("Start") as IEnumerator);
            // A coroutine resumes once the time it waits for has passed.
            if (behaviour.routine != null && Time.time >= behaviour.wake)
                if (behaviour.routine.MoveNext()) behaviour.wake = Time.time + ((behaviour.routine.Current as WaitForSeconds)?.seconds ?? 0);
                else behaviour.routine = null;
        }
        foreach (var behaviour in behaviours) behaviour.Send("Update");
        foreach (var due in MonoBehaviour.invokes.Where(i => i.time <= Time.time).ToList())
        {
            MonoBehaviour.invokes.Remove(due);
            due.target.Send(due.method);
        }
        (GUI.clip, GUI.origin) = (new Rect(0, 0, Screen.width, Screen.height), default);
        drawn.Clear();
        foreach (var behaviour in behaviours) behaviour.Send("OnGUI");
        foreach (var line in drawn) Console.WriteLine(line);
        foreach (var renderer in GameObject.scene.SelectMany(g => g.components.OfType<Renderer>()).Where(r => r.enabled))
            Console.WriteLine($"{renderer.gameObject.name} {renderer.transform.position} color {renderer.material.color}"
                + (renderer.material.mainTextureOffset is Vector2 offset ? $" offset {offset} scale {renderer.material.mainTextureScale}" : ""));

        if (Application.loading is string name)
        {
            Application.loading = null;
            Console.WriteLine("LoadLevel " + name);
            GameObject.scene.RemoveAll(g => !g.keep);
            if (scenes.TryGetValue(name, out var build)) build();
        }
    }

    /// <summary>
    /// Sends OnApplicationPause with no argument, so only a parameterless method is found; Unity
    /// calls OnApplicationPause(bool) with the pause state, which this never reaches.
    /// </summary>
    public static void Pause() => Behaviours().ForEach(behaviour => behaviour.Send("OnApplicationPause"));

    static List<MonoBehaviour> Behaviours() => GameObject.scene.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
}

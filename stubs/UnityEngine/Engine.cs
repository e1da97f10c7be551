// Stand-in for Unity's engine loop, input, time and attributes (no registry here serves Unity).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

// Only Unity's editor reads these.
public class SerializeField : Attribute;

public class AddComponentMenu(string menuName) : Attribute;

public class HeaderAttribute(string header) : Attribute;

public class RangeAttribute(float min, float max) : Attribute;

/// <summary>
/// There are ten keys only, unlike Unity's much longer KeyCode list.
/// </summary>
public enum KeyCode
{
    W, A, S, D, F, G, X, Escape, LeftShift, Space
}

public enum CursorLockMode
{
    None, Locked
}

public enum Space
{
    Self
}

public static class Cursor
{
    public static CursorLockMode lockState;
}

public static class Time
{
    public static float deltaTime { get; internal set; }
    public static float time { get; internal set; }
}

public static class Input
{
    internal static List<KeyCode> held = new(), down = new();
    internal static float mouseX, mouseY;

    public static bool GetKey(KeyCode key) => held.Contains(key);

    public static bool GetKeyDown(KeyCode key) => down.Contains(key);

    /// <summary>
    /// Any other axis name gives 0 here, while Unity reads its input settings and throws for an
    /// axis that is not set up.
    /// </summary>
    public static float GetAxis(string axisName) => axisName == "Mouse X" ? mouseX : axisName == "Mouse Y" ? mouseY : 0;
}

public static class PlayerLoop
{
    public static RenderTexture screen;

    // One frame: Start once, then Update, on the scene's enabled scripts; OnRenderImage on enabled cameras' scripts.
    public static void Run(IEnumerable<KeyCode> keys, float mouseX, float mouseY, float deltaTime)
    {
        Input.down = keys.Except(Input.held).ToList();
        Input.held = keys.ToList();
        Input.mouseX = mouseX;
        Input.mouseY = mouseY;
        Time.deltaTime = deltaTime;
        Time.time += deltaTime;
        var scripts = Object.FindObjectsOfType<MonoBehaviour>().Where(s => s.enabled).ToList();
        foreach (var script in scripts.Where(s => !s.started))
        {
            script.started = true;
            Call(script, "Start");
        }
        scripts.ForEach(s => Call(s, "Update"));
        screen = new RenderTexture();
        foreach (var script in scripts.Where(s => s.GetComponent<Camera>() is { enabled: true }))
        {
            Call(script, "OnRenderImage", new RenderTexture(), screen);
        }
    }

    // A new scene: no objects, no keys held.
    public static void Clear()
    {
        GameObject.all.Clear();
        Input.held.Clear();
    }

    static void Call(MonoBehaviour script, string method, params object[] args) =>
        script.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(script, args);
}

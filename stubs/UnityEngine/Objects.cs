// Stand-in for Unity's objects and transforms (no registry here serves Unity). The scene: objects active up their parents.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public class Object
{
    public string name;

    // A GameObject is copied whole, with its components and children; references inside point at the copy.
    public static T Instantiate<T>(T original, Transform parent = null) where T : Object
    {
        var parts = original is GameObject root
            ? GameObject.all.Where(g => g.IsIn(root)).SelectMany(g => g.components.Prepend<Object>(g))
            : new Object[] { original };
        var copies = parts.ToDictionary(o => o, o => (Object)o.MemberwiseClone());
        foreach (var copy in copies.Values)
        {
            if (copy is GameObject g)
            {
                g.components = g.components.Select(c => (Component)copies[c]).ToList();
                GameObject.all.Add(g);
            }
            foreach (var field in copy.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (field.GetValue(copy) is Object o && copies.TryGetValue(o, out var inside))
                {
                    field.SetValue(copy, inside);
                }
            }
        }
        var result = (T)copies[original];
        (result as GameObject)?.transform.parent = parent;
        return result;
    }

    public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
    {
        var copy = Instantiate(original);
        copy.transform.localPosition = position;
        copy.transform.localRotation = rotation;
        return copy;
    }

    /// <summary>
    /// Removal here is immediate and takes only GameObjects, since the cast fails for a component;
    /// Unity destroys at the end of the frame and can remove a single component.
    /// </summary>
    public static void Destroy(Object obj) => GameObject.all.RemoveAll(g => g.IsIn((GameObject)obj));

    public static T[] FindObjectsOfType<T>() where T : Object =>
        GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().ToArray();
}

public class GameObject : Object
{
    internal static List<GameObject> all = new();
    internal List<Component> components = new();
    public Transform transform;
    public string tag = "Untagged";

    public GameObject(string name)
    {
        this.name = name;
        transform = AddComponent<Transform>();
        all.Add(this);
    }

    public bool activeSelf { get; private set; } = true;

    internal bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

    internal bool IsIn(GameObject root) => transform == root.transform || transform.parent != null && transform.parent.gameObject.IsIn(root);

    public T AddComponent<T>() where T : Component, new()
    {
        var component = new T { gameObject = this };
        components.Add(component);
        return component;
    }

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

    public bool CompareTag(string tag) => this.tag == tag;

    /// <summary>
    /// Unlike Unity, changing activity here calls no OnEnable or OnDisable.
    /// </summary>
    public void SetActive(bool value) => activeSelf = value;

    public static GameObject FindGameObjectWithTag(string tag) =>
        FindObjectsOfType<Transform>().Select(t => t.gameObject).FirstOrDefault(g => g.CompareTag(tag));
}

public class Component : Object
{
    public GameObject gameObject;
    public Transform transform => gameObject.transform;

    public T GetComponent<T>() => gameObject.GetComponent<T>();
}

public class Behaviour : Component
{
    public bool enabled = true;
}

public class MonoBehaviour : Behaviour
{
    internal bool started;
}

// Setting the parent keeps localPosition. There is no scale.
public class Transform : Component
{
    /// <summary>
    /// Assigning a new parent therefore moves the object in the world, while Unity's parent setter
    /// keeps the world position and changes the local one.
    /// </summary>
    public Transform parent;
    public Vector3 localPosition;
    public Quaternion localRotation = Quaternion.identity;

    public Vector3 position
    {
        get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
        set => localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
    }

    public Quaternion rotation => parent == null ? localRotation : parent.rotation * localRotation;
    public Vector3 forward => rotation * Vector3.forward;
    public Vector3 right => rotation * Vector3.right;

    public void Rotate(Vector3 axis, float angle) => localRotation = localRotation * Quaternion.AngleAxis(angle, axis);

    public void Translate(Vector3 translation, Space relativeTo) => position += rotation * translation;
}

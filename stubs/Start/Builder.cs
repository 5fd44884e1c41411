// Part of the start (a stand-in for the engine's player and the unwritten scenes): builds objects
// from the plain tables in Scenes.cs. One object a line, indented two spaces under its parent:
//   Name[#Tag] [x,y[,z]] ["text"] [tokens...]      (an underscore in a name or tag is a space)
// Tokens: R renderer (R- hidden), A audio source (Music* loops), C=w,h collider, T=w,h trigger collider,
// s=x,y scale, cam=depth[,size] orthographic camera, up= dn= out=Function[:Argument] touch button
// aimed at the root's tag (Section when the root has none; the argument defaults to the object's
// own name, "Function:" sends none), b=Function[:Argument] such a button with a "Btn" child,
// keep DontDestroyOnLoad, +template children from Scenes.Templates, %macro tokens from
// Scenes.Macros, field=value a script field, and any other word a script to add.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using Object = UnityEngine.Object;

static class Builder
{
    static readonly Assembly Game = typeof(Global).Assembly, Engine = typeof(GameObject).Assembly;

    /// <summary>Builds the spec under parent (null: new roots, assets when asset is set) and
    /// returns every object made, roots first.</summary>
    public static List<GameObject> Build(string spec, Transform parent, bool asset)
    {
        List<GameObject> made = new List<GameObject>();
        List<Transform> path = new List<Transform>();
        foreach (string raw in spec.Split('\n'))
        {
            string line = raw.TrimEnd();
            if (line.Trim().Length == 0) continue;
            int depth = (line.Length - line.TrimStart().Length) / 2;
            List<string> tokens = new List<string>();
            foreach (Match m in Regex.Matches(line.Trim(), "\"[^\"]*\"|\\S+"))
                if (m.Value.StartsWith("%")) tokens.AddRange(Scenes.Macros[m.Value.Substring(1)].Split(' '));
                else tokens.Add(m.Value);
            string[] head = tokens[0].Split('#');
            Transform above = depth == 0 ? parent : path[depth - 1];
            GameObject go = above == null && asset ? Host.NewPrefab(Name(head[0])) : new GameObject(Name(head[0]));
            if (head.Length > 1) go.tag = Name(head[1]);
            if (above != null) go.transform.parent = above;
            go.transform.localPosition = Vector3.zero;
            path.RemoveRange(depth, path.Count - depth);
            path.Add(go.transform);
            made.Add(go);
            foreach (string token in tokens.Skip(1))
            {
                if (token.StartsWith("\"")) { Get<TextMesh>(go).text = token.Trim('"'); Get<MeshRenderer>(go); }
                else if (Regex.IsMatch(token, "^-?[\\d.]+(,-?[\\d.]+)+$")) go.transform.localPosition = Vec(token);
                else if (token == "R" || token == "R-") Get<MeshRenderer>(go).enabled = token == "R";
                else if (token == "A") Get<AudioSource>(go).loop = go.name.StartsWith("Music");
                else if (token == "keep") Object.DontDestroyOnLoad(go);
                else if (token.StartsWith("+")) made.AddRange(Build(Scenes.Templates[token.Substring(1)], go.transform, asset));
                else if (token.Contains("=")) Set(go, token.Substring(0, token.IndexOf('=')), token.Substring(token.IndexOf('=') + 1));
                else go.AddComponent(Script(token));
            }
        }
        return made;
    }

    static void Set(GameObject go, string key, string value)
    {
        switch (key)
        {
            case "s": go.transform.localScale = Vec(value + ",1"); return;
            case "C": case "T":
                Collider c = Get<BoxCollider>(go);
                c.size = Vec(value + ",1");
                c.isTrigger = key == "T";
                return;
            case "cam":
                string[] cam = value.Split(',');
                Camera camera = go.AddComponent<Camera>();
                camera.depth = float.Parse(cam[0], CultureInfo.InvariantCulture);
                if (cam.Length > 1) camera.orthographicSize = float.Parse(cam[1], CultureInfo.InvariantCulture);
                if (camera.depth == 0) go.tag = "MainCamera";
                return;
            case "b":
                Set(go, "up", value);
                Build("Btn R TouchButton", go.transform, false);
                return;
            case "up": case "dn": case "out":
                Get<BoxCollider>(go);
                Get<MeshRenderer>(go);
                TouchButton button = Get<TouchButton>(go);
                string tag = go.transform.root.gameObject.tag;
                string prefix = key == "dn" ? "down" : key;
                string[] call = value.Split(':');
                Field(button, prefix + "TargetTag", tag == "Untagged" ? "Section" : tag);
                Field(button, prefix + "Function", call[0]);
                Field(button, prefix + "Argument", call.Length > 1 ? call[1] : go.name);
                return;
        }
        foreach (Component c in go.GetComponents(typeof(Component)))
            if (Field(c, key, value)) return;
        throw new ArgumentException("no field " + key + " on " + go.name);
    }

    static bool Field(Component c, string name, string value)
    {
        FieldInfo f = c.GetType().GetField(name, BindingFlags.Public | BindingFlags.Instance);
        if (f == null) return false;
        f.SetValue(c, Convert.ChangeType(value, f.FieldType, CultureInfo.InvariantCulture));
        return true;
    }

    /// <summary>Fills every empty public GameObject field of the scripts on these objects with the
    /// prefab of the field's name ("prefabTileFlat", "musicMenusPrefab" -> "Tile Flat",
    /// "MusicMenus"), looked up in the given tables in order.</summary>
    public static void Wire(IEnumerable<GameObject> objects, params Dictionary<string, GameObject>[] prefabs)
    {
        foreach (GameObject go in objects)
            foreach (Component c in go.GetComponents(typeof(MonoBehaviour)))
                foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                {
                    if (f.FieldType != typeof(GameObject) || (GameObject)f.GetValue(c)) continue;
                    string key = Key(f.Name).Replace("prefab", string.Empty);
                    GameObject prefab = null;
                    foreach (Dictionary<string, GameObject> table in prefabs) if (!prefab) table.TryGetValue(key, out prefab);
                    if (prefab) f.SetValue(c, prefab);
                }
    }

    /// <summary>Builds prefabs (assets) and returns them by key.</summary>
    public static Dictionary<string, GameObject> Prefabs(string spec, Vector3 origin)
    {
        Dictionary<string, GameObject> table = new Dictionary<string, GameObject>();
        foreach (GameObject go in Build(spec, null, true))
            if (go.transform.parent == null)
            {
                go.transform.localPosition += origin;
                table[Key(go.name)] = go;
            }
        return table;
    }

    public static string Key(string name) { return new string(name.ToLowerInvariant().Where(char.IsLetterOrDigit).ToArray()); }

    static string Name(string token) { return token.Replace('_', ' '); }

    static Vector3 Vec(string text)
    {
        float[] v = text.Split(',').Select(n => float.Parse(n, CultureInfo.InvariantCulture)).ToArray();
        return new Vector3(v[0], v[1], v.Length > 2 ? v[2] : 0);
    }

    static T Get<T>(GameObject go) where T : Component
    {
        T c = go.GetComponent<T>();
        if (c) return c;
        c = go.AddComponent<T>();
        if (c is Collider) ((Collider)(object)c).size = new Vector3(240, 70, 1);
        return c;
    }

    static Type Script(string name)
    {
        Type t = Game.GetType(name) ?? Engine.GetType(name) ?? Engine.GetType("UnityEngine." + name);
        if (t == null) throw new ArgumentException("no script " + name);
        return t;
    }
}

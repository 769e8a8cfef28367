// The host program: does the Unity player's part. It registers the scenes built in code, runs
// frames of 1/60 s, turns commands on standard input into touches and clicks, and prints the screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

static class Program
{
    const float Step = 1f / 60f;

    static int Main(string[] args)
    {
        string data = "save", scene = "Loading";
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            if (args[i] == "--data") data = args[i + 1];
            else if (args[i] == "--scene") scene = args[i + 1];
            else if (args[i] == "--screen") { Engine.SetScreen(int.Parse(args[i + 1]), int.Parse(args[i + 2])); i++; }
        }
        Engine.SetPersistentDataPath(data);
        string remote = System.IO.Path.Combine(AppContext.BaseDirectory, "Datas", "RemoteSettings.json");
        Engine.SetRemoteSettings(System.Text.Json.JsonSerializer.Deserialize<Dictionary<string, bool>>(System.IO.File.ReadAllText(remote)));
        Engine.RegisterScene("TestScene", Scenes.TestScene);
        Engine.RegisterScene("Loading", Scenes.Loading);
        Engine.RegisterScene("GameScene", Scenes.GameScene);
        Engine.RegisterScene("AdsDemo", Scenes.AdsDemo);
        Engine.LoadScene(scene);
        Frames(1f);
        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) continue;
            Console.WriteLine("> " + line);
            if (line == "quit") break;
            try { Run(line); }
            catch (Exception e) { Console.WriteLine("error: " + e.Message); }
        }
        Engine.Broadcast("OnApplicationQuit");
        PlayerPrefs.Save();
        return 0;
    }

    static void Frames(float seconds)
    {
        for (int n = (int)Math.Round(seconds / Step); n > 0 && !Engine.QuitRequested; n--) Frame();
    }

    static void Frame(params Touch[] touches)
    {
        Input.touches = touches;
        if (touches.Length > 0) Input.mousePosition = touches[0].position;
        Engine.RunFrame(Step);
        Input.touches = new Touch[0];
    }

    static Touch At(Vector3 world, TouchPhase phase)
    {
        return new Touch { position = Camera.main.WorldToScreenPoint(world), phase = phase };
    }

    static void Run(string line)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string arg = line.Substring(words[0].Length).Trim();
        switch (words[0])
        {
            case "wait": Frames(Num(words[1])); break;
            case "tap":
                {
                    var p = Point(words.Skip(1).ToArray(), out _);
                    Frame(At(p, TouchPhase.Began));
                    Frame(At(p, TouchPhase.Ended));
                    break;
                }
            case "drag":
                {
                    var a = Point(words.Skip(1).ToArray(), out int used);
                    var b = Point(words.Skip(1 + used).ToArray(), out _);
                    Scroll(a, b);
                    Frame(At(a, TouchPhase.Began));
                    for (int i = 1; i <= 10; i++) Frame(At(Vector3.Lerp(a, b, i / 10f), TouchPhase.Moved));
                    Frame(At(b, TouchPhase.Ended));
                    break;
                }
            case "click":
                {
                    var go = Find(arg);
                    var button = go.GetComponent<Button>();
                    if (button == null) Console.WriteLine("click: " + arg + " has no button");
                    else if (!go.activeInHierarchy) Console.WriteLine("click: " + arg + " is inactive");
                    else if (!button.interactable || !button.enabled) Console.WriteLine("click: " + arg + " is not interactable");
                    else button.onClick.Invoke();
                    Frame();
                    break;
                }
            case "press":
                {
                    var go = Find(words[1]);
                    var data = new PointerEventData { position = Camera.main.WorldToScreenPoint(go.transform.position) };
                    var down = go.GetComponent<IPointerDownHandler>();
                    if (down == null) { Console.WriteLine("press: " + words[1] + " has no pointer handler"); break; }
                    down.OnPointerDown(data);
                    Frames(Num(words[2]));
                    go.GetComponent<IPointerUpHandler>()?.OnPointerUp(data);
                    Frame();
                    break;
                }
            case "type":
                Find(words[1]).GetComponent<InputField>().text = arg.Substring(words[1].Length).Trim();
                Frame();
                break;
            case "slide":
                Find(words[1]).GetComponent<Slider>().value = Num(words[2]);
                Frame();
                break;
            case "pause": Engine.Broadcast("OnApplicationPause", true); Frame(); break;
            case "resume": Engine.Broadcast("OnApplicationPause", false); Frame(); break;
            case "unfocus": Engine.Broadcast("OnApplicationFocus", false); Frame(); break;
            case "focus": Engine.Broadcast("OnApplicationFocus", true); Frame(); break;
            case "skipad": UnityEngine.Advertisements.Advertisement.SkipNextAd(); break;
            case "screen": PrintScreen(arg); break;
            case "where": Where(arg); break;
            default: Console.WriteLine("error: unknown command " + words[0]); break;
        }
    }

    /// <summary>A drag that starts on an open list scrolls its content, as the event system does.</summary>
    static void Scroll(Vector3 from, Vector3 to)
    {
        var list = Engine.AllObjects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<ScrollRect>())
            .LastOrDefault(s => s != null && s.content != null && RectTransformUtility.RectangleContainsScreenPoint((RectTransform)s.transform, from));
        if (list == null) return;
        var p = list.content.localPosition;
        list.content.localPosition = new Vector3(p.x, p.y + (to.y - from.y) / list.transform.lossyScale.y, p.z);
    }

    static float Num(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    /// <summary>A point is "X Y" in world units or the path of a scene object.</summary>
    static Vector3 Point(string[] words, out int used)
    {
        if (words.Length >= 2 && float.TryParse(words[0], NumberStyles.Float, CultureInfo.InvariantCulture, out var x)
            && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var y))
        {
            used = 2;
            return new Vector3(x, y, 0);
        }
        used = 1;
        var p = Find(words[0]).transform.position;
        p.z = 0;
        return p;
    }

    /// <summary>Finds an object by path from a root; "Name[2]" picks the third child of that name.</summary>
    static GameObject Find(string path)
    {
        var parts = path.Split('/');
        IEnumerable<Transform> level = Engine.AllObjects.Where(o => o.transform.parent == null).Select(o => o.transform);
        Transform cur = null;
        foreach (var part in parts)
        {
            string name = part;
            int index = 0;
            int bracket = part.IndexOf('[');
            if (bracket > 0 && part.EndsWith("]"))
            {
                name = part.Substring(0, bracket);
                index = int.Parse(part.Substring(bracket + 1, part.Length - bracket - 2));
            }
            cur = level.Where(t => t.name == name).Skip(index).FirstOrDefault();
            if (cur == null) throw new ArgumentException("no object " + path);
            level = cur.Cast<Transform>();
        }
        return cur.gameObject;
    }

    static string PathOf(Transform t) { return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name; }

    /// <summary>The object's rectangle on the screen in pixels, a renderer's texture offset, and the camera.</summary>
    static void Where(string path)
    {
        var t = Find(path).transform;
        Vector3 half = Vector3.zero, center = t.position, s = t.lossyScale;
        var renderer = t.GetComponent<Renderer>();
        if (t is RectTransform rt)
        {
            var r = rt.rect;
            half = new Vector3(r.width * s.x / 2, r.height * s.y / 2, 0);
            center += new Vector3((r.x + r.width / 2) * s.x, (r.y + r.height / 2) * s.y, 0);
        }
        else if (renderer is SpriteRenderer sr && sr.sprite != null)
            half = new Vector3(sr.sprite.rect.width * s.x / 200, sr.sprite.rect.height * s.y / 200, 0);
        var cam = Camera.main;
        Vector3 a = cam.WorldToScreenPoint(center - half), b = cam.WorldToScreenPoint(center + half);
        Console.WriteLine(path + " screen x:" + a.x.ToString("0") + ".." + b.x.ToString("0") + " y:" + a.y.ToString("0") + ".." + b.y.ToString("0")
            + (renderer != null ? " offset:" + renderer.material.mainTextureOffset : ""));
        Console.WriteLine("camera size:" + cam.orthographicSize.ToString("0.##", CultureInfo.InvariantCulture) + " position:" + (Vector2)cam.transform.position);
    }

    static void PrintScreen(string under)
    {
        var roots = under.Length > 0 ? new[] { Find(under).transform } : Engine.AllObjects.Where(o => o.transform.parent == null).Select(o => o.transform).ToArray();
        foreach (var r in roots) Print(r);
    }

    static void Print(Transform t)
    {
        var go = t.gameObject;
        if (!go.activeInHierarchy) return;
        var parts = new List<string>();
        var text = go.GetComponent<Text>();
        if (text != null && text.enabled) parts.Add("text:\"" + text.text + "\"");
        var img = go.GetComponent<Image>();
        if (img != null && img.enabled)
            parts.Add("image:" + (img.sprite != null ? img.sprite.name : "none") + (img.fillAmount < 1 ? " fill:" + img.fillAmount.ToString("0.###", CultureInfo.InvariantCulture) : ""));
        var sr = go.GetComponent<SpriteRenderer>();
        if (sr != null && sr.enabled) parts.Add("sprite:" + (sr.sprite != null ? sr.sprite.name : "none"));
        var button = go.GetComponent<Button>();
        if (button != null) parts.Add("button:" + (button.interactable && button.enabled ? "on" : "off"));
        var slider = go.GetComponent<Slider>();
        if (slider != null) parts.Add("slider:" + slider.value.ToString("0.###", CultureInfo.InvariantCulture));
        var input = go.GetComponent<InputField>();
        if (input != null) parts.Add("input:\"" + input.text + "\"");
        if (parts.Count > 0) Console.WriteLine(PathOf(t) + " " + string.Join(" ", parts));
        foreach (Transform child in t) Print(child);
    }
}

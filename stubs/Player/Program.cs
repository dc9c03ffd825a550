// Stand-in for the game's executable: starts the engine and the game's content, runs the
// BepInEx chainloader, loads the first scene, then plays the game from typed commands, one a line
// (see README.md). "--editor" runs it as the Windows editor.
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

Engine.IsEditor = args.Contains("--editor");
GameContent.Load();
BepInEx.Bootstrap.Chainloader.Start();
SceneManager.LoadScene(Engine.BuildScenes[0]);
Engine.Frame();

string line;
while ((line = Console.ReadLine()) != null)
{
    string[] words = line.Trim().Split(' ');
    string rest = string.Join(" ", words.Skip(1));
    Console.WriteLine("> " + line.Trim());
    switch (words[0])
    {
        case "quit": return;
        case "": break;
        case "scene": SceneManager.LoadScene(rest); break;
        case "frames": for (int i = 0; i < int.Parse(rest); i++) Engine.Frame(); break;
        case "show": Show(rest); break;
        case "click": Act(rest, Click); break;
        case "hover": Act(rest, g => g.GetComponent<EventTrigger>()?.Raise(EventTriggerType.PointerEnter, new PointerEventData()) ?? false); break;
        case "leave": Act(rest, g => g.GetComponent<EventTrigger>()?.Raise(EventTriggerType.PointerExit, new PointerEventData()) ?? false); break;
        case "type":
            Act(words[1], g =>
            {
                var field = g.GetComponent<InputField>();
                if (field == null) return false;
                field.text = string.Join(" ", words.Skip(2));
                field.onEndEdit.Invoke(field.text);
                return true;
            });
            break;
        case "pick":
            Act(words[1], g =>
            {
                var dropdown = g.GetComponent<Dropdown>();
                if (dropdown == null) return false;
                string option = string.Join(" ", words.Skip(2));
                int index = dropdown.options.FindIndex(o => o.text == option);
                if (index < 0 && !int.TryParse(option, out index) || index >= dropdown.options.Count) Console.WriteLine("No option " + option);
                else
                {
                    dropdown.m_Value = index;
                    dropdown.onValueChanged.Invoke(index);
                }
                return true;
            });
            break;
        case "slide":
            Act(words[1], g =>
            {
                var slider = g.GetComponent<Slider>();
                if (slider != null) slider.value = float.Parse(words[2], CultureInfo.InvariantCulture);
                return slider != null;
            });
            break;
        case "drag":
            Act(string.Join(" ", words.Skip(1).Take(words.Length - 3)), g =>
            {
                var delta = new Vector2(float.Parse(words[words.Length - 2], CultureInfo.InvariantCulture), float.Parse(words[words.Length - 1], CultureInfo.InvariantCulture));
                var handlers = g.GetComponents<IDragHandler>();
                foreach (var handler in handlers) Engine.Run(() => handler.OnDrag(new PointerEventData { delta = delta }));
                return handlers.Length > 0;
            });
            break;
        default: Console.WriteLine("Unknown command " + words[0]); break;
    }
    // Frames advance only here, one after each typed line, and through the frames command, unlike
    // a Unity player, whose frames run on by themselves.
    Engine.Frame();
}

static bool Click(GameObject g)
{
    bool acted = false;
    foreach (var button in g.GetComponents<Button>()) { button.onClick.Invoke(); acted = true; }
    foreach (var toggle in g.GetComponents<Toggle>()) { toggle.isOn = !toggle.isOn; acted = true; }
    if (g.GetComponent<EventTrigger>()?.Raise(EventTriggerType.PointerClick, new PointerEventData()) == true) acted = true;
    foreach (var handler in g.GetComponents<IPointerClickHandler>()) { Engine.Run(() => handler.OnPointerClick(new PointerEventData())); acted = true; }
    return acted;
}

static void Act(string name, Func<GameObject, bool> action)
{
    GameObject g = Engine.Find(name, true);
    if (g == null) Console.WriteLine("No active object " + name);
    else if (!action(g)) Console.WriteLine("Nothing to do on " + name);
}

static void Show(string name)
{
    if (name == "Time")
    {
        Console.WriteLine("Time.timeScale = " + Format(Time.timeScale));
        return;
    }
    GameObject g = Engine.Find(name, false);
    object other = (object)Resources.Load(name) ?? ServiceLocator.Services.Values.FirstOrDefault(s => s.GetType().Name == name);
    if (g == null && other == null)
    {
        Console.WriteLine("No object " + name);
        return;
    }
    if (g == null)
    {
        Console.WriteLine(name + ": " + (other.GetType().GetMethod("ToString").DeclaringType == other.GetType() ? other.ToString() : Fields(other)));
        return;
    }
    Console.WriteLine(name + ": active " + g.activeInHierarchy + " (self " + g.activeSelf + "), position " + g.transform.position + ", scale " + g.transform.localScale + ", layer " + g.layer
        + (g.transform.childCount > 0 ? ", children " + Format(g.transform.Cast<Transform>().ToList()) : ""));
    foreach (Component c in g.GetComponents<Component>().Where(c => !(c is Transform)))
    {
        Console.WriteLine("  " + c.GetType().Name + (c is Behaviour b && !b.enabled ? " (disabled)" : "") + ": " + Fields(c));
    }
}

static string Fields(object o)
{
    var fields = new System.Collections.Generic.List<string>();
    for (Type t = o.GetType(); !new[] { null, typeof(object), typeof(UnityEngine.Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour) }.Contains(t); t = t.BaseType)
    {
        foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
        {
            object v = f.GetValue(o);
            if (!(v is UnityEventBase) && !f.Name.Contains("k__BackingField")) fields.Add(f.Name + " = " + Format(v));
        }
    }
    return string.Join("; ", fields);
}

static string Format(object v)
{
    switch (v)
    {
        case null: return "null";
        case string s: return "\"" + s + "\"";
        case float f: return f.ToString(CultureInfo.InvariantCulture);
        case UnityEngine.Object u when u == null: return "null (destroyed)";
        case Component c: return c.name;
        case GameObject g: return g.name;
        case IDictionary d: return "{" + string.Join(", ", d.Keys.Cast<object>().Select(k => Format(k) + ": " + Format(d[k]))) + "}";
        case IEnumerable e: return "[" + string.Join(", ", e.Cast<object>().Select(Format)) + "]";
        default: return v.ToString();
    }
}

// Stand-in for Unity's AssetBundle. Not Unity: a bundle here is a prefab described as plain
// text, one prefab a bundle, in this XML format:
//
//   <o name="NAME" c="Type Type" active="false" member="value" ...>   one element per GameObject
//     <call on="EVENT" to="PATH" do="METHOD" arg="text"/>           a persistent call
//     <o name="CHILD" .../>                                            its children
//   </o>
//
// - c: the components, by type name (full, or short for engine types); each object has a
//   RectTransform. active="false" makes the object inactive.
// - Any other attribute sets the first component member (field or property) of that name:
//   text, numbers, booleans, enums, vectors as "x y z", a reference to an object of the prefab by
//   its PATH (names from the root down, "a/b"; "." the root, "self" the element's own object;
//   a component field takes that object's component of the field's type), a list as items
//   joined by ';', or anything built from one string (Dropdown options).
// - call: EVENT is an event member of one of the object's components (onClick, onValueChanged,
//   onEndEdit) or an EventTrigger type (PointerEnter, PointerExit, PointerClick). The call goes to
//   METHOD on the object at PATH (default: the root), on the first of its components (or the
//   GameObject itself) that has it, with the fixed argument given by arg (text), bool, num or obj
//   (a PATH), or with none, in which case the event's own value is passed to a method that takes one.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml.Linq;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        static readonly List<AssetBundle> loaded = new List<AssetBundle>();
        byte[] bytes;
        Object[] assets;

        /// <summary>Null, with an error logged, while a bundle of the same bytes is loaded.</summary>
        public static AssetBundle LoadFromMemory(byte[] binary)
        {
            if (loaded.Any(b => b.bytes.SequenceEqual(binary)))
            {
                Debug.LogError("The AssetBundle 'Memory' can't be loaded because another AssetBundle with the same files is already loaded.");
                return null;
            }
            XElement rootElement = XDocument.Parse(Encoding.UTF8.GetString(binary)).Root;
            var elements = new List<(XElement, GameObject)>();
            GameObject root = Build(rootElement, null, elements);
            foreach (var (e, go) in elements) Configure(e, go, root);
            var bundle = new AssetBundle { bytes = binary, assets = new Object[] { root } };
            loaded.Add(bundle);
            return bundle;
        }

        public Object[] LoadAllAssets() { return assets; }

        static GameObject Build(XElement e, GameObject parent, List<(XElement, GameObject)> elements)
        {
            GameObject go = Engine.NewAsset((string)e.Attribute("name"));
            go.AddComponent<RectTransform>();
            go.transform.SetParent(parent?.transform);
            foreach (string type in ((string)e.Attribute("c") ?? "").Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
            {
                go.AddComponent(FindType(type));
            }
            elements.Add((e, go));
            foreach (XElement child in e.Elements("o")) Build(child, go, elements);
            return go;
        }

        static Type FindType(string name)
        {
            var assemblies = AppDomain.CurrentDomain.GetAssemblies().OrderBy(a => a != typeof(Object).Assembly).ToList();
            return assemblies.Select(a => a.GetType(name)).FirstOrDefault(t => t != null)
                ?? assemblies.SelectMany(a => a.GetTypes().Where(t => t.Name == name)).FirstOrDefault()
                ?? throw new Exception("ucmui: no component type " + name);
        }

        static void Configure(XElement e, GameObject go, GameObject root)
        {
            foreach (XAttribute a in e.Attributes())
            {
                string member = a.Name.LocalName;
                if (member == "name" || member == "c") continue;
                if (member == "active") { go.SetActive(bool.Parse(a.Value)); continue; }
                bool done = false;
                foreach (Component c in go.components)
                {
                    FieldInfo f = c.GetType().GetField(member);
                    PropertyInfo p = f == null ? c.GetType().GetProperty(member) : null;
                    if (f != null) f.SetValue(c, Parse(a.Value, f.FieldType, root, go));
                    else if (p != null && p.CanWrite) p.SetValue(c, Parse(a.Value, p.PropertyType, root, go));
                    else continue;
                    done = true;
                    break;
                }
                if (!done) throw new Exception("ucmui: " + go.name + " has no member " + member);
            }
            foreach (XElement call in e.Elements("call"))
            {
                string on = (string)call.Attribute("on");
                UnityEventBase ev = go.components.Select(c => c.GetType().GetField(on)?.GetValue(c)).OfType<UnityEventBase>().FirstOrDefault();
                if (ev == null)
                {
                    var trigger = go.GetComponent<EventTrigger>() ?? go.AddComponent<EventTrigger>();
                    var entry = new EventTrigger.Entry { eventID = (EventTriggerType)Enum.Parse(typeof(EventTriggerType), on) };
                    trigger.triggers.Add(entry);
                    ev = entry.callback;
                }
                GameObject target = Path(root, go, (string)call.Attribute("to") ?? ".");
                object argument = (string)call.Attribute("arg");
                if (call.Attribute("bool") != null) argument = (bool)call.Attribute("bool");
                if (call.Attribute("num") != null) argument = (float)call.Attribute("num");
                if (call.Attribute("obj") != null) argument = Path(root, go, (string)call.Attribute("obj"));
                ev.AddPersistentCall(target, (string)call.Attribute("do"), argument, argument == null);
            }
        }

        static GameObject Path(GameObject root, GameObject self, string path)
        {
            if (path == "self") return self;
            if (path == ".") return root;
            return root.transform.Find(path)?.gameObject ?? throw new Exception("ucmui: no object at " + path);
        }

        static object Parse(string s, Type t, GameObject root, GameObject self)
        {
            if (t == typeof(string)) return s;
            if (t.IsEnum) return Enum.Parse(t, s);
            if (t.IsPrimitive) return Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
            if (t == typeof(Vector3) || t == typeof(Vector2))
            {
                float[] f = s.Split(' ').Select(v => float.Parse(v, CultureInfo.InvariantCulture)).ToArray();
                var v3 = new Vector3(f[0], f[1], f.Length > 2 ? f[2] : 0);
                return t == typeof(Vector3) ? v3 : (object)(Vector2)v3;
            }
            if (typeof(Object).IsAssignableFrom(t))
            {
                GameObject go = Path(root, self, s);
                return t == typeof(GameObject) ? go : (object)go.GetComponent(t);
            }
            if (t.IsGenericType && typeof(IList).IsAssignableFrom(t))
            {
                var list = (IList)Activator.CreateInstance(t);
                foreach (string item in s.Split(';')) list.Add(Parse(item, t.GetGenericArguments()[0], root, self));
                return list;
            }
            return Activator.CreateInstance(t, s);
        }
    }
}

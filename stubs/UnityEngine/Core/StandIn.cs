// Stands in for the Unity engine: what the Unity player and editor would do around the game's scripts. Settings for
// the stand-ins, the blank-scene wiring of serialized fields, and the player that runs the loop with a person's
// commands read line by line (a GameObject's name and a method to send it, "wait N", "screen").
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	// Settings: a file "standin.settings" (key=value lines) beside the executable, or the environment variables
	// STANDIN_<KEY> (dots as underscores), or a value set by the start or a test.
	public static class StandInSettings
	{
		static Dictionary<string, string> values;

		public static string Get(string key)
		{
			Load();
			string env = Environment.GetEnvironmentVariable("STANDIN_" + key.Replace('.', '_'));
			if (!string.IsNullOrEmpty(env)) return env;
			return values.TryGetValue(key, out string v) ? v : null;
		}

		public static void Set(string key, string value) { Load(); values[key] = value; }

		static void Load()
		{
			if (values != null) return;
			values = new Dictionary<string, string>();
			string file = Path.Combine(AppContext.BaseDirectory, "standin.settings");
			if (!File.Exists(file)) return;
			foreach (string line in File.ReadAllLines(file))
			{
				int eq = line.IndexOf('=');
				if (eq > 0 && !line.TrimStart().StartsWith("#")) values[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
			}
		}
	}

	// Where Unity would fill a component's serialized references from the scene, the stand-in fills each such field
	// still null with a part of its own, named as the field: for Unity's own types and the component types the start
	// names. The scene file ("path: Type", "path:", "path: Type.field = value" lines, as in the prefab files) gives the
	// parts the code looks into: their components, named children, a list's items ("field[0]" ...) and values set in
	// the scene, a reference given as a part's path from its root. Two fields share a part only where the file
	// links one to the other. A field whose name holds "Prefab" is a part the code only copies: an asset, not an object
	// of the scene.
	public static class StandInScene
	{
		static readonly HashSet<Type> wiredTypes = new HashSet<Type>();
		static readonly List<KeyValuePair<string, string>> sceneLines = new List<KeyValuePair<string, string>>();
		// Where an asset part made for a prefab field stands in the scene file (it has no parent in the scene).
		static readonly Dictionary<GameObject, string> assetPaths = new Dictionary<GameObject, string>();

		public static void Wire(params Type[] componentTypes) { foreach (Type t in componentTypes) wiredTypes.Add(t); }

		public static void Load(string sceneFile)
		{
			sceneLines.Clear();
			foreach (string raw in File.ReadAllLines(sceneFile))
			{
				string line = raw.Trim();
				int colon = line.IndexOf(':');
				if (line.Length == 0 || line.StartsWith("#") || colon < 0) continue;
				sceneLines.Add(new KeyValuePair<string, string>(line.Substring(0, colon).Trim(), line.Substring(colon + 1).Trim()));
			}
		}

		static bool IsWired(Type t) { return wiredTypes.Any(w => w.IsAssignableFrom(t)); }

		static bool IsUnityType(Type t) { return t.Namespace != null && t.Namespace.StartsWith("UnityEngine") && typeof(Object).IsAssignableFrom(t); }

		static bool IsPart(Type t) { return t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t); }

		// While a wired object's parts are made, their Awake and OnEnable wait: as when Unity loads a scene, every
		// reference is filled before the first Awake, and the objects then wake parent first.
		internal static int loading;

		internal static bool WireFields(Component c) { return WireFields(c, null); }

		// prefab: the root of the prefab (or prefab copy) that c belongs to. A prefab's references point into the prefab
		// itself, as in Unity: a field still null is linked to the prefab's own part named as the field, and a part made
		// for it is the prefab's own, never an object of the scene.
		internal static bool WireFields(Component c, GameObject prefab)
		{
			if (!IsWired(c.GetType())) return false;
			loading++;
			try { FillFields(c, prefab); }
			finally { loading--; }
			return true;
		}

		static string PathOf(GameObject go)
		{
			if (assetPaths.TryGetValue(go, out string path)) return path;
			Transform parent = go.transform.parent;
			return parent == null ? go.name : PathOf(parent.gameObject) + "/" + go.name;
		}

		static string SceneValue(string path, Type type, string field)
		{
			foreach (KeyValuePair<string, string> line in sceneLines)
			{
				int eq = line.Value.IndexOf('=');
				if (line.Key == path && eq > 0 && line.Value.Substring(0, eq).Trim() == type.Name + "." + field) return line.Value.Substring(eq + 1).Trim();
			}
			return null;
		}

		// A value the scene (or a prefab file) sets: a reference is the path of the part it names, anything else is
		// read as JSON (a number, a list, true/false), a string as it stands.
		internal static void SetValue(Component c, FieldInfo f, string value, Func<string, GameObject> find)
		{
			Type t = f.FieldType;
			Type e = ElementType(t);
			if (IsPart(t)) f.SetValue(c, PartOf(find(value), t));
			// A list of parts: their paths, comma-separated.
			else if (e != null && IsPart(e)) f.SetValue(c, Collection(t, value.Split(',').Select(p => PartOf(find(p.Trim()), e)).ToList()));
			else f.SetValue(c, t == typeof(string) ? value : Newtonsoft.Json.JsonConvert.DeserializeObject(value, t));
		}

		static object PartOf(GameObject go, Type t) { return t == typeof(GameObject) ? go : go.GetComponent(t); }

		// The element type of an array or a List<>; null for any other type.
		static Type ElementType(Type t)
		{
			return t.IsArray ? t.GetElementType() : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;
		}

		// An array or a List<> of the field's type holding the items.
		static IList Collection(Type t, List<object> items)
		{
			Type e = ElementType(t);
			IList list = t.IsArray ? Array.CreateInstance(e, items.Count) : (IList)Activator.CreateInstance(t);
			for (int i = 0; i < items.Count; i++) { if (t.IsArray) list[i] = items[i]; else list.Add(items[i]); }
			return list;
		}

		static void FillFields(Component c, GameObject prefab)
		{
			string path = PathOf(c.gameObject);
			foreach (FieldInfo f in SerializedMembers.SerializedFields(c.GetType()))
			{
				string sceneValue = SceneValue(path, c.GetType(), f.Name);
				if (sceneValue != null) { SetValue(c, f, sceneValue, p => ScenePart(c.transform.root.gameObject, p, prefab)); continue; }
				// A field the code left null is filled; so is an empty collection, which the scene's data would replace.
				object value = f.GetValue(c);
				if (value != null && !(value is ICollection empty && empty.Count == 0)) continue;
				Type t = f.FieldType;
				Type e = ElementType(t);
				if (e != null)
				{
					List<object> items = new List<object>();
					// The scene's items of the list ("field[0]" ...), as many as the scene file or the prefab names; with none,
					// an array of the scene's objects or a list of assets (sprites, sounds ...) holds one blank, any other
					// collection is empty.
					for (int i = 0; c.transform.Find(f.Name + "[" + i + "]") != null || sceneLines.Any(l => (l.Key + "/").StartsWith(path + "/" + f.Name + "[" + i + "]/")); i++)
						items.Add(Part(c, f.Name + "[" + i + "]", e, prefab));
					bool blank = !e.IsAbstract && (t.IsArray ? IsUnityType(e) || IsWired(e) : IsUnityType(e) && !IsPart(e));
					if (items.Count == 0 && blank) items.Add(Part(c, f.Name, e, prefab));
					f.SetValue(c, Collection(t, items));
					continue;
				}
				if (!(IsUnityType(t) || IsWired(t)) || t.IsAbstract) continue;
				f.SetValue(c, Part(c, f.Name, t, prefab));
			}
		}

		// The part of a field: a child named as the field (the one the scene file or the prefab describes, or a blank).
		static Object Part(Component owner, string name, Type t, GameObject prefab)
		{
			if (!IsPart(t))
			{
				Object blank = (Object)Activator.CreateInstance(t, true);
				blank.name = name;
				return blank;
			}
			GameObject go;
			bool asAsset = name.Contains("Prefab");
			if (prefab != null && !asAsset && prefab.GetComponentsInChildren<Transform>(true).FirstOrDefault(x => x.name == name) is Transform named)
				go = named.gameObject;
			else if (asAsset)
			{
				go = new GameObject(name, true) { isAsset = true };
				assetPaths[go] = PathOf(owner.gameObject) + "/" + name;
				prefab = go;
			}
			else go = Child(owner.gameObject, name, prefab);
			Build(go, prefab);
			if (t == typeof(GameObject)) return go;
			Component part = go.GetComponent(t) ?? Add(go, t, prefab);
			// A button, toggle or slider is UGUI's default control: its Image is its target graphic.
			if (part is UI.Selectable s && s.targetGraphic == null) s.targetGraphic = go.GetComponent<UI.Image>() ?? (UI.Image)Add(go, typeof(UI.Image), prefab);
			return part;
		}

		static GameObject Child(GameObject parent, string name, GameObject prefab)
		{
			Transform existing = parent.transform.Find(name);
			if (existing != null) return existing.gameObject;
			if (prefab == null)
			{
				GameObject child = new GameObject(name);
				child.transform.SetParent(parent.transform, false);
				return child;
			}
			GameObject assetChild = new GameObject(name, true) { isAsset = true };
			assetChild.transform.SetParentRaw(parent.transform);
			return assetChild;
		}

		static Component Add(GameObject go, Type t, GameObject prefab)
		{
			if (prefab == null) return go.AddComponent(t);
			Component c = go.AddComponentSilently(t);
			WireFields(c, prefab);
			return c;
		}

		// Makes what the scene file describes at and under a part: its components and its named children.
		static void Build(GameObject go, GameObject prefab)
		{
			string path = PathOf(go);
			foreach (KeyValuePair<string, string> line in sceneLines.ToList())
			{
				if (line.Key == path && line.Value.Length > 0 && !line.Value.Contains("="))
				{
					Type t = Resources.FindType(line.Value);
					if (go.GetComponent(t) == null) Add(go, t, prefab);
				}
				else if (line.Key.StartsWith(path + "/"))
				{
					string name = line.Key.Substring(path.Length + 1).Split('/')[0];
					// A list's items and a prefab field's asset are made by their field.
					if (!name.Contains("[") && !name.Contains("Prefab") && go.transform.Find(name) == null) Build(Child(go, name, prefab), prefab);
				}
			}
		}

		// A part the scene file names by its path from the root of the object it is set on (a scene object's root, or
		// the asset of a prefab field), made as the file describes it if no field made it yet.
		static GameObject ScenePart(GameObject go, string path, GameObject prefab)
		{
			foreach (string name in path.Split('/'))
			{
				Transform next = go.transform.Find(name);
				if (next == null) { next = Child(go, name, prefab).transform; Build(next.gameObject, prefab); }
				go = next.gameObject;
			}
			return go;
		}
	}

	// The part of the Unity player that runs frames, plus the commands a person types in place of touching the screen.
	public static class StandInPlayer
	{
		static bool quit;

		public static void RunFrames(int count)
		{
			for (int i = 0; i < count && !quit; i++) PlayerLoop.Frame();
		}

		internal static void Quit() { quit = true; }

		public static void Run(TextReader input, TextWriter output)
		{
			string line;
			while (!quit && (line = input.ReadLine()) != null)
			{
				string[] words = line.Trim().Split(new[] { ' ', '\t' }, 3, StringSplitOptions.RemoveEmptyEntries);
				if (words.Length == 0 || words[0].StartsWith("#")) continue;
				if (words[0] == "wait") RunFrames(words.Length > 1 ? int.Parse(words[1]) : 1);
				else if (words[0] == "screen") PrintScreen(output);
				else if (words.Length >= 2) Press(words[0], words[1], words.Length > 2 ? words[2] : null, output);
				else output.WriteLine("? " + line);
			}
		}

		// "name#n" names the n-th active object of that name, in the order the screen lists them.
		public static void Press(string objectName, string method, string argument, TextWriter output)
		{
			int hash = objectName.LastIndexOf('#');
			GameObject go = hash < 0 ? GameObject.Find(objectName) : PlayerLoop.AllSceneObjects().Where(g => g.transform.parent == null && g.activeInHierarchy)
				.SelectMany(g => g.GetComponentsInChildren<Transform>()).Select(t => t.gameObject)
				.Where(g => g.name == objectName.Substring(0, hash)).Skip(int.Parse(objectName.Substring(hash + 1)) - 1).FirstOrDefault();
			if (go == null) { output.WriteLine("no active object named " + objectName); return; }
			if (!Messenger.Send(go, method, argument)) output.WriteLine(objectName + " has no method " + method);
		}

		public static void PrintScreen(TextWriter output)
		{
			output.WriteLine("--- screen (frame " + Time.frameCount + ") ---");
			foreach (GameObject root in PlayerLoop.AllSceneObjects().Where(g => g.transform.parent == null && g.activeInHierarchy))
				Print(root, 0, output);
			output.WriteLine("---");
		}

		static void Print(GameObject go, int depth, TextWriter output)
		{
			string texts = string.Concat(go.GetComponents<UI.Text>().Where(t => t.enabled && !string.IsNullOrEmpty(t.text))
				.Select(t => " \"" + t.text.Replace("\n", "\\n") + "\""));
			output.WriteLine(new string(' ', depth * 2) + go.name + texts);
			foreach (Transform child in go.transform.children.ToList())
				if (child.gameObject.activeSelf) Print(child.gameObject, depth + 1, output);
		}
	}
}

// Stand-in for Unity (UnityEngine): Resources.Load, reading the game's assets from JSON files.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;
using HutongGames.PlayMaker;

/*
 * Format of the assets (src/Resources/X.json, read by Resources.Load("X"); "Dir/X" reads Resources/Dir/X.json).
 *
 * A file holds ONE main asset, either a ScriptableObject (or art object) or a prefab, and may add named sub-assets:
 *   { "type": "AppSettings", "fields": { ... }, "assets": [ ... ] }
 *   { "prefab": { ... }, "assets": [ ... ] }
 * "type" is a class name of the game's assembly, plain ("AppSettings"), namespaced ("UnityEngine.UI.Text") or nested
 * ("Outer+Inner" / "Outer.Inner"). The main asset is named after the file.
 *
 * A prefab (a GameObject tree; an asset object: no messages until the game Instantiates it):
 *   { "name": "Root", "active": true, "tag": "Untagged", "layer": 0,
 *     "components": [ { "type": "ESectionData", "enabled": true, "fields": { ... } } ],
 *     "children": [ { "name": "Panel", ... same shape ... } ] }
 * Every key is optional; the root's name defaults to the file's name. A "Transform" or "RectTransform" entry sets the
 * object's own transform (RectTransform replaces the Transform).
 * A "PlayMakerFSM" entry may hold its Fsm's states (actions by type name, made with Reset's editor defaults, then their
 * "fields"; an FsmEvent field stays unset), its start state (default: the first) and its global transitions:
 *   { "type": "PlayMakerFSM", "fsm": { "startState": "Idle", "globalTransitions": { "ACTIVE": "Hint" },
 *     "states": [ { "name": "Idle" }, { "name": "Hint", "actions": [ { "type": "SomeAction", "fields": { ... } } ],
 *       "transitions": { "FINISHED": "Idle" } } ] } }
 *
 * "fields" follow Unity's serializer (as JsonUtility): public fields and [SerializeField] private ones, by field name;
 * numbers, strings, booleans, enums as numbers (or names), arrays/lists as JSON arrays, [Serializable] classes as
 * objects, Unity structs as { "x": 1, "y": 2, "z": 3 } / { "r":.., "g":.., "b":.., "a":.. } (or [1, 2, 3]).
 * Missing fields keep the class's initial value; a null string, array, list or [Serializable] class becomes "", empty
 * or a new instance, as Unity leaves them. On Unity's own components (namespace UnityEngine...) a key may also name a
 * public settable property ("enabled", "text", "sprite", "localPosition"...). ISerializationCallbackReceiver's
 * OnAfterDeserialize is called once the fields are set.
 *
 * A field that holds a UnityEngine.Object (or an array/list of them) holds a string (or null):
 *   "Name"               a sub-asset of the same file with that name, else the main asset of Resources/Name.json
 *                         (a component-typed field takes that prefab's component of the field's type), else a blank
 *                         placeholder of the field's type with that name (art: Sprite, Texture2D, AudioClip,
 *                         Material, Font, VideoClip...; an empty GameObject or a GameObject with just that component)
 *   "#"                  the root of the same prefab;  "#Panel/Button"  the GameObject at that path below the root
 *   "#Panel/Button:Text" the component of type Text on it (without ":Type", the component of the field's type)
 *
 * A sub-asset: { "name": "Level1", "type": "LevelData", "fields": { ... } } or { "name": "Row", "prefab": { ... } }.
 * All objects of a file are made before any field is set, so references may point forward and form cycles.
 * An art object may have a file too, its keys setting its properties: { "type": "AudioClip", "fields": { "samples": 110250 } }
 * (2.5 s at 44100 Hz; a placeholder clip has length 0).
 * Assets are cached by name: every Load of a name returns the same object.
 */

namespace UnityEngine
{
	public static class Resources
	{
		static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
		static readonly Dictionary<string, Object> placeholders = new Dictionary<string, Object>();
		static readonly Dictionary<string, Type> typeCache = new Dictionary<string, Type>();
		static readonly JsonDocumentOptions readOptions = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };
		static List<string> folders;

		public static Object Load(string path) {
			return Load(path, typeof(Object));
		}

		public static T Load<T>(string path) where T : Object {
			return Load(path, typeof(T)) as T;
		}

		public static Object Load(string path, Type systemTypeInstance) {
			return AsType(LoadAsset(path), systemTypeInstance ?? typeof(Object));
		}

		// ---- files ----------------------------------------------------------------------------------------------

		// <AppContext.BaseDirectory>/Resources (the build copies src/Resources there), else src/Resources found upward
		// from the program's or the working folder.
		static List<string> Folders() {
			if (folders != null)
				return folders;
			folders = new List<string>();
			string bin = AppContext.BaseDirectory;
			AddFolder(Path.Combine(bin, "Resources"));
			AddFolder(Path.Combine(bin, "src", "Resources"));
			foreach (string start in new string[] { bin, Directory.GetCurrentDirectory() }) {
				for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
					AddFolder(Path.Combine(d.FullName, "src", "Resources"));
			}
			return folders;
		}

		static void AddFolder(string dir) {
			if (Directory.Exists(dir) && !folders.Contains(dir))
				folders.Add(dir);
		}

		static string FindFile(string path) {
			foreach (string dir in Folders()) {
				string file = Path.Combine(dir, path.Replace('\\', '/') + ".json");
				if (File.Exists(file))
					return file;
			}
			return null;
		}

		// Tests: a fresh start loads every asset again.
		internal static void ForgetLoaded() {
			cache.Clear();
		}

		internal static Object LoadAsset(string path) {
			if (string.IsNullOrEmpty(path))
				return null;
			Object asset;
			if (cache.TryGetValue(path, out asset) && asset != null)
				return asset;
			string file = FindFile(path);
			if (file == null)
				return null;
			using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file), readOptions)) {
				return new AssetFile(path).Read(doc.RootElement);
			}
		}

		static Object AsType(Object asset, Type type) {
			if (asset == null)
				return null;
			if (type.IsInstanceOfType(asset))
				return asset;
			GameObject go = asset as GameObject;
			if (go != null && typeof(Component).IsAssignableFrom(type))
				return go.GetComponent(type);
			return null;
		}

		// ---- types ----------------------------------------------------------------------------------------------

		internal static Type FindType(string name, Type baseType) {
			Type found;
			string key = baseType.FullName + "|" + name;
			if (typeCache.TryGetValue(key, out found))
				return found;
			Type best = null;
			int bestRank = int.MaxValue;
			string dotted = name.Replace('+', '.');
			foreach (Type t in typeof(Resources).Assembly.GetTypes()) {
				if (!baseType.IsAssignableFrom(t) || t.IsGenericTypeDefinition)
					continue;
				string full = t.FullName.Replace('+', '.');
				int rank;
				if (t.FullName == name || full == dotted)
					rank = 0;
				else if (t.Name == name && string.IsNullOrEmpty(t.Namespace) && !t.IsNested)
					rank = 1;
				else if (full.EndsWith("." + dotted, StringComparison.Ordinal))
					rank = t.Namespace != null && t.Namespace.StartsWith("UnityEngine", StringComparison.Ordinal) ? 2 : 3;
				else
					continue;
				if (rank < bestRank) {
					best = t;
					bestRank = rank;
				}
			}
			typeCache[key] = best;
			return best;
		}

		// ---- placeholders ---------------------------------------------------------------------------------------

		// A blank object of the type with the name, the same one for every reference to that name and type.
		internal static Object Placeholder(Type type, string name) {
			string key = type.FullName + "|" + name;
			Object obj;
			if (placeholders.TryGetValue(key, out obj) && obj != null)
				return obj;
			if (type == typeof(GameObject)) {
				obj = GameObject.CreateAsset(name);
			}
			else if (typeof(Component).IsAssignableFrom(type)) {
				if (type.IsAbstract)
					return null;
				GameObject go = GameObject.CreateAsset(name);
				obj = go.AddComponent(type);
			}
			else if (typeof(ScriptableObject).IsAssignableFrom(type)) {
				if (type.IsAbstract)
					return null;
				obj = ScriptableObject.CreateInstance(type);
				obj.name = name;
			}
			else {
				obj = NewArtObject(type, name);
			}
			if (obj != null)
				placeholders[key] = obj;
			return obj;
		}

		// Art (Sprite, Texture2D, AudioClip...): made with its parameterless constructor, else the one with the fewest
		// parameters given their default values (a size of 1 for ints).
		static Object NewArtObject(Type type, string name) {
			if (type.IsAbstract || type == typeof(Object)) {
				Debug.LogWarning("Resources: no placeholder of abstract type " + type.Name + " for '" + name + "'");
				return null;
			}
			ConstructorInfo best = null;
			foreach (ConstructorInfo c in type.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				if (best == null || c.GetParameters().Length < best.GetParameters().Length)
					best = c;
			Object obj;
			if (best == null) {
				obj = (Object)Activator.CreateInstance(type, true);
			}
			else {
				ParameterInfo[] ps = best.GetParameters();
				object[] args = new object[ps.Length];
				for (int i = 0; i < ps.Length; i++) {
					Type pt = ps[i].ParameterType;
					if (ps[i].HasDefaultValue)
						args[i] = ps[i].DefaultValue;
					else if (pt == typeof(int))
						args[i] = 1;
					else if (pt == typeof(string))
						args[i] = name;
					else if (pt.IsValueType)
						args[i] = Activator.CreateInstance(pt);
				}
				obj = (Object)best.Invoke(args);
			}
			obj.name = name;
			return obj;
		}

		// ---- one file ---------------------------------------------------------------------------------------------

		sealed class AssetFile
		{
			readonly string fileName;
			readonly Dictionary<string, Object> subAssets = new Dictionary<string, Object>();
			readonly List<KeyValuePair<object, JsonElement>> fills = new List<KeyValuePair<object, JsonElement>>();
			readonly List<SerializedFields.Context> fillContexts = new List<SerializedFields.Context>();

			public AssetFile(string fileName) {
				this.fileName = fileName;
			}

			public Object Read(JsonElement root) {
				Object main = MakeObject(root, fileName);
				if (main == null)
					return null;
				cache[fileName] = main;
				JsonElement list;
				if (root.TryGetProperty("assets", out list) && list.ValueKind == JsonValueKind.Array) {
					foreach (JsonElement sub in list.EnumerateArray()) {
						string name = Str(sub, "name", "");
						Object obj = MakeObject(sub, name);
						if (obj != null)
							subAssets[name] = obj;
					}
				}
				// Fill only once every object of the file exists (the list grows while referenced files load,
				// but those have their own AssetFile).
				for (int i = 0; i < fills.Count; i++)
					SerializedFields.ReadObject(fills[i].Key, fills[i].Value, fillContexts[i], 0);
				return main;
			}

			Object MakeObject(JsonElement el, string name) {
				JsonElement prefab;
				if (el.TryGetProperty("prefab", out prefab)) {
					Dictionary<string, GameObject> paths = new Dictionary<string, GameObject>();
					return MakeGameObject(prefab, name, "", paths);
				}
				string typeName = Str(el, "type", null);
				Type type = typeName != null ? FindType(typeName, typeof(Object)) : null;
				if (type == null) {
					Debug.LogError("Resources: " + fileName + ": unknown asset type '" + typeName + "' for '" + name + "'");
					return null;
				}
				Object obj;
				if (typeof(ScriptableObject).IsAssignableFrom(type)) {
					obj = ScriptableObject.CreateInstance(type);
					obj.name = name;
				}
				else if (typeof(GameObject).IsAssignableFrom(type) || typeof(Component).IsAssignableFrom(type)) {
					Debug.LogError("Resources: " + fileName + ": '" + name + "' of type " + typeName + " must be written as a prefab");
					return null;
				}
				else {
					obj = NewArtObject(type, name);
				}
				AddFill(obj, Prop(el, "fields"), null);
				return obj;
			}

			GameObject MakeGameObject(JsonElement el, string defaultName, string path, Dictionary<string, GameObject> paths) {
				GameObject go = GameObject.CreateAsset(Str(el, "name", defaultName));
				if (!paths.ContainsKey(path))
					paths[path] = go;
				go.tag = Str(el, "tag", "Untagged");
				JsonElement v;
				if (el.TryGetProperty("layer", out v) && v.ValueKind == JsonValueKind.Number)
					go.layer = v.GetInt32();
				if (el.TryGetProperty("components", out v) && v.ValueKind == JsonValueKind.Array) {
					foreach (JsonElement c in v.EnumerateArray()) {
						string typeName = Str(c, "type", null);
						Type type = typeName != null ? FindType(typeName, typeof(Component)) : null;
						if (type == null || type.IsAbstract) {
							Debug.LogError("Resources: " + fileName + ": unknown component type '" + typeName + "' on '" + go.name + "'");
							continue;
						}
						Component comp = go.AddComponent(type);
						JsonElement enabled;
						if (c.TryGetProperty("enabled", out enabled) && enabled.ValueKind == JsonValueKind.False && comp is Behaviour)
							((Behaviour)comp).enabled = false;
						AddFill(comp, Prop(c, "fields"), paths);
						JsonElement fsm;
						if (comp is PlayMakerFSM && c.TryGetProperty("fsm", out fsm))
							AddStates(((PlayMakerFSM)comp).Fsm, fsm, paths);
					}
				}
				if (el.TryGetProperty("children", out v) && v.ValueKind == JsonValueKind.Array) {
					foreach (JsonElement c in v.EnumerateArray()) {
						string childName = Str(c, "name", "GameObject");
						GameObject child = MakeGameObject(c, childName, path.Length == 0 ? childName : path + "/" + childName, paths);
						child.transform.SetParent(go.transform, false);
					}
				}
				if (el.TryGetProperty("active", out v) && v.ValueKind == JsonValueKind.False)
					go.SetActive(false);
				return go;
			}

			void AddStates(Fsm fsm, JsonElement el, Dictionary<string, GameObject> paths) {
				fsm.StartState = Str(el, "startState", null);
				JsonElement v;
				if (el.TryGetProperty("states", out v)) {
					foreach (JsonElement s in v.EnumerateArray()) {
						List<FsmStateAction> actions = new List<FsmStateAction>();
						JsonElement a;
						if (s.TryGetProperty("actions", out a)) {
							foreach (JsonElement ae in a.EnumerateArray()) {
								Type type = FindType(Str(ae, "type", ""), typeof(FsmStateAction));
								if (type == null) {
									Debug.LogError("Resources: " + fileName + ": unknown action type '" + Str(ae, "type", null) + "'");
									continue;
								}
								FsmStateAction action = (FsmStateAction)Activator.CreateInstance(type);
								action.Reset();
								AddFill(action, Prop(ae, "fields"), paths);
								actions.Add(action);
							}
						}
						FsmState state = fsm.AddState(Str(s, "name", ""), actions.ToArray());
						if (s.TryGetProperty("transitions", out a))
							foreach (JsonProperty t in a.EnumerateObject())
								state.AddTransition(t.Name, t.Value.GetString());
					}
				}
				if (el.TryGetProperty("globalTransitions", out v))
					foreach (JsonProperty t in v.EnumerateObject())
						fsm.AddGlobalTransition(t.Name, t.Value.GetString());
			}

			void AddFill(object obj, JsonElement fields, Dictionary<string, GameObject> paths) {
				SerializedFields.Context ctx = new SerializedFields.Context();
				ctx.assetName = fileName;
				ctx.resolve = (value, type) => Resolve(value, type, paths);
				fills.Add(new KeyValuePair<object, JsonElement>(obj, fields));
				fillContexts.Add(ctx);
			}

			Object Resolve(string value, Type type, Dictionary<string, GameObject> paths) {
				if (value.StartsWith("#", StringComparison.Ordinal)) {
					string path = value.Substring(1).Trim('/');
					string compName = null;
					int colon = path.LastIndexOf(':');
					if (colon >= 0) {
						compName = path.Substring(colon + 1);
						path = path.Substring(0, colon);
					}
					GameObject go;
					if (paths == null || !paths.TryGetValue(path, out go)) {
						Debug.LogWarning("Resources: " + fileName + ": no object at '" + value + "'");
						return null;
					}
					if (compName != null) {
						Type ct = FindType(compName, typeof(Component));
						Component c = ct != null ? go.GetComponent(ct) : null;
						if (c == null)
							Debug.LogWarning("Resources: " + fileName + ": no component at '" + value + "'");
						return AsType(c, type);
					}
					return AsType(go, type);
				}
				Object obj;
				if (!subAssets.TryGetValue(value, out obj))
					obj = LoadAsset(value);
				if (obj != null) {
					Object typed = AsType(obj, type);
					if (typed == null)
						Debug.LogWarning("Resources: " + fileName + ": '" + value + "' is no " + type.Name);
					return typed;
				}
				return Placeholder(type, value);
			}

			static JsonElement Prop(JsonElement el, string name) {
				JsonElement v;
				return el.TryGetProperty(name, out v) ? v : default(JsonElement);
			}

			static string Str(JsonElement el, string name, string fallback) {
				JsonElement v;
				if (el.ValueKind == JsonValueKind.Object && el.TryGetProperty(name, out v) && v.ValueKind == JsonValueKind.String)
					return v.GetString();
				return fallback;
			}
		}
	}
}

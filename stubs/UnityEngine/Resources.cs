// Stand-in for UnityEngine.Resources, ResourceRequest and TextAsset (Unity engine core). Data files are read
// from the game's Resources folder (001_UI/Resources: the setting Resources.RootPath, else the environment
// variable UNITY_RESOURCES_PATH, else the first such folder found above the running assembly or the current
// directory); a path names a file without its extension, in any letter case. A file is loaded as a TextAsset; a
// prefab whose layout is there (a .prefab file) is built from it (LayoutBuilder); any other asset (prefabs without a
// layout, art) is not here and comes back as a blank placeholder of the asked type, built
// as an asset (for a component type, a blank asset GameObject carrying that component), its serialized arrays,
// lists and strings empty rather than null, as Unity deserializes them. A missing data file
// (TextAsset) or an untyped load of a missing path gives null, as in Unity. Loads are cached until
// PlayerLoopHost.Reset.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
	public partial class TextAsset : Object
	{
		readonly byte[] m_Bytes;

		public TextAsset(string text) : this(Encoding.UTF8.GetBytes(text ?? "")) { }

		internal TextAsset(byte[] bytes) { m_Bytes = bytes; }

		// The file's text, without a UTF-8 byte order mark.
		public string text { get { return new UTF8Encoding(false).GetString(m_Bytes).TrimStart('\uFEFF'); } }
		public byte[] bytes { get { return (byte[])m_Bytes.Clone(); } }

		public override string ToString() { return text; }
	}

	public sealed partial class ResourceRequest : AsyncOperation
	{
		internal Object m_Asset;

		public Object asset { get { return m_Asset; } }
	}

	public static partial class Resources
	{
		static string s_RootPath;
		static Dictionary<string, string> s_Files;
		static readonly Dictionary<Tuple<Type, string>, Object> s_Cache = new Dictionary<Tuple<Type, string>, Object>();

		static Resources()
		{
			PlayerLoopHost.OnReset += () =>
			{
				s_Cache.Clear();
				s_Files = null;
			};
		}

		// The folder that holds the data files (the stand-in's setting).
		public static string RootPath
		{
			get
			{
				if (s_RootPath == null)
					s_RootPath = Environment.GetEnvironmentVariable("UNITY_RESOURCES_PATH") ?? FindRoot(AppContext.BaseDirectory) ?? FindRoot(Directory.GetCurrentDirectory());
				return s_RootPath;
			}
			set
			{
				s_RootPath = value;
				s_Files = null;
				s_Cache.Clear();
			}
		}

		static string FindRoot(string from)
		{
			for (DirectoryInfo dir = new DirectoryInfo(from); dir != null; dir = dir.Parent)
			{
				string candidate = Path.Combine(dir.FullName, "001_UI", "Resources");
				if (Directory.Exists(candidate))
					return candidate;
			}
			return null;
		}

		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

		public static Object Load(string path) { return Load(path, typeof(Object)); }

		public static Object Load(string path, Type systemTypeInstance)
		{
			string key = Key(path);
			Tuple<Type, string> cacheKey = Tuple.Create(systemTypeInstance, key);
			Object found;
			if (s_Cache.TryGetValue(cacheKey, out found) && found)
				return found;
			found = Find(key, systemTypeInstance, path);
			if (found)
				s_Cache[cacheKey] = found;
			return found;
		}

		// Completes on the next frame with what Load gives.
		public static ResourceRequest LoadAsync<T>(string path) where T : Object
		{
			ResourceRequest request = new ResourceRequest();
			request.m_Asset = Load<T>(path);
			request.Begin();
			return request;
		}

		static Object Find(string key, Type type, string path)
		{
			string file;
			bool there = Files().TryGetValue(key, out file);
			if (there && IsLayout(file) && (type == typeof(GameObject) || type == typeof(Object) || typeof(Component).IsAssignableFrom(type)))
				return Prefab(type, path);
			if (there && !IsLayout(file) && type.IsAssignableFrom(typeof(TextAsset)))
				return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileNameWithoutExtension(file) };
			if (type.IsAssignableFrom(typeof(TextAsset)))
				return null;
			return Placeholder(type, path.Substring(path.LastIndexOf('/') + 1));
		}

		// The layout file (extension .prefab) at a Resources path, or null.
		internal static string LayoutFile(string path)
		{
			string file;
			return Files().TryGetValue(Key(path), out file) && IsLayout(file) ? file : null;
		}

		// The key of a path in the files: relative, with forward slashes, in lower case.
		static string Key(string path)
		{
			return path.Replace('\\', '/').Trim('/').ToLowerInvariant();
		}

		static bool IsLayout(string file)
		{
			return file.EndsWith(".prefab", StringComparison.OrdinalIgnoreCase);
		}

		// A prefab built from its layout, as an asset; for a component type, that component of its root.
		static Object Prefab(Type type, string path)
		{
			using (PlayerLoopHost.CreatingAssets())
			{
				GameObject go = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
				LayoutBuilder.BuildOnto(path, go);
				if (type == typeof(GameObject) || type == typeof(Object))
					return go;
				if (type == typeof(Transform))
					return go.transform;
				return go.GetComponent(type) ?? Deserialized(go.AddComponent(type));
			}
		}

		static Object Placeholder(Type type, string name)
		{
			if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
			{
				using (PlayerLoopHost.CreatingAssets())
				{
					GameObject go = new GameObject(name);
					if (type == typeof(GameObject))
						return go;
					return type == typeof(Transform) ? go.transform : Deserialized(go.AddComponent(type));
				}
			}
			if (type.IsAbstract)
				return null;
			Object asset = Deserialized((Object)Lifecycle.Create(type));
			asset.name = name;
			return asset;
		}

		internal static Object Deserialized(Object asset)
		{
			for (Type t = asset.GetType(); t.Assembly != typeof(Object).Assembly; t = t.BaseType)
			{
				foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					Type type = field.FieldType;
					if (field.IsInitOnly || field.GetValue(asset) != null || field.IsDefined(typeof(NonSerializedAttribute), false)
						|| !(field.IsPublic || field.IsDefined(typeof(SerializeField), false)))
						continue;
					if (type == typeof(string))
						field.SetValue(asset, "");
					else if (type.IsArray)
						field.SetValue(asset, Array.CreateInstance(type.GetElementType(), 0));
					else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
						field.SetValue(asset, Activator.CreateInstance(type));
				}
			}
			return asset;
		}

		// Relative path without extension, lower case → file.
		static Dictionary<string, string> Files()
		{
			if (s_Files != null)
				return s_Files;
			s_Files = new Dictionary<string, string>();
			string root = RootPath;
			if (root == null || !Directory.Exists(root))
				return s_Files;
			foreach (string file in Directory.GetFiles(root, "*", SearchOption.AllDirectories))
			{
				string relative = Path.GetRelativePath(root, file).Replace('\\', '/');
				string withoutExtension = relative.Substring(0, relative.Length - Path.GetExtension(relative).Length);
				string key = withoutExtension.ToLowerInvariant();
				if (!s_Files.ContainsKey(key))
					s_Files[key] = file;
			}
			return s_Files;
		}
	}
}

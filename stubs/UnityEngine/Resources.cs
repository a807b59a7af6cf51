// Stand-in for UnityEngine.Resources and TextAsset. Load reads from UnityEngine.StandIn.Engine.ResourcesFolder:
// "<path>.json|.txt|.bytes" is a TextAsset; "<path>.png" is a Texture2D; "<path>.prefab" is a text file naming
// the prefab's component types, one a line, loaded as an inactive template GameObject that Instantiate copies.
// Anything else is null.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public static class Resources
	{
		/// <summary>
		/// The engine also loads files with other extensions, such as .xml and .csv, as text
		/// assets.
		/// </summary>
		private static readonly string[] TextExtensions = { ".json", ".txt", ".bytes" };
		private static readonly Dictionary<string, Object> s_cache = new Dictionary<string, Object>();

		internal static void ClearCache()
		{
			s_cache.Clear();
		}

		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		public static T Load<T>(string path) where T : Object
		{
			return Load(path, typeof(T)) as T;
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			bool wantsPrefab = typeof(GameObject) == systemTypeInstance || typeof(Component).IsAssignableFrom(systemTypeInstance);
			Object asset = null;
			if (wantsPrefab || systemTypeInstance == typeof(Object))
				asset = LoadAsset(path, ".prefab");
			if (asset == null && (systemTypeInstance == typeof(TextAsset) || systemTypeInstance == typeof(Object)))
			{
				foreach (string ext in TextExtensions)
				{
					asset = LoadAsset(path, ext);
					if (asset != null)
						break;
				}
			}
			// Only .png is tried here, while the engine also loads textures from other image files
			// such as .jpg.
			if (asset == null && (systemTypeInstance == typeof(Texture2D) || systemTypeInstance == typeof(Object)))
				asset = LoadAsset(path, ".png");
			// The engine returns null for a missing asset without writing to the log.
			if (asset == null)
			{
				// The assets (prefabs, meshes, textures) are not part of the scripts: the request and
				// the answer go to the log.
				Debug.Log("Resources.Load(\"" + path + "\"): no such asset, null");
				return null;
			}
			if (systemTypeInstance.IsInstanceOfType(asset))
				return asset;
			if (asset is GameObject go && typeof(Component).IsAssignableFrom(systemTypeInstance))
				return go.GetComponent(systemTypeInstance);
			return null;
		}

		private static Object LoadAsset(string path, string extension)
		{
			string file = Path.Combine(Engine.ResourcesFolder, path + extension);
			if (s_cache.TryGetValue(file, out Object cached) && cached != null)
				return cached;
			if (!File.Exists(file))
				return null;
			Object asset;
			string name = Path.GetFileName(path);
			if (extension == ".prefab")
			{
				asset = LoadPrefab(name, File.ReadAllLines(file));
			}
			else if (extension == ".png")
			{
				var texture = new Texture2D(2, 2, TextureFormat.RGBA32, false) { name = name };
				texture.LoadImage(File.ReadAllBytes(file));
				asset = texture;
			}
			else
			{
				byte[] bytes = File.ReadAllBytes(file);
				asset = new TextAsset(bytes) { name = name };
			}
			s_cache[file] = asset;
			return asset;
		}

		private static GameObject LoadPrefab(string name, string[] lines)
		{
			var go = new GameObject(name, false, false) { _isAsset = true };
			foreach (string raw in lines)
			{
				string line = raw.Trim();
				if (line.Length == 0 || line.StartsWith("#"))
					continue;
				Type type = FindComponentType(line);
				if (type == null)
				{
					Debug.LogError("Prefab '" + name + "': no component type '" + line + "'");
					continue;
				}
				go.AddComponent(type);
			}
			return go;
		}

		private static Type FindComponentType(string name)
		{
			Type byShortName = null;
			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] types;
				try
				{
					types = assembly.GetTypes();
				}
				catch (ReflectionTypeLoadException e)
				{
					types = e.Types;
				}
				foreach (Type t in types)
				{
					if (t == null || !typeof(Component).IsAssignableFrom(t) || t.IsAbstract)
						continue;
					if (t.FullName == name)
						return t;
					if (t.Name == name && byShortName == null)
						byShortName = t;
				}
			}
			return byShortName;
		}
	}
}

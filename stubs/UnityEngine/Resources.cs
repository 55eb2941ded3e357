// Engine stand-in: Resources and TextAsset (objects registered by the host, else files under the Resources folder).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		public TextAsset(string text) { this.text = text; }

		public string text { get; private set; }
	}

	public static class Resources
	{
		private static readonly string[] extensions = { ".txt", ".mat", ".png" };
		private static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>();
		// Assets read from files, kept until unloaded so that repeated loads give the same object.
		private static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		/// <summary>From GAME_RESOURCES_PATH, else "Resources" next to the program.</summary>
		private static string Folder {
			get {
				string path = Environment.GetEnvironmentVariable("GAME_RESOURCES_PATH");
				return string.IsNullOrEmpty(path) ? Path.Combine(AppContext.BaseDirectory, "Resources") : path;
			}
		}

		/// <summary>Host side: Load(path) answers obj from now on.</summary>
		public static void Register(string path, Object obj) { registered[path] = obj; }

		public static Object Load(string path)
		{
			Object obj;
			if(registered.TryGetValue(path, out obj) || loaded.TryGetValue(path, out obj)) {
				return obj;
			}
			obj = LoadFile(Path.Combine(Folder, path));
			if(obj != null) {
				loaded[path] = obj;
			}
			return obj;
		}

		/// <summary>Registered objects and files directly under the folder.</summary>
		public static Object[] LoadAll(string path)
		{
			string prefix = path.TrimEnd('/') + "/";
			var paths = new SortedSet<string>(StringComparer.Ordinal);
			foreach(string key in registered.Keys) {
				if(key.StartsWith(prefix, StringComparison.Ordinal) && key.IndexOf('/', prefix.Length) < 0) {
					paths.Add(key);
				}
			}
			string dir = Path.Combine(Folder, path);
			if(Directory.Exists(dir)) {
				foreach(string file in Directory.GetFiles(dir)) {
					if(extensions.Contains(Path.GetExtension(file))) {
						paths.Add(prefix + Path.GetFileNameWithoutExtension(file));
					}
				}
			}
			return paths.Select(Load).Where(o => o != null).Distinct().ToArray();
		}

		public static void UnloadAsset(Object assetToUnload)
		{
			foreach(string key in loaded.Where(p => ReferenceEquals(p.Value, assetToUnload)).Select(p => p.Key).ToList()) {
				loaded.Remove(key);
			}
		}

		/// <summary>The asset read from pathWithoutExtension + .txt, .mat or .png, or null when there is no such file.</summary>
		private static Object LoadFile(string pathWithoutExtension)
		{
			foreach(string ext in extensions) {
				string file = pathWithoutExtension + ext;
				if(!File.Exists(file)) {
					continue;
				}
				Object obj;
				if(ext == ".txt") {
					obj = new TextAsset(File.ReadAllText(file));
				} else if(ext == ".mat") {
					obj = new Material();
				} else {
					obj = new Texture2D();
				}
				obj.name = Path.GetFileName(pathWithoutExtension);
				return obj;
			}
			return null;
		}

		internal static void Reset()
		{
			registered.Clear();
			loaded.Clear();
		}
	}
}

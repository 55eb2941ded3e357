// Engine stand-in: renderers, materials, shaders, textures, meshes, text meshes, cameras and lights (they keep their values and draw nothing).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		// Every renderer of the stand-in's scene starts with a blank material of its own.
		private Material current = new Material();

		public bool enabled { get; set; } = true;

		public Material sharedMaterial { get { return current; } }

		/// <summary>On first access the shared material is replaced by this renderer's own copy; later accesses return that copy.</summary>
		public Material material {
			get {
				if(current != null && current.instanceOwner != this) {
					Material copy = new Material(current);
					copy.name = current.name + " (Instance)";
					copy.instanceOwner = this;
					current = copy;
				}
				return current;
			}
			set { current = value; }
		}
	}

	public class SpriteRenderer : Renderer
	{
		public Color color { get; set; } = Color.white;
	}

	public class Material : Object
	{
		// The renderer whose Renderer.material made this copy.
		internal Renderer instanceOwner;

		private readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		private readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		private readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		private readonly Dictionary<string, Vector2> textureScales = new Dictionary<string, Vector2>();
		private readonly Dictionary<string, Vector2> textureOffsets = new Dictionary<string, Vector2>();

		public Material() {}

		public Material(Material source)
		{
			name = source.name;
			shader = source.shader;
			CopyPropertiesFromMaterial(source);
		}

		public Shader shader { get; set; }

		public Color color {
			get { Color c; return colors.TryGetValue("_Color", out c) ? c : Color.white; }
			set { colors["_Color"] = value; }
		}

		public Texture mainTexture {
			get { Texture t; return textures.TryGetValue("_MainTex", out t) ? t : null; }
			set { textures["_MainTex"] = value; }
		}

		public Vector2 mainTextureScale {
			get { Vector2 s; return textureScales.TryGetValue("_MainTex", out s) ? s : Vector2.one; }
			set { textureScales["_MainTex"] = value; }
		}

		public Vector2 mainTextureOffset {
			get { Vector2 o; return textureOffsets.TryGetValue("_MainTex", out o) ? o : Vector2.zero; }
			set { textureOffsets["_MainTex"] = value; }
		}

		public void SetFloat(string name, float value) { floats[name] = value; }

		public void CopyPropertiesFromMaterial(Material mat)
		{
			Copy(mat.colors, colors);
			Copy(mat.floats, floats);
			Copy(mat.textures, textures);
			Copy(mat.textureScales, textureScales);
			Copy(mat.textureOffsets, textureOffsets);
		}

		private static void Copy<T>(Dictionary<string, T> from, Dictionary<string, T> to)
		{
			to.Clear();
			foreach(KeyValuePair<string, T> p in from) {
				to[p.Key] = p.Value;
			}
		}
	}

	public class Shader : Object
	{
		/// <summary>A blank shader with that name.</summary>
		public static Shader Find(string name)
		{
			Shader shader = new Shader();
			shader.name = name;
			return shader;
		}
	}

	public class Texture : Object {}

	public class Texture2D : Texture
	{
		// A 1x1 transparent PNG: what a texture that was never loaded encodes to.
		private static readonly byte[] blankPng = {
			0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A, 0x00, 0x00, 0x00, 0x0D, 0x49, 0x48, 0x44, 0x52,
			0x00, 0x00, 0x00, 0x01, 0x00, 0x00, 0x00, 0x01, 0x08, 0x06, 0x00, 0x00, 0x00, 0x1F, 0x15, 0xC4,
			0x89, 0x00, 0x00, 0x00, 0x0B, 0x49, 0x44, 0x41, 0x54, 0x78, 0x9C, 0x63, 0x60, 0x00, 0x02, 0x00,
			0x00, 0x05, 0x00, 0x01, 0x7A, 0x5E, 0xAB, 0x3F, 0x00, 0x00, 0x00, 0x00, 0x49, 0x45, 0x4E, 0x44,
			0xAE, 0x42, 0x60, 0x82
		};

		// The image file last loaded; the stand-in keeps it without decoding it.
		private byte[] image;

		public Texture2D() {}

		public Texture2D(int width, int height) {}

		public bool LoadImage(byte[] data)
		{
			if(data == null || data.Length == 0) {
				return false;
			}
			image = (byte[])data.Clone();
			return true;
		}

		public byte[] EncodeToPNG() { return (byte[])(image ?? blankPng).Clone(); }

		public void Apply(bool updateMipmaps) {}
	}

	public class Mesh : Object {}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh { get; set; }
	}

	public enum TextAnchor
	{
		UpperLeft,
		UpperCenter,
		UpperRight,
		MiddleLeft,
		MiddleCenter,
		MiddleRight,
		LowerLeft,
		LowerCenter,
		LowerRight
	}

	public class TextMesh : Component
	{
		public string text { get; set; } = "";
		public TextAnchor anchor { get; set; } = TextAnchor.UpperLeft;
		public float characterSize { get; set; } = 1f;
		public Color color { get; set; } = Color.white;
	}

	public class Camera : Behaviour
	{
		// Draws nothing.
		public void Render() {}

		/// <summary>
		/// The stand-in's mapping: an orthographic view along the camera's forward, 5 world units
		/// from the centre to the top edge, the width from Screen's aspect; z is the distance in
		/// front of the camera.
		/// </summary>
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float halfHeight = 5f;
			float halfWidth = halfHeight * Screen.width / Screen.height;
			Vector3 local = new Vector3((position.x / Screen.width * 2f - 1f) * halfWidth,
				(position.y / Screen.height * 2f - 1f) * halfHeight, position.z);
			return transform.position + transform.rotation * local;
		}

		// No geometry: Physics.Raycast answers with the collider the host put under the pointer.
		public Ray ScreenPointToRay(Vector3 position) { return new Ray(); }
	}

	public class Light : Behaviour {}
}

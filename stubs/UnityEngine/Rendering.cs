// Stand-in for Unity's renderers, materials, textures, meshes and particle systems: data holders that draw nothing.
using System.Collections.Generic;

namespace UnityEngine {
	public class Shader : Object {
		/// <summary>
		/// Any name gives a new Shader here, including one that does not exist, unlike Unity, which
		/// gives null when it cannot find the shader.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Texture : Object {
		public int width, height;
	}

	public class Texture2D : Texture {
		public Texture2D(int width, int height) { this.width = width; this.height = height; }

		/// <summary>
		/// This stub keeps no pixel data, so this gives width × height colors that are all zero.
		/// Unity returns the texture's stored pixels.
		/// </summary>
		public Color[] GetPixels() { return new Color[width * height]; }
	}

	public class Material : Object {
		public Shader shader;
		public Color color = Color.white;
		public Texture mainTexture;
		public Vector2 mainTextureOffset = Vector2.zero;
		Dictionary<string, float> floats = new Dictionary<string, float>();
		Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

		public Material(Shader shader) { this.shader = shader; }

		public Material(Material source) {
			name = source.name;
			shader = source.shader;
			color = source.color;
			mainTexture = source.mainTexture;
			mainTextureOffset = source.mainTextureOffset;
			floats = new Dictionary<string, float>(source.floats);
			textures = new Dictionary<string, Texture>(source.textures);
		}

		public void SetFloat(string propertyName, float value) { floats[propertyName] = value; }

		public void SetTexture(string propertyName, Texture texture) {
			if (propertyName == "_MainTex") mainTexture = texture; else textures[propertyName] = texture;
		}

		public Texture GetTexture(string propertyName) {
			return propertyName == "_MainTex" ? mainTexture : textures.TryGetValue(propertyName, out Texture t) ? t : null;
		}

		internal override Object CloneAsset() { return new Material(this); }
	}

	public class Mesh : Object {
		Vector3[] verts = new Vector3[0], norms = new Vector3[0];
		Vector2[] uvs = new Vector2[0];
		Color[] cols = new Color[0];
		int[] tris = new int[0];

		public Bounds bounds;

		// Like Unity, the getters hand out copies.
		public Vector3[] vertices { get { return (Vector3[])verts.Clone(); } set { verts = (Vector3[])value.Clone(); } }
		public Vector3[] normals { get { return (Vector3[])norms.Clone(); } set { norms = (Vector3[])value.Clone(); } }
		public Vector2[] uv { get { return (Vector2[])uvs.Clone(); } set { uvs = (Vector2[])value.Clone(); } }
		public Color[] colors { get { return (Color[])cols.Clone(); } set { cols = (Color[])value.Clone(); } }
		public int[] triangles { get { return (int[])tris.Clone(); } set { tris = (int[])value.Clone(); } }

		public void Clear() {
			verts = new Vector3[0]; norms = new Vector3[0]; uvs = new Vector2[0]; cols = new Color[0]; tris = new int[0];
		}
	}

	public class MeshFilter : Component {
		public Mesh sharedMesh;
		bool ownMesh;

		// Like Unity, the first read of mesh gives this filter its own copy of a shared mesh.
		public Mesh mesh {
			get {
				if (!ownMesh && sharedMesh != null) { sharedMesh = (Mesh)Instantiate(sharedMesh); }
				else if (sharedMesh == null) sharedMesh = new Mesh();
				ownMesh = true;
				return sharedMesh;
			}
			set { sharedMesh = value; ownMesh = true; }
		}

		internal override void AfterClone() { ownMesh = false; }
	}

	public class Renderer : Component {
		public bool enabled = true;
		public Material sharedMaterial;
		/// <summary>
		/// Nothing here computes this from a mesh or the transform, so it only holds what is
		/// assigned. In Unity it is the world-space box around what the renderer draws.
		/// </summary>
		public Bounds bounds;
		bool ownMaterial;

		// Like Unity, the first read of material gives this renderer its own copy.
		public Material material {
			get {
				if (!ownMaterial && sharedMaterial != null) {
					sharedMaterial = new Material(sharedMaterial) { name = sharedMaterial.name + " (Instance)" };
					ownMaterial = true;
				}
				return sharedMaterial;
			}
			set { sharedMaterial = value; ownMaterial = true; }
		}

		internal override void AfterClone() { ownMaterial = false; }
	}

	public class MeshRenderer : Renderer { }

	public class ParticleSystem : Component {
		/// <summary>
		/// This is only a flag, and no particles are ever made. In Unity, turning it off stops the
		/// system emitting.
		/// </summary>
		public bool enableEmission = true;
	}

	public class ParticleSystemRenderer : Renderer { }
}

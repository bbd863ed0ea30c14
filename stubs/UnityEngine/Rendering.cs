// Stand-in for the Unity engine (not available here): cameras, renderers, meshes, materials and textures hold their data;
// CombineMeshes concatenates, PackTextures lays out rects; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public bool orthographic;
		public float orthographicSize = 5f;
		public int cullingMask = -1;

		public float aspect { get { return (float)Screen.width / Screen.height; } }

		/// <summary>The first enabled active camera tagged "MainCamera".</summary>
		public static Camera main
		{
			get
			{
				foreach (Camera c in Object.FindObjectsOfType<Camera>())
					if (c.enabled && c.CompareTag("MainCamera")) return c;
				return null;
			}
		}

		public static Camera[] allCameras
		{
			get { return Array.FindAll(Object.FindObjectsOfType<Camera>(), c => c.enabled); }
		}

		float HalfHeightAt(float distance)
		{
			return orthographic ? orthographicSize : distance * (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
		}

		/// <summary>Viewport (0..1, 0..1, distance in front of the camera) of a world point.</summary>
		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 local = transform.InverseTransformPoint(p);
			float d = orthographic ? 1f : Math.Max(local.z, 1e-4f);
			float h = HalfHeightAt(d);
			return new Vector3(0.5f + local.x / (2f * h * aspect), 0.5f + local.y / (2f * h), local.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			float d = orthographic ? 1f : v.z;
			float h = HalfHeightAt(d);
			return transform.TransformPoint(new Vector3((v.x - 0.5f) * 2f * h * aspect, (v.y - 0.5f) * 2f * h, v.z));
		}
	}

	public class Shader : Object
	{
		/// <summary>
		/// Any name gives a new shader here, unlike Unity, where Shader.Find returns null for a
		/// shader it cannot find.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public enum TextureFormat { RGBA32 = 4, DXT1 = 10 }

	public class Texture2D : Texture
	{
		public TextureFormat format = TextureFormat.RGBA32;

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}

		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { this.format = format; }

		/// <summary>Packs the textures side by side in rows into this atlas and returns each one's rect (0..1 uv).</summary>
		public Rect[] PackTextures(Texture2D[] textures, int padding) { return PackTextures(textures, padding, 2048); }

		/// <summary>
		/// Only the layout is computed: no pixels are copied, the height is not limited and nothing
		/// is scaled down to fit maximumAtlasSize as Unity does, and the atlas takes the used
		/// extent, e.g. two 4x4 textures with padding 2 give a 10x4 atlas with rects at x 0 and
		/// 0.6, each 0.4 wide.
		/// </summary>
		public Rect[] PackTextures(Texture2D[] textures, int padding, int maximumAtlasSize)
		{
			int x = 0, y = 0, rowHeight = 0, wide = 0;
			List<(int x, int y, int w, int h)> placed = new List<(int, int, int, int)>();
			foreach (Texture2D t in textures)
			{
				int w = t == null ? 0 : t.width, h = t == null ? 0 : t.height;
				if (x > 0 && x + w > maximumAtlasSize)
				{
					x = 0;
					y += rowHeight + padding;
					rowHeight = 0;
				}
				placed.Add((x, y, w, h));
				x += w + padding;
				wide = Math.Max(wide, x - padding);
				rowHeight = Math.Max(rowHeight, h);
			}
			width = Math.Max(1, wide);
			height = Math.Max(1, y + rowHeight);
			Rect[] rects = new Rect[placed.Count];
			for (int i = 0; i < placed.Count; i++)
				rects[i] = new Rect((float)placed[i].x / width, (float)placed[i].y / height, (float)placed[i].w / width, (float)placed[i].h / height);
			return rects;
		}
	}

	public class Sprite : Object
	{
		public Texture2D texture;
		public Rect rect;
		public Vector2 pivot;

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
		{
			return new Sprite { texture = texture, rect = rect, pivot = pivot, name = texture == null ? "" : texture.name };
		}
	}

	public class Material : Object
	{
		public Shader shader;
		public Texture mainTexture;
		public Color color = Color.white;

		public Material(Shader shader) { this.shader = shader; name = shader == null ? "" : shader.name; }
	}

	public class Renderer : Component
	{
		Material[] _materials = new Material[0];

		/// <summary>
		/// The getter gives the shared material itself, so material and sharedMaterial are the same
		/// object; in Unity, reading material makes a copy for this renderer.
		/// </summary>
		public Material material
		{
			get { return _materials.Length > 0 ? _materials[0] : null; }
			set { _materials = value == null ? new Material[0] : new[] { value }; }
		}

		public Material sharedMaterial
		{
			get { return material; }
			set { material = value; }
		}
	}

	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh;
		public Transform[] bones = new Transform[0];
	}

	public struct BoneWeight
	{
		public int boneIndex0, boneIndex1, boneIndex2, boneIndex3;
		public float weight0;
	}

	public struct CombineInstance
	{
		public Mesh mesh;
		public int subMeshIndex;
		public Matrix4x4 transform;
	}

	public class Mesh : Object
	{
		List<int[]> _subMeshes = new List<int[]> { new int[0] };

		/// <summary>
		/// The arrays are handed out as they are, so changing an element changes the mesh; Unity's
		/// vertices, uv, boneWeights and bindposes getters, and GetTriangles, return copies.
		/// </summary>
		public Vector3[] vertices = new Vector3[0];
		public Vector2[] uv = new Vector2[0];
		public BoneWeight[] boneWeights = new BoneWeight[0];
		public Matrix4x4[] bindposes = new Matrix4x4[0];
		public Bounds bounds;

		public int vertexCount { get { return vertices.Length; } }

		public int subMeshCount { get { return _subMeshes.Count; } }

		public int[] triangles
		{
			get
			{
				List<int> all = new List<int>();
				foreach (int[] s in _subMeshes) all.AddRange(s);
				return all.ToArray();
			}
			set
			{
				_subMeshes = new List<int[]> { value ?? new int[0] };
			}
		}

		public int[] GetTriangles(int submesh) { return _subMeshes[submesh]; }

		public void RecalculateBounds()
		{
			if (vertices.Length == 0) { bounds = new Bounds(); return; }
			Bounds b = new Bounds(vertices[0], Vector3.zero);
			foreach (Vector3 v in vertices) b.Encapsulate(v);
			bounds = b;
		}

		/// <summary>Concatenates the meshes' vertices (moved by each transform) and triangles; one submesh, or one per instance.</summary>
		public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes, bool useMatrices)
		{
			List<Vector3> verts = new List<Vector3>();
			List<Vector2> uvs = new List<Vector2>();
			List<int[]> subs = new List<int[]>();
			List<int> merged = new List<int>();
			foreach (CombineInstance ci in combine)
			{
				if (ci.mesh == null) continue;
				int offset = verts.Count;
				foreach (Vector3 v in ci.mesh.vertices) verts.Add(useMatrices ? ci.transform.MultiplyPoint3x4(v) : v);
				for (int i = 0; i < ci.mesh.vertices.Length; i++) uvs.Add(i < ci.mesh.uv.Length ? ci.mesh.uv[i] : Vector2.zero);
				int[] tris = ci.mesh.GetTriangles(Math.Min(ci.subMeshIndex, ci.mesh.subMeshCount - 1));
				int[] moved = new int[tris.Length];
				for (int i = 0; i < tris.Length; i++) moved[i] = tris[i] + offset;
				if (mergeSubMeshes) merged.AddRange(moved);
				else subs.Add(moved);
			}
			vertices = verts.ToArray();
			uv = uvs.ToArray();
			_subMeshes = mergeSubMeshes ? new List<int[]> { merged.ToArray() } : (subs.Count > 0 ? subs : new List<int[]> { new int[0] });
			RecalculateBounds();
		}
	}
}

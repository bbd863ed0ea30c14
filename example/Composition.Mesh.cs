using UnityEngine;

/// <summary>The lobby characters' parts: a skeleton and a few skinned parts that SkinnedMeshCombiner merges at Start.</summary>
public static partial class Composition
{
	static readonly string[] BoneNames = { "Hips", "Spine", "Head", "Arm_L", "Arm_R" };

	/// <summary>Each part: its name, its bones (indices into BoneNames) and its texture's size (0: no texture).</summary>
	static readonly (string name, int[] bones, int size)[] Parts =
	{
		("Body", new[] { 0, 1 }, 64), ("Head", new[] { 2 }, 0), ("Arms", new[] { 3, 4, 1 }, 32),
	};

	static void SkinnedParts(GameObject character)
	{
		Transform[] bones = new Transform[BoneNames.Length];
		Transform parent = Obj("Armature", character).transform;
		for (int i = 0; i < bones.Length; i++)
		{
			bones[i] = Obj(BoneNames[i], parent.gameObject).transform;
			bones[i].localPosition = new Vector3(0f, 0.2f * i, 0f);
			if (i < 2) parent = bones[i];
		}
		foreach ((string name, int[] boneIds, int size) in Parts)
		{
			SkinnedMeshRenderer smr = Add<SkinnedMeshRenderer>(name, character);
			smr.bones = System.Array.ConvertAll(boneIds, b => bones[b]);
			smr.sharedMesh = Quad(name, boneIds.Length);
			smr.material = new Material(Shader.Find("Diffuse")) { mainTexture = size == 0 ? null : new Texture2D(size, size) { name = name } };
		}
		character.AddComponent<SkinnedMeshCombiner>();
	}

	/// <summary>A quad (4 vertices, 2 triangles), its corners weighted to the part's bones in turn.</summary>
	static Mesh Quad(string name, int boneCount)
	{
		Mesh mesh = new Mesh { name = name };
		mesh.vertices = new[] { new Vector3(0, 0, 0), new Vector3(1, 0, 0), new Vector3(0, 1, 0), new Vector3(1, 1, 0) };
		mesh.uv = new[] { new Vector2(0, 0), new Vector2(1, 0), new Vector2(0, 1), new Vector2(1, 1) };
		mesh.triangles = new[] { 0, 2, 1, 2, 3, 1 };
		mesh.boneWeights = new BoneWeight[4];
		for (int i = 0; i < 4; i++) mesh.boneWeights[i] = new BoneWeight { boneIndex0 = i % boneCount, weight0 = 1f };
		return mesh;
	}
}

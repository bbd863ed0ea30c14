using UnityEngine;
using System.Collections.Generic;

public class SkinnedMeshCombiner : MonoBehaviour
{
	// Use this for initialization
	void Start()
	{
		
		SkinnedMeshRenderer[] meshFilters = GetComponentsInChildren<SkinnedMeshRenderer>();
		
		List<Transform> bones = new List<Transform>();
		List<BoneWeight> boneWeights = new List<BoneWeight>();
		List<CombineInstance> combines = new List<CombineInstance>();
		
		List<UnityEngine.Texture2D> textures = new List<Texture2D>();
		
		int totalCount = 0;
		foreach(SkinnedMeshRenderer smr in meshFilters)
		{
			totalCount += smr.sharedMesh.subMeshCount;
		}
		
		// Sized by submesh total, but filled one entry per renderer, so it works only while each
		// renderer has one submesh.
		int[] vertsPerTex = new int[totalCount];
		
		int boneOffset = 0;
		for (var i = 0; i< meshFilters.Length;i++) 
		{
			SkinnedMeshRenderer smr  = meshFilters[i];
			BoneWeight[] meshBoneWeight = smr.sharedMesh.boneWeights;
			
			//Copy bone weights
			foreach(BoneWeight weight in meshBoneWeight)
			{
				BoneWeight bw = weight;
				// Bone indices are shifted by the bones gathered so far, so they point into the
				// shared bones list built below.
				bw.boneIndex0 += boneOffset;
				bw.boneIndex1 += boneOffset;
				bw.boneIndex2 += boneOffset;
				bw.boneIndex3 += boneOffset;
				
				boneWeights.Add(bw);
			}
			
			boneOffset += smr.bones.Length;
			
			//COLLECT BONES
			Transform[] meshBones = smr.bones;
			foreach(Transform bone in meshBones)
			{
				bones.Add(bone);
			}
			//COLLECT TEXTURE DATA ASSUMING ONE TEXTURE PER MESH
			if(smr.material.mainTexture != null)
			{
				textures.Add(smr.renderer.material.mainTexture as Texture2D);
			}
			else
			{
				// A mesh without a texture still takes its own atlas rect, so the rects stay in step with vertsPerTex.
				textures.Add(new Texture2D(1, 1));
			}
			//TEXTURE ATLASING REQUIRE UNWRAPPED MODELS
			//INBUILD UNITY TOOLS ARE UNREALIABLE FOR COMPLEX MODELS
			//ALTERNATIVELY CAN CREATE UNWRAPPED ART FOR TEXTURING
			//USE ATLAS GENERATOR SCRIPT
			
			//COLLECT MESH COMBINE INSTANCE
			var ci = new CombineInstance();
			ci.mesh = smr.sharedMesh;
			
			vertsPerTex[i] = ci.mesh.vertexCount;	// 텐스쳐 당 버텍스 값 갯수를 얻음!
			
			ci.transform = transform.worldToLocalMatrix * smr.transform.localToWorldMatrix;
			combines.Add(ci);
			
			//DELETE OBJECT ..wait you might want to reuse for computation
			Destroy(smr.gameObject);
			
		}
		//REGROUP BONES
		List<Matrix4x4> bindposes = new List<Matrix4x4>();
		//Allow for reposition of skinned mesh
		for (int i = 0; i < bones.Count; i++)
		{
			// The bind pose is taken from the bones' current world pose relative to this object,
			// so the merged mesh must be built while the character is in its bind pose.
			bindposes.Add(bones[i].worldToLocalMatrix * transform.localToWorldMatrix);
		}
		
		
		//CREATE NEW AUGMENTED MESH RENDERER COMBINE MESH AND ASSIGN BONE MATRIXES
		SkinnedMeshRenderer r = gameObject.AddComponent<SkinnedMeshRenderer>();
		r.sharedMesh = new Mesh();
		
		//공통 텍스쳐 머팅리얼 사용시 다시 CombineMesh를 하기 때문에 아래와 같이 사용해야 됨!
		r.sharedMesh.CombineMeshes(combines.ToArray(),true,true);	// 적용된 텍스쳐는 공통적용, UV좌표의 분리가 되어 있지 않음..

		//UNPACK TEXTURES IN AN ATLAS
		//MUST BE A PROPERLY UNWRAPPED OR SPECIALLY CREATED TEXTURE SHEET
		//
		//ATLASING TOOLS BUILD IN UNITY FOR GENERAL USE CASE IS TOO UNRELIABLE
		//USE SEPARATE ATLASING TOOL SCRIPT
		Texture2D skinnedMeshAtlas = new Texture2D(128, 128); //TEMP SIZE WILL BE REPLACE WITH PACKTEXTURE CALL
		Rect[] uvs = skinnedMeshAtlas.PackTextures(textures.ToArray(), 0);	// 공통 텍스쳐 머팅리얼 사용시 UV 좌표가 중첩되서 사용됨!!
		
		//REMAP UV COORDS
		Vector2[] atlasUVs = r.sharedMesh.uv;	// UV 좌표 얻음!
		Vector2[] reMappedUVs = new Vector2[atlasUVs.Length];	// 제할당한 UV 좌표 수!
		
		int p = 0;  //TEXTURE POSITION
		int o = 0; //VERTEX OFFSET
		//vertsPerTex 각 텍스쳐별 사용하는 버텍스 좌표 수가 다르게 나옴!!
		for (int u =0; u < reMappedUVs.Length;u++)
		{			
			// Each UV is scaled into its texture's atlas rect: u = 0.5 in a rect from 0.25 to 0.5
			// becomes 0.375.
			reMappedUVs[u].x = Mathf.Lerp( uvs[p].xMin, uvs[p].xMax, atlasUVs[u].x );
			reMappedUVs[u].y = Mathf.Lerp( uvs[p].yMin, uvs[p].yMax, atlasUVs[u].y );
			
			//MOVE UV TO NEXT TEXTURE
			if(u + 1 >= vertsPerTex[p] + o)  // 버텍스 수 만큼 돌면 넘어간다.		-> vertsPerTex 2, 1 개씩.. ( 1,1,1)
			{
				o += vertsPerTex[p];
				p++;
			}
		}
		Material skinnedMeshMaterial = new Material(Shader.Find("Diffuse"));

		skinnedMeshMaterial.mainTexture = skinnedMeshAtlas;
		r.sharedMesh.uv = reMappedUVs;
		r.sharedMaterial = skinnedMeshMaterial;	// 적용된 텍스쳐는 공통적용, UV좌표의 분리가 되어 있지 않음..
		
		//COMBINE BONES
		r.bones = bones.ToArray();
		// The bone weights follow the combined vertex order, so their count must match the merged
		// mesh's vertex count.
		r.sharedMesh.boneWeights = boneWeights.ToArray();
		r.sharedMesh.bindposes = bindposes.ToArray();
		r.sharedMesh.RecalculateBounds();
	}
}

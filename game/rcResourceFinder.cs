using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Finds the assets an instantiated object hierarchy draws with (materials, their textures, NGUI
/// textures, meshes) so they can be unloaded together once the object is destroyed, rather than
/// waiting for a full unload of unused assets.
/// </summary>
public class rcResourceFinder
{
	/// <summary>
	/// The assets found under one object, each once.
	/// </summary>
	public class FoundResources
	{
		public List<Material> m_Materials = new List<Material>();
		public List<Texture> m_Textures = new List<Texture>();
		public List<Mesh> m_Meshes = new List<Mesh>();
	}

	/// <summary>
	/// Collects the assets used by zRoot and everything below it, active or not.
	/// </summary>
	public static void FindAllResources(out FoundResources zFound, GameObject zRoot)
	{
		zFound = new FoundResources();
		if (zRoot == null)
		{
			return;
		}

		Renderer[] renderers = zRoot.GetComponentsInChildren<Renderer>(true);
		for (int i = 0; i < renderers.Length; i++)
		{
			Material[] materials = renderers[i].sharedMaterials;
			if (materials == null)
			{
				continue;
			}
			for (int j = 0; j < materials.Length; j++)
			{
				addMaterial(zFound, materials[j]);
			}
		}

		UITexture[] uiTextures = zRoot.GetComponentsInChildren<UITexture>(true);
		for (int i = 0; i < uiTextures.Length; i++)
		{
			addMaterial(zFound, uiTextures[i].material);
			addUnique(zFound.m_Textures, uiTextures[i].mainTexture);
		}

		MeshFilter[] filters = zRoot.GetComponentsInChildren<MeshFilter>(true);
		for (int i = 0; i < filters.Length; i++)
		{
			addUnique(zFound.m_Meshes, filters[i].sharedMesh);
		}
	}

	/// <summary>
	/// Unloads every asset found by FindAllResources and empties the lists. Call it after the
	/// object itself has been destroyed.
	/// </summary>
	public static void DestroyResources(ref FoundResources zFound)
	{
		if (zFound == null)
		{
			return;
		}
		for (int i = 0; i < zFound.m_Textures.Count; i++)
		{
			if (zFound.m_Textures[i] != null)
			{
				Resources.UnloadAsset(zFound.m_Textures[i]);
			}
		}
		for (int i = 0; i < zFound.m_Meshes.Count; i++)
		{
			if (zFound.m_Meshes[i] != null)
			{
				Resources.UnloadAsset(zFound.m_Meshes[i]);
			}
		}
		for (int i = 0; i < zFound.m_Materials.Count; i++)
		{
			if (zFound.m_Materials[i] != null)
			{
				Resources.UnloadAsset(zFound.m_Materials[i]);
			}
		}
		zFound.m_Textures.Clear();
		zFound.m_Meshes.Clear();
		zFound.m_Materials.Clear();
	}

	private static void addMaterial(FoundResources zFound, Material zMaterial)
	{
		if (zMaterial == null)
		{
			return;
		}
		addUnique(zFound.m_Materials, zMaterial);
		addUnique(zFound.m_Textures, zMaterial.mainTexture);
	}

	private static void addUnique<T>(List<T> zList, T zItem) where T : Object
	{
		if (zItem != null && !zList.Contains(zItem))
		{
			zList.Add(zItem);
		}
	}
}

using UnityEngine;

/// <summary>
/// Loads the game's assets from Resources, one folder per kind: views from Prefabs/View/, game
/// objects from Prefabs/Game/, particles from Prefabs/Particle/, sprites from Sprites/ and
/// materials from Materials/.
/// </summary>
public static class AssetUtils {
	public const string ViewPath = "Prefabs/View/";
	public const string GamePath = "Prefabs/Game/";
	public const string ParticlePath = "Prefabs/Particle/";
	public const string SpritePath = "Sprites/";
	public const string MaterialPath = "Materials/";

	/// <summary>
	/// Returns the view prefab; with a parent, an instance of it under that parent.
	/// </summary>
	public static GameObject GetView (string name, Transform parent = null, bool cache = true) {
		return Get (ViewPath + name, parent);
	}

	public static GameObject GetPrefabView (string name, bool cache = true) {
		return Get (ViewPath + name, null);
	}

	public static GameObject GetGame (string name, Transform parent = null) {
		return Get (GamePath + name, parent);
	}

	public static GameObject GetParticle (string name) {
		return Get (ParticlePath + name, null);
	}

	public static Sprite GetSprite (string name, string atlas = null) {
		return Resources.Load<Sprite> (SpritePath + name);
	}

	public static Material GetMaterial (string name) {
		return Resources.Load<Material> (MaterialPath + name);
	}

	/// <summary>
	/// Instantiates the prefab under the parent, keeping its local placement; a sibling index of
	/// -1 leaves it last.
	/// </summary>
	public static GameObject AddViewByPrefab (GameObject prefab, GameObject parent, int siblingIndex = -1) {
		GameObject go = Object.Instantiate (prefab, parent.transform, false);
		go.name = prefab.name;
		if (siblingIndex >= 0) {
			go.transform.SetSiblingIndex (siblingIndex);
		}
		return go;
	}

	private static GameObject Get (string path, Transform parent) {
		GameObject prefab = Resources.Load<GameObject> (path);
		if (prefab == null) {
			Debug.LogError ("AssetUtils: no prefab at " + path);
			return null;
		}
		return parent == null ? prefab : Object.Instantiate (prefab, parent, false);
	}
}

using System.Collections.Generic;
using System.IO;
using UnityEngine;

// Assets from Resources, else from the asset bundles in the user's folder
public static class BundleCache
{
	// Bundles opened so far, kept open
	private static Dictionary<string, AssetBundle> bundles = new Dictionary<string, AssetBundle>();

	private static AssetBundle GetBundle(string bundle)
	{
		// A bundle that fails to open is not cached, so the next call tries the file again.
		if (!bundles.ContainsKey(bundle))
		{
			AssetBundle opened = AssetBundle.LoadFromFile(Path.Combine(Application.persistentDataPath, bundle));
			if (opened == null)
			{
				return null;
			}
			bundles.Add(bundle, opened);
		}
		return bundles[bundle];
	}

	public static Object LoadFromResourcesOrBundle(string path, string name, string bundle)
	{
		Object asset = Resources.Load(path + "/" + name);
		// Resources wins. The bundle is opened only when Resources has nothing at path/name.
		if (asset == null && GetBundle(bundle) != null)
		{
			asset = GetBundle(bundle).LoadAsset(name);
		}
		return asset;
	}

	public static AssetBundleRequest LoadFromBundleAsync(string path, string name, string bundle)
	{
		AssetBundle opened = GetBundle(bundle);
		// Null when the bundle can't be opened, so callers must check.
		return opened != null ? opened.LoadAssetAsync(name) : null;
	}
}

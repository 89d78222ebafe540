/*
 * Keeps a process-wide map from a URL or map key to its AFAssetBundle entry, created lazily as a
 * singleton. Removing or clearing entries also unloads their bundles with Unload(false), so assets
 * already taken from them stay loaded.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

class AssetManager
{
    static AssetManager _assetManager;
    Dictionary<string, AFAssetBundle> _assetBundleDictionary = new Dictionary<string, AFAssetBundle>();
    AssetManager()
    {

    }

    public static AssetManager Instance()
    {
        if (_assetManager == null)
        {
            _assetManager = new AssetManager();
        }
        return _assetManager;
    }

    public AFAssetBundle Add( string url, AFAssetBundle assetBundle )
    {
        // Dictionary.Add throws ArgumentException on a duplicate key, so callers check Has or Del
        // first.
        _assetBundleDictionary.Add( url, assetBundle );
        return assetBundle;
    }

    public bool Del( string url )
    {
        if ( Has( url ) )
        {
            Remove( url );
            return true;
        }
        return false;
    }

    void Remove( string url )
    {
        var value = Get( url );
        if ( value.assetBundle != null )
        {
            value.assetBundle.Unload( false );
        }
        _assetBundleDictionary.Remove( url );
    }

    public AFAssetBundle Get( string url )
    {
        // Throws KeyNotFoundException for an unknown key; Has guards it.
        return _assetBundleDictionary[url];
    }

    public void Set( string url, AFAssetBundle assetBundle )
    {
        // Unlike Add, this replaces an existing entry silently, and the old bundle is not
        // unloaded.
        _assetBundleDictionary[url] = assetBundle;
    }

    public bool Has( string url )
    {
        return _assetBundleDictionary.ContainsKey( url );
    }

    public void ClearAll()
    {
        foreach ( var item in _assetBundleDictionary.Values )
        {
            if ( item.assetBundle != null )
            {
                item.assetBundle.Unload( false );
            }
        }
        _assetBundleDictionary.Clear();
    }

    /// <summary>
    /// Unloads bundles of the given type whose key contains mapName, and keeps their entries with a
    /// null bundle. The default empty mapName matches every key of that type.
    /// </summary>
    public void UnloadByTypeAndKeyword( TaskType type, string mapName = "" )
    {
        foreach ( var item in _assetBundleDictionary.Where( kvp => kvp.Value.taskType == type && kvp.Key.Contains( mapName ) ).ToList() )//解决 在枚举时 无法修改当前集合 的问题。
        {
            if ( item.Value.assetBundle != null )
            {
                item.Value.assetBundle.Unload( false );
                item.Value.assetBundle = null;
            }
        }
    }
}

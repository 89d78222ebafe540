using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>Services with no caller in the code (B31-B33): called here as the code that is implied would.</summary>
public class ServicesTests
{
    static string Url(string path) { return "http://" + config.serveripaddr + "/" + path; }

    // UIMsgReceive.Awake binds _addJob/_clearJob to AF_Recieve's AfAssetLoader; nothing in the code calls them yet.
    static void Job(string field, object arg)
    {
        var d = typeof(UIMsgReceive).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Global.uiMsgReceive);
        ((Delegate)d).DynamicInvoke(arg);
    }

    static MapCube Tile(string name)
    {
        var go = new GameObject(name);
        go.AddComponent<Renderer>();
        var cube = go.AddComponent<MapCube>();
        cube.shader = Shader.Find("Unlit/Texture");
        return cube;
    }

    static AssetInfo MapJob(string path, string key, MapCube cube, Action<byte[]> saved)
    {
        var tile = new MapItemInfo(0, 0, 2, "tc") { mapManagerKey = key };
        return new AssetInfo(Url(path), (AssetInfo.loadAssetAndSave)((buf, prefab, p) =>
        {
            cube.SetTexture((Texture2D)prefab);
            saved(buf);
        }), tile) { tasktype = TaskType.MAP };
    }

    static Texture Shown(MapCube cube) { return cube.GetComponent<Renderer>().material.mainTexture; }

    [Fact]
    public void MapTileBundlesAreFetchedDecryptedAndHandedOn()
    {
        Play.Start(true);
        byte[] saved0 = null, saved1 = null, saved2 = null;
        MapCube a = Tile("tc_0_0"), b = Tile("tc_0_1"), c = Tile("tc_0_0 again");
        Job("_addJob", MapJob("asset/map/tc/0_0.unity3d", "tc_0_0", a, x => saved0 = x));
        Job("_addJob", MapJob("asset/map/tc/0_1.unity3d", "tc_0_1", b, x => saved1 = x));
        Play.Until(() => saved0 != null && saved1 != null);
        // the JPEG sizes sit past byte 1024, so the whole decryption rule is needed to read them
        Assert.Equal(48, Shown(a).width);
        Assert.Equal(32, Shown(a).height);
        Assert.Equal(16, Shown(b).height);
        Assert.Equal(File.ReadAllBytes(Path.Combine(Scene.DataFolder(), "www/asset/map/tc/0_0.unity3d")), saved0);

        Job("_addJob", MapJob("asset/map/tc/0_0.unity3d", "tc_0_0", c, x => saved2 = x));
        Job("_clearJob", TaskType.MAP);
        Assert.False(EngineLoop.RunUntil(() => saved2 != null, 1f));
    }

    [Fact]
    public void CarrierHtmlReplyIsAFailedLoadAndTheKeyLoadsAgain()
    {
        Play.Start(true);
        byte[] portal = null, tile = null;
        MapCube a = Tile("tc_1_0");
        Application.internetReachability = NetworkReachability.ReachableViaCarrierDataNetwork;
        try
        {
            Job("_addJob", MapJob("carrier.html", "tc_1_0", a, x => portal = x));
            Job("_addJob", MapJob("asset/map/tc/0_0.unity3d", "tc_1_0", a, x => tile = x));
            Play.Until(() => tile != null);
        }
        finally { Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork; }
        Assert.Null(portal);
        Assert.Equal(48, Shown(a).width);
    }

    [Fact]
    public void TextureFormatComesFromTheSdkOnceThenFromPlayerPrefs()
    {
        Play.Start(false);
        PlayerPrefs.DeleteKey("GPUInfo");
        Assert.Equal(GUIInfo.Support.ASTC, new GUIInfo().getSupportType());
        Assert.Contains("astc_ldr", PlayerPrefs.GetString("GPUInfo"));

        PlayerPrefs.SetString("GPUInfo", "GL_EXT_texture_compression_s3tc GL_AMD_compressed_ATC_texture");
        Assert.Equal(GUIInfo.Support.ATC, new GUIInfo().getSupportType());
        PlayerPrefs.SetString("GPUInfo", "GL_IMG_texture_compression_pvrtc GL_EXT_texture_compression_s3tc");
        Assert.Equal(GUIInfo.Support.PVRTC, new GUIInfo().getSupportType());
        PlayerPrefs.SetString("GPUInfo", "GL_OES_compressed_ETC1_RGB8_texture");
        Assert.Equal(GUIInfo.Support.RGB16, new GUIInfo().getSupportType());
        PlayerPrefs.SetString("GPUInfo", "");
        Assert.Equal(GUIInfo.Support.RGB16, new GUIInfo().getSupportType());
        PlayerPrefs.DeleteKey("GPUInfo");
    }

    static bool VersionsLoaded()
    {
        try { return FunctionVersion.getNewVersion("Wing") > 0 && FunctionVersion.getCachedVersion("Wing") >= 0; }
        catch (Exception) { return false; }
    }

    [Fact]
    public void NewFeatureFlagsCompareTheServersVersionsWithPlayerPrefs()
    {
        Play.Start(true);
        // what UIMsgReceive.Start copies from Global.serverRes (nothing in the code sets that yet)
        InterSource.StaticData.MAINURL = Url("");
        PlayerPrefs.DeleteKey("Wing");
        PlayerPrefs.DeleteKey("Medal");
        PlayerPrefs.SetInt("Mount", 3);
        new GameObject("FunctionVersion").AddComponent<FunctionVersion>();
        FunctionVersion.RequestNetVersion();
        Play.Until(VersionsLoaded);

        Assert.True(FunctionVersion.HasNew("Wing"));    // server 2 > apk 1
        Assert.False(FunctionVersion.HasNew("Medal"));  // server 1 = apk 1
        Assert.False(FunctionVersion.HasNew("Mount"));  // server 3 = seen 3
        FunctionVersion.UpdateVersion("Wing");
        Assert.False(FunctionVersion.HasNew("Wing"));
        Assert.Equal(2, PlayerPrefs.GetInt("Wing"));
        PlayerPrefs.DeleteKey("Wing");
        PlayerPrefs.DeleteKey("Mount");
    }
}

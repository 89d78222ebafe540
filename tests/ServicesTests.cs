/*
 * Checks the loading and start-up services by driving the running game and reaching private
 * members through reflection. The map-tile tests build AssetInfo jobs whose save callback puts the
 * loaded texture on a MapCube and records the raw bytes. They hand these jobs either to
 * UIMsgReceive's private job delegate or to a second AfAssetLoader, and watch which callbacks run.
 * FormatAtStart rebuilds the scene from chosen PlayerPrefs to read the texture format picked at
 * start. The version tests wait until a resource server is set and the feature versions answer
 * before comparing them.
 */
using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>Services the game starts: map tiles, the texture format, feature versions and the resource server.</summary>
public class ServicesTests
{
    /// <summary>
    /// Every server address the tests request or compare against is built from config.serveripaddr,
    /// so an empty path gives the root that MAINURL is expected to equal.
    /// </summary>
    static string Url(string path) { return "http://" + config.serveripaddr + "/" + path; }

    // UIMsgReceive.Awake binds _addJob/_clearJob to AF_Recieve's AfAssetLoader; nothing in the code calls them yet.
    static void Job(string field, object arg)
    {
        // GetField returns null if the private field is absent, and GetValue then throws, so the
        // test fails here instead of skipping the job; DynamicInvoke passes arg as the delegate's
        // single argument.
        var job = typeof(UIMsgReceive).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Global.uiMsgReceive);
        ((Delegate)job).DynamicInvoke(arg);
    }

    /// <summary>
    /// Gives the cube a Renderer and an unlit texture shader, so the texture SetTexture puts on it
    /// can be read back through Shown.
    /// </summary>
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
        // mapManagerKey is the key the asset manager tracks a load under; two jobs built with the
        // same key compete for it, which the failure tests depend on.
        var tile = new MapItemInfo(0, 0, 2, "tc") { mapManagerKey = key };
        return new AssetInfo(Url(path), (AssetInfo.loadAssetAndSave)((buf, prefab, p) =>
        {
            // The texture is set before saved runs, so once a test sees the bytes, the cube
            // already shows the texture.
            cube.SetTexture((Texture2D)prefab);
            saved(buf);
        }), tile) { tasktype = TaskType.MAP };
    }

    static Texture Shown(MapCube cube) { return cube.GetComponent<Renderer>().material.mainTexture; }

    static Texture OnMap(string key)
    {
        // Find returns null until the tile object exists under this path, so Play.Until can poll
        // this safely.
        var go = GameObject.Find("Game/otherPlayerParent/" + key);
        return go == null ? null : Shown(go.GetComponent<MapCube>());
    }

    //a load that an earlier test's scene left halfway would hold its key
    static void ClearLoads()
    {
        // AssetManager is looked up by name in the loader's assembly and reached through its
        // Instance method; a missing type or method throws during setup.
        var manager = typeof(AfAssetLoader).Assembly.GetType("AssetManager");
        manager.GetMethod("ClearAll").Invoke(manager.GetMethod("Instance").Invoke(null, null), null);
    }

    [Fact]
    public void EnteringAMapPutsItsDecryptedTilesOnItAndAMapWithoutBundlesGetsNone()
    {
        ClearLoads();
        InGame.Enter();
        Play.Until(() => OnMap("tc_1_1") != null);
        // the JPEG sizes sit past byte 1024, so the whole decryption rule is needed to read them
        Assert.Equal(48, OnMap("tc_0_0").width);
        Assert.Equal(32, OnMap("tc_0_0").height);
        Assert.Equal(16, OnMap("tc_0_1").height);

        // The server moves the player to another map at 20,30, and the logical X of 20 shows that
        // the move happened.
        Play.Server("map bqwc 比奇王城 20 30");
        Play.Until(() => DisplayMap.mTarget != null && DisplayMap.mTarget.mLogicPositionX == 20);
        // RunUntil returning false means no tile of the new map appeared within one second.
        Assert.False(EngineLoop.RunUntil(() => OnMap("bqwc_0_0") != null || OnMap("bqwc_1_1") != null, 1f));
        // The old map's tiles must also be gone.
        Assert.Null(OnMap("tc_0_0"));
    }

    [Fact]
    public void CarrierHtmlReplyIsAFailedLoadAndTheKeyLoadsAgain()
    {
        ClearLoads();
        Play.Start(true);
        byte[] portal = null, tile = null;
        MapCube cube = Tile("tc_1_0");
        // The reachability is restored in finally so later tests see a LAN connection even if this
        // one times out.
        Application.internetReachability = NetworkReachability.ReachableViaCarrierDataNetwork;
        try
        {
            // carrier.html answers with a page instead of a bundle, so its callback must never
            // run; the second job, which uses the same key, loads only if the failed load released
            // that key.
            Job("_addJob", MapJob("carrier.html", "tc_1_0", cube, x => portal = x));
            Job("_addJob", MapJob("asset/map/tc/0_0.unity3d", "tc_1_0", cube, x => tile = x));
            Play.Until(() => tile != null);
        }
        finally { Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork; }
        Assert.Null(portal);
        Assert.Equal(48, Shown(cube).width);
    }

    static bool Loading(string key)
    {
        var manager = typeof(AfAssetLoader).Assembly.GetType("AssetManager");
        // Has takes the key and reports whether a load under that key is still in flight.
        return (bool)manager.GetMethod("Has").Invoke(manager.GetMethod("Instance").Invoke(null, null), new object[] { key });
    }

    [Fact]
    public void AJobWaitingOnAKeyWhoseLoadFailsLoadsItItself()
    {
        ClearLoads();
        Play.Start(true);
        // Port 0 lets the OS choose a free port, which LocalEndpoint reports once Start has run.
        var silent = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
        silent.Start();//takes the connection and answers nothing until it stops
        byte[] tile = null;
        MapCube cube = Tile("tc_1_0");
        var stuck = MapJob("x", "tc_1_0", cube, x => { });
        // The path is replaced after MapJob so this job's request hangs on the silent listener.
        stuck.path = "http://127.0.0.1:" + ((System.Net.IPEndPoint)silent.LocalEndpoint).Port + "/x";
        Job("_addJob", stuck);
        // The key is now held by the hanging load, so the second loader's job has to wait on it.
        Play.Until(() => Loading("tc_1_0"));
        new GameObject("loader2").AddComponent<AfAssetLoader>().AddAssetJobs(MapJob("asset/map/tc/0_0.unity3d", "tc_1_0", cube, x => tile = x));
        Play.Do("wait 0.2");
        // Stopping the listener makes the held load fail; the waiting job must then load the key
        // itself and put the 48-wide tile on the cube.
        silent.Stop();
        Play.Until(() => tile != null);
        Assert.Equal(48, Shown(cube).width);
    }

    //the game's start, with the GL extensions an earlier run kept (none: the SDK's)
    static TextureFormat FormatAtStart(string gpuInfo)
    {
        EngineLoop.Reset();
        Scene.LoadSettings(true);
        // With null, no GPUInfo is seeded, so the extensions come from the SDK and are written to
        // PlayerPrefs, as the next assertion checks.
        if (gpuInfo != null) PlayerPrefs.SetString("GPUInfo", gpuInfo);
        Scene.Build();
        // A single step runs the game's start, which picks Global.TextureFormatMode.
        EngineLoop.Step();
        return Global.TextureFormatMode;
    }

    [Fact]
    public void TextureFormatIsChosenAtStartFromTheSdkOnceThenFromPlayerPrefs()
    {
        Assert.Equal(TextureFormat.ASTC_RGBA_8x8, FormatAtStart(null));
        Assert.Contains("astc_ldr", PlayerPrefs.GetString("GPUInfo"));
        // Traced cases: a list with s3tc and ATC gives ATC; pvrtc with s3tc gives PVRTC; ETC1
        // alone or an empty list falls back to RGBA4444.
        Assert.Equal(TextureFormat.ATC_RGBA8, FormatAtStart("GL_EXT_texture_compression_s3tc GL_AMD_compressed_ATC_texture"));
        Assert.Equal(TextureFormat.PVRTC_RGBA4, FormatAtStart("GL_IMG_texture_compression_pvrtc GL_EXT_texture_compression_s3tc"));
        Assert.Equal(TextureFormat.RGBA4444, FormatAtStart("GL_OES_compressed_ETC1_RGB8_texture"));
        Assert.Equal(TextureFormat.RGBA4444, FormatAtStart(""));
    }

    static bool VersionsLoaded()
    {
        // Before the versions arrive, the getters may throw; any exception counts as not loaded so
        // Play.Until keeps polling.
        try { return FunctionVersion.getNewVersion("Wing") > 0 && FunctionVersion.getCachedVersion("Wing") >= 0; }
        catch (Exception) { return false; }
    }

    [Fact]
    public void NewFeatureFlagsCompareTheServersVersionsWithPlayerPrefs()
    {
        Play.Start(true);
        // Clearing serverRes makes the wait below see a fresh choice of server rather than one
        // left by an earlier test.
        Global.serverRes = null;
        //the best server, once found, is the resource server, and the game asks it for the versions
        Play.Until(() => Global.serverRes != null && VersionsLoaded());
        Assert.Equal(Url(""), InterSource.StaticData.MAINURL);
        // Marks Mount version 3 as already seen by the player.
        PlayerPrefs.SetInt("Mount", 3);

        Assert.True(FunctionVersion.HasNew("Wing"));    // server 2 > apk 1
        Assert.False(FunctionVersion.HasNew("Medal"));  // server 1 = apk 1
        Assert.False(FunctionVersion.HasNew("Mount"));  // server 3 = seen 3
        // UpdateVersion stores the server's version 2 in PlayerPrefs, which turns HasNew false.
        FunctionVersion.UpdateVersion("Wing");
        Assert.False(FunctionVersion.HasNew("Wing"));
        Assert.Equal(2, PlayerPrefs.GetInt("Wing"));
    }

    [Fact]
    public void WithoutTheServerListTheDefaultServerGivesTheResourcesAndWithoutItsVersionsNothingIsNew()
    {
        // NewVerions holds the versions read from the server; setting it to null resets them.
        var versions = typeof(FunctionVersion).GetField("NewVerions", BindingFlags.NonPublic | BindingFlags.Static);
        Scene.LoadSettings(true);//what config reads
        string list = config.cdn_address_xml;
        // The list address points under closed/, so the server list cannot load and the default
        // server has to supply the resources.
        config.cdn_address_xml = Url("closed/serverlist.xml");
        try
        {
            versions.SetValue(null, null);
            Global.serverRes = null;
            Play.Start(true);
            Play.Until(() => Global.serverRes != null && VersionsLoaded());
        }
        finally { config.cdn_address_xml = list; }
        Assert.Equal(Url(""), InterSource.StaticData.MAINURL);

        versions.SetValue(null, null);//as at the game's first start
        // With the versions cleared and MAINURL under closed/, the request gets nothing, and
        // HasNew must answer false instead of throwing.
        InterSource.StaticData.MAINURL = Url("closed/");
        FunctionVersion.RequestNetVersion();
        Play.Do("wait 0.5");
        Assert.False(FunctionVersion.HasNew("Wing"));
    }
}

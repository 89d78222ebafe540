/*
 * Lists servers and logs into the chosen one. On enable, a coroutine downloads serverlist.json
 * from the configured address. On an error it only logs, and the old grid stays. Otherwise it
 * replaces the grid's children with one label per entry, named "server" plus its index, each wired
 * to call Choose here. Choose reads the index back from the name and records the id, area and name
 * for login and the map display. It then sets the auth address, key and game address, hides the
 * panel and only then calls EnterGame, so all of these are set before entering.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// 选服面板：从服务器取服务器列表，点选一个服后记下它并连接
/// </summary>
public class SelectServer : MonoBehaviour
{
    public UIGrid mGrid;
    private JsonData mServers;

    void OnEnable()
    {
        StartCoroutine(GetServerList());
    }

    IEnumerator GetServerList()
    {
        WWW www = new WWW("http://" + config.serveripaddr + "/server/serverlist.json");
        // The coroutine pauses here until the download finishes.
        yield return www;
        if (www.error != null)
        {
            Debug.Log(www.error);
            yield break;
        }
        foreach (Transform child in mGrid.transform)
        {
            child.gameObject.SetActive(false);//Destroy到帧末才生效：先隐藏，网格不再排它
            GameObject.Destroy(child.gameObject);
        }
        mServers = JsonMapper.ToObject(www.text);
        // The response must be a JSON array of server objects.
        for (int i = 0; i < mServers.Count; i++)
        {
            GameObject item = new GameObject("server" + i);
            item.transform.parent = mGrid.transform;
            item.AddComponent<UILabel>().text = mServers[i]["name"].ToString();
            UIButtonMessage button = item.AddComponent<UIButtonMessage>();
            button.target = gameObject;
            button.functionName = "Choose";
        }
        mGrid.Reposition();
    }

    void Choose(GameObject item)
    {
        // For example, "server12" minus the 6 letters of "server" leaves "12", which is entry 12.
        JsonData server = mServers[int.Parse(item.name.Substring("server".Length))];
        LoginController login = GameObject.Find("Login").GetComponent<LoginController>();
        login.mServerID = server["id"].ToString();
        DisplayMap.mGameArea = server["area"].ToString();
        DisplayMap.mServerName = server["name"].ToString();
        DisplayMap.mServerId = login.mServerID;
        GameObject.Find("AF_Recieve").GetComponent<Recieve>().OnChoosedServer();
        Global.server = "http://" + config.serveripaddr + "/server/auth.php";
        Global.serverkey = server["key"].ToString();
        IDictionary entry = server;//服务器可带自己的地址, 否则是本机设置的游戏服
        Global.serverIP = entry.Contains("ip") ? server["ip"].ToString() : Application.Settings["serverIp"];
        // int.Parse throws if the port, from the entry or the settings, is not numeric.
        Global.serverPort = int.Parse(entry.Contains("port") ? server["port"].ToString() : Application.Settings["gamePort"]);
        gameObject.SetActive(false);
        login.EnterGame();
    }
}

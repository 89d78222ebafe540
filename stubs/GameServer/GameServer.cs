// Stand-in for the game server: answers the client's TCP frames and serves its HTTP files from data/, on 127.0.0.1.
// Frames (as InterMsg.TLV.Tlv): int32 type, int32 length, UTF-8 JSON. State is loaded from data/server/*.json at start
// and changed in memory only. Typed commands on standard input push one message each to the connected client.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;

public static class GameServer
{
    // request types (client -> server)
    const int AUTH = 1, LIST_CHAR = 2, CREATE_CHAR = 3, DELETE_CHAR = 4, ENTER_GAME = 5, BAG_USE_ITEM = 6, USE_SKILL = 7,
        NPC_TALK = 8, ICON_TALK = 9, PLAYER_TALK = 10, NPC_BUY = 11, VCOIN_SHOP_LIST = 12, PICK_UP = 13, GET_VIPINFO = 14,
        REQ_TO_DRAW = 15, REQ_TO_BUY_VIP = 16, GEM_FUSION = 17, OPEN_MAIL = 18, COUNTDOWN_FINISH = 19, GET_ITEM_DESP = 20;
    // answer and push types (server -> client)
    const int A_AUTH = 101, A_CHAR_LIST = 102, A_DELETE_CHAR = 103, A_MAIN_CHAR = 104, A_ENTER_MAP = 105, A_ITEM_DEFS = 106,
        A_ITEMS = 107, A_GHOST = 108, A_BYE = 109, A_MOVE = 110, A_HP = 111, A_SET = 112, A_BUFF = 113, A_CHAT = 114,
        A_TALK = 115, A_ALERT = 116, A_VIP = 117, A_SHOP = 118, A_USE_SKILL = 119;
    const int A_TIP = 130;
    const int LOOK_PLAYER = 40, A_WINDOWS = 140, A_PLAYER_INFO = 141;
    const int A_SKILL = 170, A_BADGE = 171, A_KILLING = 172;
    const int A_OFFLINE = 180, A_SIHUO = 181, A_XSHD = 182, A_JIHUO = 183;
    const int A_HIT = 120, A_DIE = 121, A_RELIVE = 122, A_MODE = 123, A_EXIT = 124, A_SAFE = 125, A_TITLE = 126, A_NPC = 127, A_PATH = 128;
    const int A_IDLE = 190, A_TURN = 191, A_USE_SKILL_EX = 192, A_PK_STATE = 193, A_MOTION_CHANGE = 194, A_BACK_POS = 195,
        A_GOTO_OK = 196, A_ITEM_TALK = 197, A_MOUNT = 198, A_NAME_CHANGE = 199;
    const int VipPrice = 360, VipDays = 30;

    static string Data, Www;
    static JsonObject Account, Player, Map, Talk, Shop;
    static JsonArray ItemDefs;
    static JsonObject Me;          // the main character's ghost while in game
    static Dictionary<string, JsonObject> Ghosts;  // each character's ghost, by name
    static JsonArray Items;        // its items
    static Stream Client;          // the connected client (the last one)
    static readonly object Lock = new object();

    public static void Main(string[] args)
    {
        Console.OutputEncoding = Encoding.UTF8;
        Start();
        string line;
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
            if (line.Trim().Length > 0)
                try { Console.WriteLine(Command(line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries))); }
                catch (Exception e) { Console.WriteLine("error: " + e.Message); }
    }

    /// <summary>Loads the state from data/ and starts listening (the tests start it in their own process, once a test).</summary>
    public static void Start()
    {
        bool listening = Data != null;
        Data = FindData();
        Www = Path.Combine(Data, "www");
        JsonNode settings = Load("settings.json");
        int gamePort = int.Parse(settings["gamePort"].ToString()), httpPort = int.Parse(settings["httpPort"].ToString());
        Account = Load("server/account.json").AsObject();
        Player = Load("server/player.json").AsObject();
        Map = Load("server/map.json").AsObject();
        Talk = Load("server/talk.json").AsObject();
        Shop = Load("server/shop.json").AsObject();
        ItemDefs = Load("server/itemdefs.json").AsArray();
        Ghosts = new Dictionary<string, JsonObject>();
        if (listening) return; // a new start of the tests' own server: its state only is loaded anew

        TcpListener tcp = new TcpListener(IPAddress.Loopback, gamePort);
        tcp.Start();
        new Thread(() => { while (true) { TcpClient c = tcp.AcceptTcpClient(); new Thread(() => Serve(c)) { IsBackground = true }.Start(); } }) { IsBackground = true }.Start();
        HttpListener http = new HttpListener();
        http.Prefixes.Add("http://127.0.0.1:" + httpPort + "/");
        http.Start();
        new Thread(() => { while (true) Http(http.GetContext()); }) { IsBackground = true }.Start();
        Console.WriteLine("game server stand-in: game 127.0.0.1:" + gamePort + ", http 127.0.0.1:" + httpPort + ", data " + Data + " (type help)");
    }

    static string FindData()
    {
        foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
            for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
                if (File.Exists(Path.Combine(d.FullName, "data", "settings.json"))) return Path.Combine(d.FullName, "data");
        throw new FileNotFoundException("data/settings.json");
    }

    static JsonNode Load(string file) { return JsonNode.Parse(File.ReadAllText(Path.Combine(Data, file))); }

    // ---- HTTP: files under data/www by path, data files under /data/ ----

    static void Http(HttpListenerContext ctx)
    {
        string path = Uri.UnescapeDataString(ctx.Request.Url.AbsolutePath).TrimStart('/');
        List<string> values = new List<string>();
        foreach (string q in new[] { ctx.Request.Url.Query.TrimStart('?'), new StreamReader(ctx.Request.InputStream).ReadToEnd() })
            foreach (string kv in q.Split('&', StringSplitOptions.RemoveEmptyEntries))
                values.Add(Uri.UnescapeDataString(kv.Substring(kv.IndexOf('=') + 1).Replace('+', ' ')));
        string file = path.StartsWith("data/") ? Path.Combine(Path.GetDirectoryName(Data), path) : Path.Combine(Www, path);
        // a form or query answer: the file <path>.<value> of the last field whose value names one
        foreach (string v in values.AsEnumerable().Reverse())
            if (v.Length > 0 && v.IndexOfAny(new[] { '/', '\\' }) < 0 && File.Exists(file + "." + v)) { file = file + "." + v; break; }
        byte[] body = File.Exists(file) ? File.ReadAllBytes(file) : null;
        // the account server: a token only for the account it holds
        if (path == "server/auth.php") body = Encoding.UTF8.GetBytes(values.Contains((string)Account["uid"]) ? (string)Account["token"] : "");
        // the payment server: an order id for a charge; the payment itself answers unpaid (the SDK stand-in)
        if (path == "pay" && values.Contains("GET_CPID")) body = Encoding.UTF8.GetBytes("{\"cpid\":\"" + DateTime.Now.Ticks + "\"}");
        if (path == "pay") Console.WriteLine("pay: " + string.Join(", ", values));//operation, zoneId, paytouser, chrname, coinNum, extra
        ctx.Response.StatusCode = body == null ? 404 : 200;
        if (body != null) ctx.Response.OutputStream.Write(body, 0, body.Length);
        ctx.Response.Close();
        Console.WriteLine("http " + ctx.Request.HttpMethod + " /" + path + " -> " + (body == null ? "404" : Path.GetRelativePath(Data, file)));
    }

    // ---- TCP frames ----

    static void Serve(TcpClient c)
    {
        Stream s = c.GetStream();
        lock (Lock) Client = s;
        Console.WriteLine("client connected");
        BinaryReader r = new BinaryReader(s);
        try
        {
            while (true)
            {
                int type = r.ReadInt32();
                byte[] b = r.ReadBytes(r.ReadInt32());
                JsonNode n = JsonNode.Parse(Encoding.UTF8.GetString(b));
                Console.WriteLine("<- " + type + " " + n.ToJsonString());
                lock (Lock) Request(s, type, n);
            }
        }
        catch (Exception e) { Console.WriteLine("client gone (" + e.GetType().Name + ")"); }
        lock (Lock) if (Client == s) Client = null;
    }

    static void Send(Stream s, int type, JsonNode body)
    {
        byte[] b = Encoding.UTF8.GetBytes(body.ToJsonString());
        BinaryWriter w = new BinaryWriter(s);
        w.Write(type);
        w.Write(b.Length);
        w.Write(b);
        w.Flush();
    }

    static JsonObject Obj(params object[] kv)
    {
        JsonObject o = new JsonObject();
        for (int i = 0; i < kv.Length; i += 2) o[(string)kv[i]] = kv[i + 1] is JsonNode n ? n.DeepClone() : JsonSerializer.SerializeToNode(kv[i + 1]);
        return o;
    }

    static int Int(JsonNode n) { return n == null ? 0 : (int)n; }

    static void Request(Stream s, int type, JsonNode n)
    {
        JsonArray chars = Account["characters"].AsArray();
        switch (type)
        {
            case AUTH:
                Send(s, A_AUTH, Obj("ok", (string)n["key"] == (string)Account["token"]));
                break;
            case LIST_CHAR:
                Send(s, A_CHAR_LIST, Obj("chars", chars));
                break;
            case DELETE_CHAR:
                JsonNode gone = chars.FirstOrDefault(ch => (string)ch["mName"] == (string)n["name"]);
                if (gone != null) chars.Remove(gone);
                Send(s, A_DELETE_CHAR, Obj("ok", gone != null));
                break;
            case ENTER_GAME:
                EnterGame(s, (string)n["name"]);
                break;
            case BAG_USE_ITEM:
                UseItem(s, Int(n["pos"]), Int(n["typeID"]), Math.Max(1, Int(n["num"])));
                break;
            case USE_SKILL:
                Send(s, A_USE_SKILL, Obj("id", Int(Me["mID"]), "skill", Int(n["skill"]), "x", Int(n["x"]), "y", Int(n["y"]), "target", (uint)n["target"]));
                Send(s, A_KILLING, Obj("skill", Int(n["skill"]), "param", 0));
                break;
            case NPC_TALK:
                Reply(s, "npc" + n["npc"] + "/" + n["evt"]);
                break;
            case ICON_TALK:
                Reply(s, n["window"] + "/" + n["evt"]);
                if ((string)n["window"] == "TreasureDig") Dig(s, n["window"] + "/" + n["evt"]);
                if ((string)n["window"] == "czhl" && (string)n["evt"] != "100") ClaimPack(s, (string)n["evt"]);
                break;
            case PLAYER_TALK:
                Reply(s, "player/" + n["msg"]);
                break;
            case GEM_FUSION:
                Reply(s, "fusion");
                break;
            case OPEN_MAIL:
                Reply(s, "mail");
                break;
            case COUNTDOWN_FINISH:
                Reply(s, "countdown");
                break;
            case VCOIN_SHOP_LIST:
                Send(s, A_SHOP, Shop.DeepClone());
                break;
            case NPC_BUY:
                JsonNode good = Shop["goods"].AsArray().FirstOrDefault(g => Int(g["good_id"]) == Int(n["good"]));
                int cost = good == null ? 0 : Int(good["price"]) * Int(n["num"]);
                int priceType = good == null ? 1 : Int(good["price_type"]);//as the mall shows it: 0 金币, 3 绑定金币, else 元宝
                string money = priceType == 0 ? "mGameMoney" : priceType == 3 ? "mGameMoneyBind" : "mVCoin";
                if (good == null || Int(Me[money]) < cost) { Send(s, A_ALERT, Obj("text", money == "mVCoin" ? "元宝不足" : "金币不足")); break; }
                Me[money] = Int(Me[money]) - cost;
                AddItem(Int(good["type_id"]), Int(n["num"]));
                Send(s, A_SET, Obj("set", Obj(money, Int(Me[money]))));
                Send(s, A_ITEMS, Obj("items", Items));
                break;
            case PICK_UP:
                JsonArray ghosts = Map["ghosts"].AsArray();
                JsonNode drop = ghosts.FirstOrDefault(g => (uint)g["mID"] == (uint)n["id"] && (Int(g["mType"]) == 503 || Int(g["mType"]) == 507)); // a drop, or a plant gathered
                if (drop == null) break;
                ghosts.Remove(drop);
                AddItem(Int(drop["mCloth"]), 1);
                Send(s, A_BYE, Obj("id", (uint)n["id"]));
                Send(s, A_ITEMS, Obj("items", Items));
                break;
            case GET_VIPINFO:
                Send(s, A_VIP, Obj("time", Int(Account["vipTime"]), "draw", Int(Account["vipDrawn"])));
                break;
            case REQ_TO_DRAW:
                if (Int(n["svip"]) == 1 && Int(Me["mVCoin"]) >= 2 * VipPrice)//SVIP: two months of VIP
                {
                    Me["mVCoin"] = Int(Me["mVCoin"]) - 2 * VipPrice;
                    Me["mVip"] = 2;
                    Account["vipTime"] = Int(Account["vipTime"]) + 2 * VipDays * 86400;
                    Send(s, A_SET, Obj("set", Obj("mVCoin", Int(Me["mVCoin"]), "mVip", 2)));
                }
                else if (Int(Account["vipTime"]) > 0 && Int(Account["vipDrawn"]) == 0) Account["vipDrawn"] = 1;
                Send(s, A_VIP, Obj("time", Int(Account["vipTime"]), "draw", Int(Account["vipDrawn"])));
                break;
            case REQ_TO_BUY_VIP:
                if (Int(Me["mVCoin"]) < VipPrice) { Send(s, A_ALERT, Obj("text", "元宝不足")); break; }
                Me["mVCoin"] = Int(Me["mVCoin"]) - VipPrice;
                Me["mVip"] = 1;
                Account["vipTime"] = Int(Account["vipTime"]) + VipDays * 86400;
                Send(s, A_SET, Obj("set", Obj("mVCoin", Int(Me["mVCoin"]), "mVip", 1)));
                Send(s, A_VIP, Obj("time", Int(Account["vipTime"]), "draw", Int(Account["vipDrawn"])));
                break;
            case LOOK_PLAYER://another player's role, equipment, strengthening and mount, by name
                JsonNode other = Load("server/others.json")[(string)n["name"]];
                if (other == null) Send(s, A_ALERT, Obj("text", "玩家不在线"));
                else Send(s, A_PLAYER_INFO, other);
                break;
            case GET_ITEM_DESP:
                JsonNode def = ItemDefs.FirstOrDefault(d => Int(n["typeID"]) != 0 ? Int(d["mTypeID"]) == Int(n["typeID"]) : (string)d["mName"] == (string)n["name"]);
                if (def != null) Send(s, A_ITEM_DEFS, Obj("defs", new JsonArray(def.DeepClone())));
                break;
        }
    }

    /// <summary>The chosen character enters: the main character (from player.json, named and levelled as in the
    /// account, with the skills of its job), then the map with its ghosts.</summary>
    static void EnterGame(Stream s, string name)
    {
        JsonNode ch = Account["characters"].AsArray().FirstOrDefault(c => (string)c["mName"] == name);
        if (ch == null) { Send(s, A_ALERT, Obj("text", "角色不存在")); return; }
        if (!Ghosts.TryGetValue(name, out Me)) Ghosts[name] = Me = Player["ghost"].DeepClone().AsObject(); // kept while the server runs
        Me["mName"] = name;
        Me["mLevel"] = Int(ch["mLevel"]) & 0xFFFF;
        Me["mRebornLevel"] = Int(ch["mLevel"]) >> 16;
        Me["mJob"] = Int(ch["mJob"]);
        Me["mGhostJob"] = Int(ch["mJob"]);
        Me["mGender"] = Int(ch["mGender"]);
        Me["mGhostGender"] = Int(ch["mGender"]);
        Items = Player["items"].DeepClone().AsArray();
        JsonObject main = Player.DeepClone().AsObject();
        main["ghost"] = Me.DeepClone();
        main["defs"] = ItemDefs.DeepClone();
        main["skills"] = Player["skills"][Int(ch["mJob"]).ToString()].DeepClone();
        Send(s, A_MAIN_CHAR, main);
        JsonObject map = Map.DeepClone().AsObject();
        map["me"] = Obj("mX", Int(Me["mX"]), "mY", Int(Me["mY"]));
        Send(s, A_ENTER_MAP, map);
    }

    /// <summary>Uses the item at pos: a consumable (type id below 30000) loses num from its stack; anything else is
    /// worn at position -(typeID / 10000), and what was worn there goes back to pos.</summary>
    static void UseItem(Stream s, int pos, int typeID, int num)
    {
        JsonNode it = Items.FirstOrDefault(i => Int(i["mPosition"]) == pos && Int(i["mTypeID"]) == typeID);
        if (it == null) { Send(s, A_ALERT, Obj("text", "物品不存在")); return; }
        if (typeID / 10000 < 3)
        {
            int left = Math.Max(1, Int(it["mZipNum"])) - num;
            if (left > 0) it["mZipNum"] = left; else Items.Remove(it);
        }
        else
        {
            int slot = -(typeID / 10000);
            JsonNode worn = Items.FirstOrDefault(i => Int(i["mPosition"]) == slot);
            if (worn != null) worn["mPosition"] = pos;
            it["mPosition"] = slot;
        }
        Send(s, A_ITEMS, Obj("items", Items));
    }

    static void AddItem(int typeID, int num)
    {
        int pos = Enumerable.Range(0, 50).First(p => !Items.Any(i => Int(i["mPosition"]) == p));
        JsonNode def = ItemDefs.FirstOrDefault(d => Int(d["mTypeID"]) == typeID);
        Items.Add(Obj("mPosition", pos, "mTypeID", typeID, "mSubType", def == null ? 0 : Int(def["SubType"]), "mZipNum", num, "mDuration", 1));
    }

    /// <summary>Claims the value gift pack whose claim event the offer (talk.json's czhl/100,
    /// "id_price_worth_event_[idx_typeID_num_upgrade]...?") names: its price in 元宝 is taken, its items are given.</summary>
    static void ClaimPack(Stream s, string evt)
    {
        string offer = ((string)Talk["czhl/100"]["msg"]).Split('?')[0];
        string[] head = offer.Split("_[")[0].Split('_');
        if (head[3] != evt) return;
        if (Int(Me["mVCoin"]) < int.Parse(head[1])) { Send(s, A_ALERT, Obj("text", "元宝不足")); return; }
        Me["mVCoin"] = Int(Me["mVCoin"]) - int.Parse(head[1]);
        foreach (string it in offer.Split("_[").Skip(1)) AddItem(int.Parse(it.TrimEnd(']').Split('_')[1]), int.Parse(it.TrimEnd(']').Split('_')[2]));
        Send(s, A_SET, Obj("set", Obj("mVCoin", Int(Me["mVCoin"]))));
        Send(s, A_ITEMS, Obj("items", Items));
        Console.WriteLine("   value gift pack " + evt + " claimed for " + head[1] + " 元宝");
    }

    /// <summary>Answers a talk request from talk.json (key → {windowid, talkid, window, msg}).</summary>
    static void Reply(Stream s, string key)
    {
        if (Talk[key] == null) { Console.WriteLine("   (no entry \"" + key + "\" in talk.json: no answer)"); return; }
        Send(s, A_TALK, Talk[key].DeepClone());
    }

    /// <summary>A treasure dig's rewards (its talk reply, "typeIDxcount_...") go to the free treasure depot slots 2000-2099.</summary>
    static void Dig(Stream s, string key)
    {
        if (!key.StartsWith("TreasureDig/dig") || Talk[key] == null) return;
        foreach (string r in ((string)Talk[key]["msg"]).Split('?')[0].Split('_', StringSplitOptions.RemoveEmptyEntries))
        {
            int pos = Enumerable.Range(2000, 100).FirstOrDefault(p => !Items.Any(i => Int(i["mPosition"]) == p));
            if (pos > 0) Items.Add(Obj("mPosition", pos, "mTypeID", int.Parse(r.Split('x')[0]), "mZipNum", int.Parse(r.Split('x')[1]), "mDuration", 1));
        }
        Send(s, A_ITEMS, Obj("items", Items));
    }

    // ---- typed commands: each pushes one message to the connected client ----

    const string Help = @"commands (ID may be 'me' for the main character):
  ghost ID TYPE NAME X Y [HP]    a ghost appears (TYPE 500 npc, 501 player, 502 monster, 503 item, 507 plant: HP = the item's type id)
  bye ID                         a ghost leaves the view
  move ID X Y [DIR] [run]        a ghost walks (or runs) to X,Y
  hp ID HP [MAX]                 a ghost's HP changes
  level ID LEVEL                 a ghost levels up (level-up effect)
  set ID FIELD VALUE             sets one InterGhost field, e.g. set me mVCoin 5000
  buff ID STATUS DURA [PARAM]    a buff (InterStatusDef id) on a ghost for DURA seconds (0 = ends)
  say NAME TEXT...               a chat line
  horn NAME TEXT...              a horn (喇叭) line, chat channel 6
  talk WINDOWID TALKID WINDOW MSG...   a talk window reply (as IconTalk answers)
  alert TEXT...                  a toast
  tip equip|task TEXT...         an equip tip or a task/boss tip banner
  item TYPEID [NUM]              an item goes into the bag
  vip SECONDS [DRAW]             VIP time left and welfare state (0 can claim, 1 claimed, 2 offer SVIP)
  windows ID...                  the activity windows that are open (top-right buttons: 119 VIP, 135 gift pack)
  skill SKILLID [LEVEL]          the main character learns a skill (new-skill popup)
  badge ACTIVITYID NUM           an activity's badge count (top-right bar)
  offline SECONDS               offline hook time left (top-right countdown, 福利 hub)
  sihuo SECONDS                  私活 time left (top-right countdown, 特惠 hub)
  xshd SECONDS                   limited-time activity time left (top-right countdown)
  jihuo 0|1                      the activation-code entry in the 福利 hub hidden or shown
  hit ID HP CHANGE BY [FLAGS]    BY hits a ghost for CHANGE, HP left (FLAGS 1 dodged, 2 critical, 3 double, 4 experience)
  die ID BY                      BY kills a ghost
  relive ID                      a ghost revives
  mode N                         the PK mode (0 peace, 1 all, 2 team, 3 guild, 4 good/evil, 5 camp)
  map MAPID [NAME X Y]           leave the map, enter MAPID (map.json's map, or one of its maps with their own exits, by id; else an empty one)
  safe SIZE X Y                  a safe area on the map
  title NAME                     the 战神 title goes to the player NAME
  npc ID FLAGS                   an NPC's quest flag (1 to accept, 10 to hand in)
  path MAP X Y TARGET [WALK]     sends the main character to TARGET at MAP X,Y
  idle ID X Y [DIR]              a ghost stands at X,Y
  turn ID DIR                    a ghost turns (0 up, clockwise to 7)
  skillex ID SKILL TARGET X Y [SKILL2]   ID's skill effect on TARGET at X,Y (an attack on a player opens his panel)
  pk ID RRGGBB                   a player's PK state: his name colour (hex)
  change X Y DIR [STEP]          corrects the main character's position (STEP: its move step; near ones only if it matches)
  back CX CY CDIR SX SY SDIR     pulls the main character back to SX,SY if it stands at CX,CY facing CDIR
  gotook ID X Y                  a ghost arrives at X,Y
  itemtalk ITEMID SEED TEXT...   an item's task text (toast)
  mount ID FLAGS                 a ghost's mount shown (0) or hidden (1) from its next change
  rename ID NAME                 a ghost's new name (GUILD||NAME shows NAME)
  quit";

    static void Forget(uint id)
    {
        JsonArray ghosts = Map["ghosts"].AsArray();
        foreach (JsonNode g in ghosts.Where(g => (uint)g["mID"] == id).ToList()) ghosts.Remove(g);
    }

    public static string Command(string[] a)
    {
        string rest(int i) { return string.Join(" ", a.Skip(i)); }
        uint id() { return a[1] == "me" ? (uint)Me["mID"] : uint.Parse(a[1]); }
        JsonNode record() { return a[1] == "me" ? Me : Map["ghosts"].AsArray().FirstOrDefault(x => (uint)x["mID"] == id()); } // the ghost's hp as the server holds it
        void keep(int hp) { JsonNode r = record(); if (r != null) r["mHp"] = hp; }
        int type; JsonObject body; string says;
        switch (a[0])
        {
            case "help": return Help;
            case "ghost":
                int gtype = int.Parse(a[2]);
                JsonObject g = Obj("mID", id(), "mType", gtype, "mName", a[3], "mX", int.Parse(a[4]), "mY", int.Parse(a[5]), "mLevel", 1);
                if (gtype == 503 || gtype == 507) g["mCloth"] = a.Length > 6 ? int.Parse(a[6]) : 0;
                else { g["mHp"] = a.Length > 6 ? int.Parse(a[6]) : 100; g["mMaxHp"] = Int(g["mHp"]); }
                Forget(id());
                Map["ghosts"].AsArray().Add(g.DeepClone());
                type = A_GHOST; body = Obj("ghost", g); says = "ghost " + a[3] + " (" + id() + ") appears at " + a[4] + "," + a[5];
                break;
            case "bye":
                Forget(id());
                type = A_BYE; body = Obj("id", id()); says = "ghost " + id() + " leaves";
                break;
            case "move":
                bool run = a.Contains("run");
                type = A_MOVE; body = Obj("id", id(), "x", int.Parse(a[2]), "y", int.Parse(a[3]), "dir", a.Length > 4 && a[4] != "run" ? int.Parse(a[4]) : 0, "run", run);
                says = "ghost " + id() + (run ? " runs" : " walks") + " to " + a[2] + "," + a[3];
                break;
            case "hp":
                JsonNode was = record();
                type = A_HP; body = Obj("id", id(), "hp", int.Parse(a[2]), "change", int.Parse(a[2]) - (was == null ? 0 : Int(was["mHp"])));
                keep(int.Parse(a[2]));
                if (a.Length > 3) body["max"] = int.Parse(a[3]);
                says = "ghost " + id() + " hp " + a[2];
                break;
            case "level":
                if (a[1] == "me") // the character keeps its level, its rebirths in the high 16 bits
                {
                    Me["mLevel"] = int.Parse(a[2]);
                    JsonNode ch = Account["characters"].AsArray().First(c => (string)c["mName"] == (string)Me["mName"]);
                    ch["mLevel"] = Int(ch["mLevel"]) & ~0xFFFF | int.Parse(a[2]);
                }
                type = A_SET; body = Obj("id", id(), "set", Obj("mLevel", int.Parse(a[2]))); says = "ghost " + id() + " reaches level " + a[2];
                break;
            case "set":
                JsonNode v;
                try { v = JsonNode.Parse(rest(3)); } catch (JsonException) { v = JsonValue.Create(rest(3)); }
                JsonObject set = new JsonObject();
                set[a[2]] = v;
                if (a[1] == "me") Me[a[2]] = v.DeepClone();
                type = A_SET; body = Obj("id", id(), "set", set); says = "ghost " + id() + " " + a[2] + " = " + rest(3);
                break;
            case "buff":
                type = A_BUFF; body = Obj("id", id(), "status", Obj("id", int.Parse(a[2]), "dura", int.Parse(a[3]), "param", a.Length > 4 ? int.Parse(a[4]) : 0));
                says = "ghost " + id() + " buff " + a[2] + " for " + a[3] + " s";
                break;
            case "say":
                type = A_CHAT; body = Obj("channel", 0, "name", a[1], "text", rest(2)); says = a[1] + " says: " + rest(2);
                break;
            case "horn":
                type = A_CHAT; body = Obj("channel", 6, "name", a[1], "text", rest(2)); says = a[1] + " horns: " + rest(2);
                break;
            case "talk":
                type = A_TALK; body = Obj("windowid", int.Parse(a[1]), "talkid", int.Parse(a[2]), "window", a[3], "msg", rest(4));
                says = "talk reply to window " + a[3] + " (" + a[1] + "/" + a[2] + "): " + rest(4);
                break;
            case "alert":
                type = A_ALERT; body = Obj("text", rest(1)); says = "toast: " + rest(1);
                break;
            case "tip":
                type = A_TIP; body = Obj("code", a[1] == "equip" ? 4870 : 4872, "text", rest(2)); says = a[1] + " tip: " + rest(2);
                break;
            case "item":
                AddItem(int.Parse(a[1]), a.Length > 2 ? int.Parse(a[2]) : 1);
                type = A_ITEMS; body = Obj("items", Items); says = "item " + a[1] + " into the bag";
                break;
            case "vip":
                Account["vipTime"] = int.Parse(a[1]);
                Account["vipDrawn"] = a.Length > 2 ? int.Parse(a[2]) : Int(Account["vipDrawn"]);
                type = A_VIP; body = Obj("time", Int(Account["vipTime"]), "draw", Int(Account["vipDrawn"])); says = "VIP " + a[1] + " s, welfare state " + Int(Account["vipDrawn"]);
                break;
            case "windows":
                type = A_WINDOWS; body = Obj("windows", a.Skip(1).Select(int.Parse).ToArray()); says = "open activity windows: " + rest(1);
                break;
            case "skill":
                type = A_SKILL; body = Obj("mTypeID", int.Parse(a[1]), "mLevel", a.Length > 2 ? int.Parse(a[2]) : 1); says = "skill " + a[1] + " learnt";
                break;
            case "badge":
                type = A_BADGE; body = Obj("id", int.Parse(a[1]), "num", int.Parse(a[2])); says = "activity " + a[1] + " badge " + a[2];
                break;
            case "offline": case "sihuo": case "xshd":
                type = a[0] == "offline" ? A_OFFLINE : a[0] == "sihuo" ? A_SIHUO : A_XSHD; body = Obj("time", int.Parse(a[1])); says = a[0] + " countdown " + a[1] + " s";
                break;
            case "jihuo":
                type = A_JIHUO; body = Obj("show", int.Parse(a[1])); says = "activation-code entry " + (a[1] == "1" ? "shown" : "hidden");
                break;
            case "hit":
                type = A_HIT; body = Obj("id", id(), "hp", int.Parse(a[2]), "change", int.Parse(a[3]), "by", uint.Parse(a[4]), "flags", a.Length > 5 ? int.Parse(a[5]) : 0);
                keep(int.Parse(a[2]));
                says = "ghost " + id() + " hit by " + a[4] + " for " + a[3] + ", hp " + a[2];
                break;
            case "die":
                keep(0);
                type = A_DIE; body = Obj("id", id(), "by", uint.Parse(a[2])); says = "ghost " + id() + " killed by " + a[2];
                break;
            case "relive":
                keep(Int(record()?["mMaxHp"]));
                type = A_RELIVE; body = Obj("id", id()); says = "ghost " + id() + " revives";
                break;
            case "mode":
                Me["mAttackMode"] = int.Parse(a[1]);
                type = A_MODE; body = Obj("mode", int.Parse(a[1])); says = "pk mode " + a[1];
                break;
            case "map":
                lock (Lock) { if (Client == null) return "no client connected"; Send(Client, A_EXIT, Obj()); }
                JsonNode held = Map["maps"][a[1]]; // another map of map.json: its name and its own exits
                body = a[1] == (string)Map["map"]["mMap_ID"] ? Map.DeepClone().AsObject() : Obj("map", Obj("mMap_ID", a[1], "mName", a.Length > 2 ? a[2] : held != null ? (string)held["mName"] : a[1], "mMapFile", a[1]), "safe", new JsonArray(), "conn", (held != null ? held["conn"] : Map["conn"]).DeepClone(), "ghosts", new JsonArray());
                if (a.Length > 4) { Me["mX"] = int.Parse(a[3]); Me["mY"] = int.Parse(a[4]); }
                body["me"] = Obj("mX", Int(Me["mX"]), "mY", Int(Me["mY"]));
                type = A_ENTER_MAP; says = "left the map, entered " + a[1] + " " + body["map"]["mName"];
                break;
            case "safe":
                type = A_SAFE; body = Obj("mSize", int.Parse(a[1]), "mX", int.Parse(a[2]), "mY", int.Parse(a[3])); says = "safe area " + a[1] + " at " + a[2] + "," + a[3];
                break;
            case "title":
                type = A_TITLE; body = Obj("name", a[1]); says = "战神 title to " + a[1];
                break;
            case "npc":
                type = A_NPC; body = Obj("id", id(), "flags", int.Parse(a[2])); says = "npc " + id() + " flag " + a[2];
                break;
            case "path":
                type = A_PATH; body = Obj("map", a[1], "x", int.Parse(a[2]), "y", int.Parse(a[3]), "target", a[4], "walk", a.Length > 5 ? int.Parse(a[5]) : 0);
                says = "sent to " + a[4] + " at " + a[1] + " " + a[2] + "," + a[3];
                break;
            case "idle":
                type = A_IDLE; body = Obj("id", id(), "x", int.Parse(a[2]), "y", int.Parse(a[3]), "dir", a.Length > 4 ? int.Parse(a[4]) : 0);
                says = "ghost " + id() + " stands at " + a[2] + "," + a[3];
                break;
            case "turn":
                type = A_TURN; body = Obj("id", id(), "dir", int.Parse(a[2])); says = "ghost " + id() + " turns to " + a[2];
                break;
            case "skillex":
                type = A_USE_SKILL_EX; body = Obj("id", id(), "skill", int.Parse(a[2]), "target", uint.Parse(a[3]), "x", int.Parse(a[4]), "y", int.Parse(a[5]), "skill2", a.Length > 6 ? int.Parse(a[6]) : 0, "dir", 0);
                says = "ghost " + id() + " skill " + a[2] + " on " + a[3];
                break;
            case "pk":
                type = A_PK_STATE; body = Obj("id", id(), "color", Convert.ToInt32(a[2], 16)); says = "ghost " + id() + " name colour " + a[2];
                break;
            case "change":
                type = A_MOTION_CHANGE; body = Obj("x", int.Parse(a[1]), "y", int.Parse(a[2]), "dir", int.Parse(a[3]), "step", a.Length > 4 ? int.Parse(a[4]) : 0);
                says = "main character corrected to " + a[1] + "," + a[2];
                break;
            case "back":
                type = A_BACK_POS; body = Obj("cpos_x", int.Parse(a[1]), "cpos_y", int.Parse(a[2]), "cdir", int.Parse(a[3]), "spos_x", int.Parse(a[4]), "spos_y", int.Parse(a[5]), "sdir", int.Parse(a[6]));
                says = "main character back to " + a[4] + "," + a[5] + " if at " + a[1] + "," + a[2];
                break;
            case "gotook":
                type = A_GOTO_OK; body = Obj("id", id(), "x", int.Parse(a[2]), "y", int.Parse(a[3])); says = "ghost " + id() + " arrives at " + a[2] + "," + a[3];
                break;
            case "itemtalk":
                type = A_ITEM_TALK; body = Obj("item", int.Parse(a[1]), "seed", int.Parse(a[2]), "msg", rest(3)); says = "item " + a[1] + " task: " + rest(3);
                break;
            case "mount":
                type = A_MOUNT; body = Obj("id", id(), "flags", int.Parse(a[2])); says = "ghost " + id() + " mount flag " + a[2];
                break;
            case "rename":
                type = A_NAME_CHANGE; body = Obj("id", id(), "name", a[2]); says = "ghost " + id() + " renamed " + a[2];
                break;
            default:
                return "unknown command; type help";
        }
        lock (Lock)
        {
            if (Client == null) return "no client connected";
            Send(Client, type, body);
        }
        return "sent: " + says;
    }
}

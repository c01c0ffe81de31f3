/*
 * Connects Unity GameObjects to Lua scripts that run in one shared LuaUtils instance. LuaComponent
 * loads its script in Awake through DoFile, which makes a new table under FishLua.insts and keeps
 * it per GameObject. The returned table path then prefixes the Lua lifecycle functions called from
 * each Unity callback, and RemoveTable drops the tables when the object is destroyed. LuaUtils
 * also forwards C# event and network callbacks to Lua functions stored by name, and gives Lua
 * helpers for UI, items, time and game requests. Most static members go through `inst`, which is
 * set in OnEnable, so an enabled LuaUtils must exist before they are called.
 */
using System;
using System.Collections.Generic;
using System.Text;
using LuaInterface;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Fish
{
  public class LuaComponent : MonoBehaviour
  {

    public string luafile;
    string className = "";

    void Awake()
    {
      // DoFile returns a path such as FishLua.insts.table3, which every later lifecycle call uses
      // as its prefix. It returns null when there is no Lua state or this object already loaded
      // the file, and the format calls then build names with an empty prefix.
      className = LuaUtils.DoFile(luafile, gameObject);

    }

    /// <summary>
    /// The jobj argument is ignored. The Lua Awake function runs only when Init is called, not from
    /// Unity's Awake.
    /// </summary>
    public void Init(JObject jobj)
    {
      LuaUtils.Call(string.Format("{0}.Awake", className), gameObject);
    }

    void Start()
    {
      LuaUtils.Call(string.Format("{0}.Start", className), gameObject);
    }

    void OnEnable()
    {
      LuaUtils.Call(string.Format("{0}.OnEnable", className), gameObject);
    }

    void OnDisable()
    {
      LuaUtils.Call(string.Format("{0}.OnDisable", className), gameObject);
    }

    private void OnDestroy()
    {
      // The Lua OnDestroy runs before RemoveTable clears the globals, so it can still reach its
      // own table.
      LuaUtils.Call(string.Format("{0}.OnDestroy", className), gameObject);
      LuaUtils.RemoveTable(gameObject);
    }
  }

  public class LuaUtils : LuaClient
  {
    static LuaUtils inst;

    /// <summary>
    /// Shared by every GameObject and only ever increased, so each DoFile gets a table name of its
    /// own.
    /// </summary>
    static int tableIndex = 1;
    class TableComponent
    {
      public string filePath;
      public string tablePath;
      public LuaTable table;

    }


    /// <summary>
    /// Each GameObject maps to the scripts it loaded, kept in load order, which matters for
    /// GetTable's first-match search.
    /// </summary>
    static Dictionary<GameObject, List<TableComponent>> tables = new Dictionary<GameObject, List<TableComponent>>();


    /// <summary>
    /// An empty or whitespace btnName binds the root itself, and any other name is a Find path
    /// below root. If the target or its Button is missing, nothing happens. Each call adds one more
    /// listener, so binding twice calls func twice.
    /// </summary>
    public static void BindButton(GameObject root, string btnName, LuaFunction func, object obj = null)
    {
      Transform target = null;
      if (string.IsNullOrWhiteSpace(btnName))
      {
        target = root.transform;
      }
      else
      {
        target = root.transform.Find(btnName);
      }
      if (target != null)
      {
        Button btn = target.gameObject.GetComponent<Button>();
        if (btn != null)
        {
          btn.onClick.AddListener(() => { func.Call(obj); });
        }
      }
    }

    public static int GetItemCount(int itemId)
    {
      BagItemInfo info = Bag.inst.GetItemInfoById(itemId);
      if (info == null)
      {
        // Returns -1 for an unknown item, so callers can tell it apart from an item that has a
        // count of 0.
        return -1;
      }
      return info.count;
    }

    public static string CalcCountdown(string endTime)
    {

      // Throws if endTime does not match the exact pattern, and compares it with local time.
      DateTime time = DateTime.ParseExact(endTime, "yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.CurrentCulture);
      int seconds = (int)new System.TimeSpan(time.Ticks - DateTime.Now.Ticks).TotalSeconds;
      if (seconds <= 0)
      {
        return "";
      }
      // Example: 90061 seconds left gives 1 day, 3661 seconds remaining gives 1 hour, 61 gives 1
      // minute and 1 second, so the result is "1天01:01:01". A time already reached gives an empty
      // string.
      int day = seconds / 86400;
      seconds = seconds % 86400;
      int hour = seconds / 3600;
      seconds = seconds % 3600;
      int minute = seconds / 60;
      seconds = seconds % 60;

      return string.Format("{0}天{1:D2}:{2:D2}:{3:D2}", day, hour, minute, seconds);
    }

    /// <summary>
    /// Depth-first recursion that gives the root and every descendant the same layer.
    /// </summary>
    public static void SetLayer(Transform root, string layerName)
    {
      root.gameObject.layer = LayerMask.NameToLayer(layerName);
      for (int i = 0, len = root.childCount; i < len; i++)
      {
        SetLayer(root.GetChild(i), layerName);
      }
    }

    public static void PopActivity(string tab)
    {
      // The tab is set before the sync so the popup opens on it. The popup appears only when the
      // "activity" group syncs successfully, and progress reports are ignored.
      Activity.inst.showTab = tab;
      Res.SyncGroups((float p) => { },
        (result) =>
        {
          if (result)
          {
            Popup.Show("ui_activity", "activity");
          }
        },
        "activity");
    }

    public static byte[] DecodeBase64(string source)
    {
      return Convert.FromBase64String(source);
    }


    #region EventCenter

    /// <summary>
    /// Holds one Lua function per event name.
    /// </summary>
    Dictionary<string, LuaFunction> _events = new Dictionary<string, LuaFunction>();

    private void OnEnable()
    {
      inst = this;
    }

    private void OnDestroy()
    {
      inst = null;
    }

    public static void ListenEvent(string evt, LuaFunction func)
    {
      // If the event is already registered, the first function is kept and the new one is dropped,
      // but ListenCS is still called on every call.
      if (!inst._events.ContainsKey(evt))
      {
        inst._events.Add(evt, func);
      }
      EventCenter.ListenCS(evt, inst.OnEvent);
    }

    public static void IgnoreEvent(string evt)
    {
      inst._events.Remove(evt);
      EventCenter.IgnoreCS(evt, inst.OnEvent);
    }

    public static void TriggerEvent(string evt, params object[] args)
    {
      EventCenter.Trigger(evt, args);
    }

    #endregion

    #region NetCenter
    Dictionary<string, LuaFunction> _msgs = new Dictionary<string, LuaFunction>();
    public static void ListenMessage(string cmd, LuaFunction func)
    {
      if (!inst._msgs.ContainsKey(cmd))
      {
        inst._msgs.Add(cmd, func);
      }
      NetCenter.ListenCS(cmd, inst.OnMessage);
    }

    public static void IgnoreMessage(string cmd)
    {
      inst._msgs.Remove(cmd);
      NetCenter.IgnoreCS(cmd, inst.OnMessage);
    }


    #endregion

    /// <summary>
    /// Receives every C# event subscribed through ListenEvent. The whole argument array goes to Lua
    /// as a single argument.
    /// </summary>
    void OnEvent(string evt, object[] arr)
    {
      if (_events.ContainsKey(evt))
      {
        _events[evt].Call<object[]>(arr);
      }
    }

    void OnMessage(string cmd, object obj)
    {
      if (_msgs.ContainsKey(cmd))
      {
        _msgs[cmd].Call(obj);
      }
    }

    protected override void OpenLibs()
    {
      base.OpenLibs();
      // Adds the cjson library after the standard libraries.
      OpenCJson();
    }

    #region lua init

    public static void InitBundle()
    {
      // Zip mode is turned on before the bundles are registered, so scripts are searched in these
      // bundles.
      LuaFileUtils.Instance.beZip = true;
      LoadBundle("lua_tolua");
      LoadBundle("lua_app");
    }

    static void LoadBundle(string bundleName)
    {
      AssetBundle assetBundle = Asset.LoadBundle(bundleName);
      LuaFileUtils.Instance.AddSearchBundle(bundleName, assetBundle);
    }

    #endregion


    #region file lua class

    public static string DoFile(string filePath, GameObject go)
    {
      if (inst.luaState != null)
      {
        if (HasTable(go, filePath))
        {
          Debug.LogError("lua existed");
          return null;
        }
        List<TableComponent> coms;
        tables.TryGetValue(go, out coms);
        if (coms == null)
        {
          coms = new List<TableComponent>();
          tables.Add(go, coms);
        }
        // Example: with tableIndex 5, tableName is "table5", tablePath is "FishLua.insts.table5",
        // and tableIndex becomes 6.
        string tableName = string.Format("table{0}", tableIndex);
        string tablePath = string.Format("FishLua.insts.table{0}", tableIndex++);

        // The doubled braces produce a literal {} in the Lua code. The snippet creates the empty
        // instance table and binds it to a local `this`, and it is passed to DoFile together with
        // the script path.
        string luaCode = string.Format("FishLua.insts['{0}'] = {{}}\nlocal this = FishLua.insts['{0}']", tableName);
        byte[] arr = System.Text.Encoding.UTF8.GetBytes(luaCode);
        inst.luaState.DoFile(filePath, arr);

        // The table is read back by its dotted path, and a reference to it is kept for GetTable.
        LuaTable luaTable = inst.luaState.GetTable(tablePath, true);
        TableComponent com = new TableComponent();
        com.filePath = filePath;
        com.tablePath = tablePath;
        com.table = luaTable;
        coms.Add(com);
        return tablePath;
      }
      return null;
    }

    public static bool HasTable(GameObject go, string filePath)
    {
      List<TableComponent> coms;
      tables.TryGetValue(go, out coms);
      if (coms == null)
      {
        return false;
      }
      // Matches the exact file path only, unlike GetTable.
      for (int i = 0, len = coms.Count; i < len; i++)
      {
        if (coms[i].filePath == filePath)
        {
          return true;
        }
      }
      return false;
    }

    public static LuaTable GetTable(GameObject go, string filePath)
    {
      List<TableComponent> coms;
      tables.TryGetValue(go, out coms);
      if (coms == null)
      {
        return null;
      }
      for (int i = 0, len = coms.Count; i < len; i++)
      {
        TableComponent com = coms[i];
        // A substring match is also accepted, so "Panel" finds "ui/ShopPanel". The first entry in
        // load order wins.
        if (com.filePath == filePath || com.filePath.Contains(filePath))
        {
          return com.table;
        }
      }
      return null;
    }

    public static void RemoveTable(GameObject go)
    {
      // With no instance or state, the dictionary entry is left in place.
      if (inst == null || inst.luaState == null)
      {
        return;
      }
      List<TableComponent> coms;
      tables.TryGetValue(go, out coms);
      if (coms == null)
      {
        return;
      }
      for (int i = 0, len = coms.Count; i < len; i++)
      {
        TableComponent com = coms[i];
        // Setting the global path to nil removes the instance table from FishLua.insts.
        inst.luaState[com.tablePath] = null;
      }
      tables.Remove(go);
    }

    public static void Call(string func, object obj)
    {
      // Does nothing when the instance or Lua state is gone, for example during shutdown.
      if (inst != null && inst.luaState != null)
      {
        inst.CallFunc(func, obj);
      }
    }

    #endregion

    public static void Reset()
    {
      // 'app.' is a Lua pattern where the dot matches any character, so every loaded module whose
      // name starts with "app" plus at least one character is cleared. The next require then
      // reloads it.
      string apploadString = @"  for key, value in pairs(package.loaded) do
                        if (string.find(key, 'app.') == 1) then
                            package.loaded[key] = nil
                        end
                    end
                ";
      if (inst.luaState != null)
      {
        inst.luaState.DoString(apploadString, "LuaState.cs");
      }
    }


    #region new shop
    public static void BuyFishCoin(int count, int price)
    {
      // Checks the balance on the client before asking for confirmation. When it is too low, the
      // dialog offers to open the top-up shop and sends a report.
      if (HandlerPlayerProperty.inst.conch < price)
      {
        MessageBox.Inst.Show(() =>
        {
          Shop.ShowWindow("conch", true);
          BI.Inst.ReportBi(120079);
        }, null, "您的点券不足，是否前往充值？");
        return;
      }
      string msg = $"您确定消耗{price}点券购买原晶石吗？";
      MessageBox.Inst.Show(() =>
      {
        NetSender.SendFishMsg("game", "second_anniversary_buy_egg", "buyCount", count);
      }, null, msg);
    }
    #endregion

    #region 2024 欢乐寻海鹰·幽境命运抽抽咯
    public static bool isLuckyStrikeDraw = false;
    public static void LuckyStrikeDraw(int type)
    {
      // The flag blocks repeat draw requests until the Invoke clears it two seconds later.
      if (!isLuckyStrikeDraw)
      {
        isLuckyStrikeDraw = true;
        NetSender.LuckyStrikeDraw(type);
        // Invoke finds ResetLuckyStrikeDraw by name on LuaClient.Instance, so this works when that
        // instance is a LuaUtils.
        LuaClient.Instance.Invoke("ResetLuckyStrikeDraw", 2f);
      }
    }

    void ResetLuckyStrikeDraw()
    {
      isLuckyStrikeDraw = false;
    }

    public static void LuckyStrikeBox(int index)
    {
      NetSender.SendFishMsg("game", "second_anniversary_lottery_lock_box_reward", "index", index);
    }
    #endregion

    #region 寻海鹰的寄语 自定义活动
    public static void ThemeSetRemind(int rewardId, bool isOn)
    {
      // Built by hand because it sends two parameters, while SendFishMsg sends one.
      var jobj = NetSender.WrapTableMsg("activity_fish", "theme_set_moduletip");
      jobj.SetParam("theme_exchange_id", rewardId);
      jobj.SetParam("isOn", isOn);
      NetCenter.Send(jobj.jobj);
    }

    public static void ThemeGet(int taskId)
    {
      NetSender.SendFishMsg("activity_fish", "theme_get_task_reward", "theme_task_id", taskId);
    }

    public static void ThemeExchange(int rewardId)
    {
      NetSender.SendFishMsg("activity_fish", "theme_exchange_reward", "theme_exchange_id", rewardId);
    }

    #endregion
  }
}

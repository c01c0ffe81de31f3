/*
 * Tests drive the client's Lua bridge end to end, with Lua replies observed as EventCenter events.
 * The first writes a two-script bundle into the CDN-versioned persistent data folder and boots the
 * Lua state. It then attaches a LuaComponent and checks that the script's Awake, Start and event
 * handlers run in that order. The second opens the activity window from the lobby and collects
 * what the example page reports on "lua_example". Each test's listeners fill local lists and are
 * removed in finally, so nothing leaks into later tests.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

namespace Fish.Tests
{
    public class LuaTests
    {
        /// <summary>The app's Lua bundle: Main.lua makes the table of script instances, the script hooks events.</summary>
        private const string Bundle = @"### Main.lua
FishLua = { insts = {} }
function Main()
    FishLua.main = 'ran'
end
### lua_test.lua
function this.Awake(go)
    this.go = go
    Fish.LuaUtils.ListenEvent('lua_test_ping', function(args)
        Fish.LuaUtils.TriggerEvent('lua_test_pong', args[0] .. '!', args.Length)
    end)
end

function this.Start(go)
    Fish.LuaUtils.TriggerEvent('lua_test_started', FishLua.main, go == this.go)
end
";

        /// <summary>
        /// Awake registers a ping listener; Start reports Main's global and whether it got the
        /// GameObject Awake stored; the ping handler answers with the first argument plus "!" and
        /// the argument count.
        /// </summary>
        [Fact]
        public void ScriptOfALuaComponentRunsAwakeAndStartAndAnswersEvents()
        {
            Fixture.EmptyScene();
            // The bundle goes under the current cdnVer folder as "lua_app"; the folder is created
            // first because File.WriteAllText throws when the directory is missing.
            string path = System.IO.Path.Combine(Application.persistentDataPath, Global.cdnVer, "lua_app");
            Directory.CreateDirectory(System.IO.Path.GetDirectoryName(path));
            File.WriteAllText(path, Bundle);
            List<object[]> started = new List<object[]>();
            List<object[]> pongs = new List<object[]>();
            System.Action<object[]> onStarted = args => started.Add(args);
            System.Action<object[]> onPong = args => pongs.Add(args);
            EventCenter.Listen("lua_test_started", onStarted);
            EventCenter.Listen("lua_test_pong", onPong);
            try
            {
                // Released here before InitBundle reads the bundle, and again in finally before
                // the file is deleted.
                Asset.Release("lua_app");
                LuaUtils.InitBundle();
                new GameObject("Global").AddComponent<LuaUtils>();
                GameObject go = new GameObject("lua_object");
                // Unity defers a component's Awake on an inactive object until it is activated, so
                // luafile is already set when the component wakes.
                go.SetActive(false);
                go.AddComponent<LuaComponent>().luafile = "app/lua_test";
                go.SetActive(true);

                // After Init the script's Awake has registered its listener, so this ping is
                // answered at once. Start has not run yet, so started must still be empty.
                go.GetComponent<LuaComponent>().Init(null);
                EventCenter.Trigger("lua_test_ping", "hi");
                Assert.Empty(started);
                // One frame lets Start run. Then the ping listener is dropped, so the second ping
                // ("again") must go unanswered.
                Fixture.Frames(1);
                LuaUtils.IgnoreEvent("lua_test_ping");
                EventCenter.Trigger("lua_test_ping", "again");

                // Start sent FishLua.main, which Main set to 'ran', and true because Awake kept
                // the same go. The pong is "hi" .. "!" and args.Length 1, arriving as the double
                // 1.0.
                Assert.Equal(new object[] { "ran", true }, Assert.Single(started));
                Assert.Equal(new object[] { "hi!", 1.0 }, Assert.Single(pongs));
            }
            finally
            {
                EventCenter.Ignore("lua_test_started", onStarted);
                EventCenter.Ignore("lua_test_pong", onPong);
                Asset.Release("lua_app");
                File.Delete(path);
            }
        }

        /// <summary>
        /// The page's replies on "lua_example" are tagged by their first element: "activity",
        /// "button", "gold" and "led".
        /// </summary>
        [Fact]
        public void ExamplePageOfTheActivityWindowReadsItsActivityAndAnswersItsButtonAnEventAndAMessage()
        {
            using LoginTests.Servers servers = new LoginTests.Servers();
            List<object[]> back = new List<object[]>();
            System.Action<object[]> onBack = args => back.Add(args);
            EventCenter.Listen("lua_example", onBack);
            try
            {
                FishServer.UserState guest = LobbyTests.Guest();
                guest.Conch = 0;
                // The lobby's flap-face notice, which opens this window too, was seen already.
                NoticeFlapData.inst.FlapUserId = guest.UserId;
                LobbyTests.Returning(2101, 1000);
                // The Lua state and bundles as the lobby makes them (once a process, so again here).
                LuaUtils.InitBundle();
                // A LuaUtils from an earlier test in the process may still exist, so one is added
                // only when none is found.
                if (UnityEngine.Object.FindObjectOfType<LuaUtils>() == null)
                {
                    Global.inst.gameObject.AddComponent<LuaUtils>();
                }
                // The dock opens the window on its first tab, the theme task's example page; the
                // theme button opens it again, which replaces the first.
                System.Predicate<object[]> read = args => (string)args[0] == "activity" && (string)args[1] == "双旦主题任务";
                UnityEngine.Object.FindObjectOfType<ActivityDock>().OnBtnClick();
                Fixture.FramesUntil(() => back.Exists(read));
                back.Clear();
                UnityEngine.Object.FindObjectOfType<ThemeBtn>().OnBtn();
                Fixture.FramesUntil(() => back.Exists(read));
                Transform page = ActivitiesTests.Page();
                Assert.Equal("theme_task", page.name);
                back.Clear();

                // Three stimuli follow: the button, a gold change of 5 and a server LED push. The
                // wait is on "led", the last of them to arrive.
                page.Find("btn_coin").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
                HandlerPlayerProperty.inst.AddGold(5);
                servers.Game.Push(new System.Text.Json.Nodes.JsonObject { ["cmd"] = "led", ["scope"] = 1, ["msg"] = "hello" });
                Fixture.FramesUntil(() => back.Exists(args => (string)args[0] == "led"));

                Assert.Contains(back, args => (string)args[0] == "button" && (double)args[1] == 10);
                Assert.Equal("您的点券不足，是否前往充值？", LoginTests.BoxText());
                // Lua numbers arrive as doubles, so the gold value is converted before it is
                // compared with the current gold, including the 5 just added.
                Assert.Contains(back, args => (string)args[0] == "gold" && System.Convert.ToInt64(args[1]) == HandlerPlayerProperty.inst.gold);
                Assert.IsType<MsgLedData>(Assert.Single(back, args => (string)args[0] == "led")[1]);
            }
            finally
            {
                // Activity state is reset so the next test's window opens on a fresh tab list.
                EventCenter.Ignore("lua_example", onBack);
                Activity.inst.infos.Clear();
                Activity.inst.showTab = "";
            }
        }
    }
}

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

        [Fact]
        public void ScriptOfALuaComponentRunsAwakeAndStartAndAnswersEvents()
        {
            Fixture.EmptyScene();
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
                Asset.Release("lua_app");
                LuaUtils.InitBundle();
                new GameObject("Global").AddComponent<LuaUtils>();
                GameObject go = new GameObject("lua_object");
                go.SetActive(false);
                go.AddComponent<LuaComponent>().luafile = "app/lua_test";
                go.SetActive(true);

                go.GetComponent<LuaComponent>().Init(null);
                EventCenter.Trigger("lua_test_ping", "hi");
                Assert.Empty(started);
                Fixture.Frames(1);
                LuaUtils.IgnoreEvent("lua_test_ping");
                EventCenter.Trigger("lua_test_ping", "again");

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
    }
}

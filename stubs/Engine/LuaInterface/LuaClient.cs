// Stands in for tolua's LuaClient: the component that makes the Lua state at Awake, opens its
// libraries, registers the wraps through the project's generated LuaBinder, and runs Main.lua's
// Main; a client's script functions are called by their dotted path.
using System;
using System.Reflection;
using UnityEngine;

namespace LuaInterface
{
    public class LuaClient : MonoBehaviour
    {
        public static LuaClient Instance { get; protected set; }

        protected LuaState luaState = null;

        protected void Awake()
        {
            Instance = this;
            Init();
        }

        protected void Init()
        {
            luaState = new LuaState();
            OpenLibs();
            Bind();
            StartMain();
        }

        /// <summary>
        /// tolua's client opens its native extras here (pb, struct, lpeg); the stand-in opens Lua's
        /// standard libraries, with require reading modules through LuaFileUtils.
        /// </summary>
        protected virtual void OpenLibs()
        {
            luaState.OpenStandardLibs();
        }

        /// <summary>Makes require("cjson") give the JSON module.</summary>
        protected void OpenCJson()
        {
            luaState.OpenModule("cjson", LuaCJson.Open);
        }

        /// <summary>
        /// Registers the wraps through LuaBinder.Bind(LuaState). Unity compiles this client and
        /// the project's generated LuaBinder into one assembly; here they are two, so the binder is
        /// found by its name.
        /// </summary>
        protected virtual void Bind()
        {
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                MethodInfo bind = assembly.GetType("LuaBinder")?.GetMethod("Bind", new[] { typeof(LuaState) });
                if (bind != null)
                {
                    bind.Invoke(null, new object[] { luaState });
                    return;
                }
            }
            throw new LuaException("LuaBinder.Bind(LuaState) not found");
        }

        protected virtual void StartMain()
        {
            luaState.DoFile("Main.lua");
            CallMain();
        }

        protected virtual void CallMain()
        {
            LuaFunction main = luaState.GetFunction("Main");
            if (main != null)
            {
                main.Call();
                main.Dispose();
            }
        }

        /// <summary>Calls the Lua function at that dotted path with obj, if there is one.</summary>
        public void CallFunc(string func, object obj)
        {
            LuaFunction function = luaState.GetFunction(func, false);
            if (function != null)
            {
                try
                {
                    function.Call(obj);
                }
                finally
                {
                    function.Dispose();
                }
            }
        }
    }
}

// Stands in for tolua's LuaInterface.LuaDLL, the Lua C API as the wraps call it, here on the served
// KeraLua. A C# function cannot raise a Lua error itself (it would jump over .NET frames): it
// reports the error (luaL_throw, toluaL_exception) and the function that Lua calls raises it once
// back in Lua.
using System;
using System.Text;
using KeraLua;

namespace LuaInterface
{
    public static class LuaDLL
    {
        [ThreadStatic]
        private static string pendingError;

        /// <summary>KeraLua's view of that Lua thread, reading and writing UTF-8 strings.</summary>
        internal static Lua Get(IntPtr L)
        {
            Lua lua = Lua.FromIntPtr(L);
            lua.Encoding = Encoding.UTF8;
            return lua;
        }

        /// <summary>
        /// Calls the C# function for Lua: true and its results, or false and the error it
        /// reported, which the Lua side raises.
        /// </summary>
        internal static int Invoke(LuaCSFunction func, IntPtr L)
        {
            pendingError = null;
            int count;
            try
            {
                count = func(L);
            }
            catch (Exception e)
            {
                count = toluaL_exception(L, e);
            }
            Lua lua = Get(L);
            string error = pendingError;
            pendingError = null;
            if (error != null)
            {
                lua.SetTop(0);
                lua.PushBoolean(false);
                lua.PushString(error);
                return 2;
            }
            lua.PushBoolean(true);
            lua.Insert(-count - 1);
            return count + 1;
        }

        internal static LuaException ArgError(IntPtr L, int stackPos, string expected)
        {
            return new LuaException(string.Format("bad argument #{0} ({1} expected, got {2})", stackPos, expected, Get(L).TypeName(stackPos)));
        }

        public static int lua_gettop(IntPtr luaState)
        {
            return Get(luaState).GetTop();
        }

        public static void lua_pushboolean(IntPtr luaState, bool value)
        {
            Get(luaState).PushBoolean(value);
        }

        /// <summary>Pushes the string, or nil for null.</summary>
        public static void lua_pushstring(IntPtr luaState, string str)
        {
            Lua lua = Get(luaState);
            if (str == null)
            {
                lua.PushNil();
            }
            else
            {
                lua.PushString(str);
            }
        }

        public static void lua_pushinteger(IntPtr luaState, long n)
        {
            Get(luaState).PushInteger(n);
        }

        public static double luaL_checknumber(IntPtr luaState, int stackPos)
        {
            Lua lua = Get(luaState);
            if (!lua.IsNumber(stackPos))
            {
                throw ArgError(luaState, stackPos, "number");
            }
            return lua.ToNumber(stackPos);
        }

        public static bool luaL_checkboolean(IntPtr luaState, int stackPos)
        {
            Lua lua = Get(luaState);
            if (!lua.IsBoolean(stackPos))
            {
                throw ArgError(luaState, stackPos, "boolean");
            }
            return lua.ToBoolean(stackPos);
        }

        /// <summary>Reports that error, which Lua raises when the function returns.</summary>
        public static int luaL_throw(IntPtr luaState, string message)
        {
            pendingError = message;
            return 0;
        }

        public static int toluaL_exception(IntPtr L, Exception e)
        {
            string message = e is LuaException ? e.Message : e.GetType().FullName + ": " + e.Message;
            return luaL_throw(L, message);
        }

        /// <summary>As above, with msg as the message when the object o was nil.</summary>
        public static int toluaL_exception(IntPtr L, Exception e, object o, string msg)
        {
            if (o == null)
            {
                return luaL_throw(L, msg);
            }
            return toluaL_exception(L, e);
        }
    }
}

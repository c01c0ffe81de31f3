// Stands in for tolua's LuaInterface.ToLua: C# values to and from the Lua stack, objects as the
// userdata of their class, with the argument checks of the wraps.
using System;
using KeraLua;

namespace LuaInterface
{
    public static class ToLua
    {
        public static void CheckArgsCount(IntPtr L, int count)
        {
            int top = LuaDLL.lua_gettop(L);
            if (top != count)
            {
                throw new LuaException(string.Format("no overload for method takes '{0}' arguments", top));
            }
        }

        /// <summary>The object of the userdata at that slot (null for nil), which must be of that type.</summary>
        public static object CheckObject(IntPtr L, int stackPos, Type type)
        {
            Lua lua = LuaDLL.Get(L);
            if (lua.IsNil(stackPos))
            {
                return null;
            }
            object obj = LuaState.Get(L).ToObject(lua, stackPos);
            if (obj == null || !type.IsInstanceOfType(obj))
            {
                throw LuaDLL.ArgError(L, stackPos, type.FullName);
            }
            return obj;
        }

        public static object CheckObject<T>(IntPtr L, int stackPos)
        {
            return CheckObject(L, stackPos, typeof(T));
        }

        /// <summary>The string (or number as a string) at that slot; null for nil.</summary>
        public static string CheckString(IntPtr L, int stackPos)
        {
            Lua lua = LuaDLL.Get(L);
            if (lua.IsNil(stackPos))
            {
                return null;
            }
            if (!lua.IsStringOrNumber(stackPos))
            {
                throw LuaDLL.ArgError(L, stackPos, "string");
            }
            return lua.ToString(stackPos, false);
        }

        /// <summary>The Lua function at that slot, kept until disposed; null for nil.</summary>
        public static LuaFunction CheckLuaFunction(IntPtr L, int stackPos)
        {
            Lua lua = LuaDLL.Get(L);
            if (lua.IsNil(stackPos))
            {
                return null;
            }
            if (!lua.IsFunction(stackPos))
            {
                throw LuaDLL.ArgError(L, stackPos, "function");
            }
            lua.PushCopy(stackPos);
            return new LuaFunction(lua.Ref(LuaRegistry.Index), LuaState.Get(L));
        }

        /// <summary>The C# object of the userdata at that slot, or null for any other value.</summary>
        public static object ToObject(IntPtr L, int stackPos)
        {
            return LuaState.Get(L).ToObject(LuaDLL.Get(L), stackPos);
        }

        /// <summary>
        /// Any Lua value as C#: nil as null, booleans, numbers as double, strings, tables and
        /// functions as LuaTable and LuaFunction, userdata as their objects.
        /// </summary>
        public static object ToVarObject(IntPtr L, int stackPos)
        {
            Lua lua = LuaDLL.Get(L);
            switch (lua.Type(stackPos))
            {
                case LuaType.Boolean:
                    return lua.ToBoolean(stackPos);
                case LuaType.Number:
                    return lua.ToNumber(stackPos);
                case LuaType.String:
                    return lua.ToString(stackPos, false);
                case LuaType.Table:
                    lua.PushCopy(stackPos);
                    return new LuaTable(lua.Ref(LuaRegistry.Index), LuaState.Get(L));
                case LuaType.Function:
                    lua.PushCopy(stackPos);
                    return new LuaFunction(lua.Ref(LuaRegistry.Index), LuaState.Get(L));
                case LuaType.UserData:
                    return ToObject(L, stackPos);
                default:
                    return null;
            }
        }

        /// <summary>The count values from that slot on, for a params array.</summary>
        public static object[] ToParamsObject(IntPtr L, int stackPos, int count)
        {
            object[] list = new object[Math.Max(count, 0)];
            for (int i = 0; i < list.Length; i++)
            {
                list[i] = ToVarObject(L, stackPos + i);
            }
            return list;
        }

        /// <summary>Pushes the object as the userdata of its class, or nil for null.</summary>
        public static void PushObject(IntPtr L, object o)
        {
            if (o == null)
            {
                LuaDLL.Get(L).PushNil();
                return;
            }
            LuaState.Get(L).PushObject(LuaDLL.Get(L), o);
        }

        public static void PushSealed<T>(IntPtr L, T o)
        {
            PushObject(L, o);
        }

        /// <summary>
        /// Pushes any C# value: null as nil, booleans, numbers, strings, Lua tables and functions
        /// as themselves, other objects (arrays too) as userdata.
        /// </summary>
        public static void Push(IntPtr L, object obj)
        {
            Lua lua = LuaDLL.Get(L);
            switch (obj)
            {
                case null:
                    lua.PushNil();
                    break;
                case string s:
                    lua.PushString(s);
                    break;
                case bool b:
                    lua.PushBoolean(b);
                    break;
                case int or long or short or byte or sbyte or ushort or uint:
                    lua.PushInteger(Convert.ToInt64(obj));
                    break;
                case float or double or decimal or ulong:
                    lua.PushNumber(Convert.ToDouble(obj));
                    break;
                case LuaBaseRef reference:
                    reference.Push(lua);
                    break;
                default:
                    PushObject(L, obj);
                    break;
            }
        }

        /// <summary>__tostring of the classes: the object's ToString.</summary>
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        public static int op_ToString(IntPtr L)
        {
            object obj = ToObject(L, 1);
            LuaDLL.lua_pushstring(L, obj != null ? obj.ToString() : "null");
            return 1;
        }

        /// <summary>Length of System.Array.</summary>
        internal static int ArrayLength(IntPtr L)
        {
            Array array = (Array)CheckObject(L, 1, typeof(Array));
            LuaDLL.lua_pushinteger(L, array.Length);
            return 1;
        }

        /// <summary>The element of a System.Array at a numeric index, counted from 0 as in C#.</summary>
        internal static int ArrayGet(IntPtr L)
        {
            Array array = (Array)CheckObject(L, 1, typeof(Array));
            int index = (int)LuaDLL.luaL_checknumber(L, 2);
            if (index < 0 || index >= array.Length)
            {
                throw new LuaException("array index out of bounds: " + index + "/" + array.Length);
            }
            Push(L, array.GetValue(index));
            return 1;
        }
    }
}

// Stands in for lua-cjson of tolua's native library: the Lua module "cjson" (encode, decode, null),
// here through Newtonsoft.Json.
using System;
using System.IO;
using KeraLua;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace LuaInterface
{
    internal static class LuaCJson
    {
        private const int MaxDepth = 1000;

        /// <summary>Pushes the module table.</summary>
        internal static int Open(IntPtr L)
        {
            // Only encode, decode and null are provided here; lua-cjson's module also has new and
            // setters such as encode_sparse_array and encode_max_depth.
            Lua lua = LuaDLL.Get(L);
            LuaState state = LuaState.Get(L);
            lua.NewTable();
            lua.PushString("encode");
            state.PushFunction(Encode);
            lua.RawSet(-3);
            lua.PushString("decode");
            state.PushFunction(Decode);
            lua.RawSet(-3);
            lua.PushLightUserData(IntPtr.Zero);
            lua.SetField(-2, "null");
            return 1;
        }

        private static int Encode(IntPtr L)
        {
            ToLua.CheckArgsCount(L, 1);
            Lua lua = LuaDLL.Get(L);
            // Newtonsoft writes a forward slash unescaped, whereas lua-cjson escapes it as \/.
            lua.PushString(ToToken(lua, 1, 0).ToString(Formatting.None));
            return 1;
        }

        private static int Decode(IntPtr L)
        {
            ToLua.CheckArgsCount(L, 1);
            string text = ToLua.CheckString(L, 1);
            JToken token;
            try
            {
                using (JsonTextReader reader = new JsonTextReader(new StringReader(text ?? "")) { DateParseHandling = DateParseHandling.None })
                {
                    token = JToken.Load(reader);
                }
            }
            catch (JsonException e)
            {
                throw new LuaException("Expected value but found invalid token: " + e.Message);
            }
            PushToken(LuaDLL.Get(L), token);
            return 1;
        }

        /// <summary>A table whose keys are 1..n is an array; any other table an object.</summary>
        private static JToken ToToken(Lua lua, int index, int depth)
        {
            if (depth > MaxDepth)
            {
                throw new LuaException("Cannot serialise, excessive nesting (" + MaxDepth + ")");
            }
            index = lua.AbsIndex(index);
            switch (lua.Type(index))
            {
                case LuaType.Nil:
                // Every light userdata encodes as null here; lua-cjson accepts only the null
                // pointer and rejects other light userdata as an unsupported type.
                case LuaType.LightUserData:
                    return JValue.CreateNull();
                case LuaType.Boolean:
                    return new JValue(lua.ToBoolean(index));
                case LuaType.Number:
                    return lua.IsInteger(index) ? new JValue(lua.ToInteger(index)) : new JValue(lua.ToNumber(index));
                case LuaType.String:
                    return new JValue(lua.ToString(index, false));
                case LuaType.Table:
                    break;
                default:
                    throw new LuaException("Cannot serialise " + lua.TypeName(index) + ": type not supported");
            }
            JObject obj = new JObject();
            JArray array = new JArray();
            bool isArray = true;
            long count = 0;
            long max = 0;
            lua.PushNil();
            while (lua.Next(index))
            {
                JToken value = ToToken(lua, -1, depth + 1);
                string key;
                if (lua.Type(-2) == LuaType.Number)
                {
                    double number = lua.ToNumber(-2);
                    if (number >= 1 && number == Math.Floor(number))
                    {
                        count++;
                        max = Math.Max(max, (long)number);
                    }
                    else
                    {
                        isArray = false;
                    }
                    key = lua.IsInteger(-2) ? lua.ToInteger(-2).ToString() : number.ToString(System.Globalization.CultureInfo.InvariantCulture);
                }
                else if (lua.Type(-2) == LuaType.String)
                {
                    isArray = false;
                    key = lua.ToString(-2, false);
                }
                else
                {
                    throw new LuaException("Cannot serialise " + lua.TypeName(-2) + ": table key must be a number or string");
                }
                obj[key] = value;
                lua.Pop(1);
            }
            // A table with a hole, such as {1, nil, 3} (count 2, max 3), becomes an object keyed
            // "1" and "3" here; lua-cjson by default encodes that mildly sparse table as the array
            // [1,null,3].
            if (!isArray || count == 0 || count != max)
            {
                return obj;
            }
            for (long i = 1; i <= max; i++)
            {
                array.Add(obj[i.ToString()]);
            }
            return array;
        }

        private static void PushToken(Lua lua, JToken token)
        {
            switch (token.Type)
            {
                case JTokenType.Object:
                    lua.NewTable();
                    foreach (JProperty property in ((JObject)token).Properties())
                    {
                        lua.PushString(property.Name);
                        PushToken(lua, property.Value);
                        lua.RawSet(-3);
                    }
                    break;
                case JTokenType.Array:
                    lua.NewTable();
                    JArray array = (JArray)token;
                    for (int i = 0; i < array.Count; i++)
                    {
                        PushToken(lua, array[i]);
                        lua.RawSetInteger(-2, i + 1);
                    }
                    break;
                case JTokenType.Integer:
                    lua.PushInteger(token.Value<long>());
                    break;
                case JTokenType.Float:
                    lua.PushNumber(token.Value<double>());
                    break;
                case JTokenType.Boolean:
                    lua.PushBoolean(token.Value<bool>());
                    break;
                case JTokenType.String:
                    lua.PushString((string)token);
                    break;
                case JTokenType.Null:
                    lua.PushLightUserData(IntPtr.Zero);
                    break;
                default:
                    lua.PushString(token.ToString());
                    break;
            }
        }
    }
}

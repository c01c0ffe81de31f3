// Stands in for tolua's LuaInterface.LuaState: a Lua 5.4 state of the served KeraLua with tolua's
// registration of modules and classes (BeginModule, BeginClass, RegFunction, RegVar, EndClass),
// C# objects held as userdata whose metatable is their class table, and Lua files read through
// LuaFileUtils.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using KeraLua;
using UnityEngine;
using NativeFunction = KeraLua.LuaFunction;

namespace LuaInterface
{
    public class LuaState
    {
        /// <summary>
        /// Lua side of the class tables. A C# function answers true and its results, or false and
        /// an error, which check raises in Lua (at the caller, through the tail call), as tolua's
        /// native part raises it; a function of a table is wrapped so. A class table is its own
        /// metatable and the metatable of its objects: a name is looked up in the table, then
        /// among its getters (".get"), its integer indexer (".geti"), then in its base class
        /// (".base"); an assignment goes to a setter (".set").
        /// </summary>
        private const string Bootstrap = @"
local rawget, getmetatable, type, error, tostring = rawget, getmetatable, type, error, tostring
local function check(ok, ...)
    if not ok then
        error((...), 2)
    end
    return ...
end
local function wrap(f)
    return function(...)
        return check(f(...))
    end
end
local function index(t, k)
    local cls = getmetatable(t)
    while cls ~= nil do
        local v = rawget(cls, k)
        if v ~= nil then
            return v
        end
        local get = rawget(cls, '.get')[k]
        if get ~= nil then
            return check(get(t))
        end
        local geti = rawget(cls, '.geti')
        if geti ~= nil and type(k) == 'number' then
            return check(geti(t, k))
        end
        cls = rawget(cls, '.base')
    end
    error('field or property ' .. tostring(k) .. ' does not exist', 2)
end
local function newindex(t, k, v)
    local cls = getmetatable(t)
    while cls ~= nil do
        local set = rawget(cls, '.set')[k]
        if set ~= nil then
            return check(set(t, v))
        end
        cls = rawget(cls, '.base')
    end
    error('field or property ' .. tostring(k) .. ' does not exist', 2)
end
return wrap, index, newindex
";

        private static readonly Dictionary<IntPtr, LuaState> states = new Dictionary<IntPtr, LuaState>();

        internal readonly Lua lua;

        // The delegates that native Lua holds must live as long as the state.
        private readonly List<NativeFunction> natives = new List<NativeFunction>();
        private readonly Dictionary<Type, int> classes = new Dictionary<Type, int>();
        private readonly Dictionary<Type, int> nearestClass = new Dictionary<Type, int>();
        private readonly Dictionary<int, object> objects = new Dictionary<int, object>();
        private readonly Dictionary<object, int> objectIndex = new Dictionary<object, int>(ReferenceEqualityComparer.Instance);
        private int lastIndex;
        private readonly int wrapRef;
        private readonly int indexRef;
        private readonly int newindexRef;
        private readonly int gcRef;
        private readonly int handlerRef;
        private readonly int uboxRef;

        /// <summary>
        /// A state with Lua's basic library, the System.Object and System.Array classes; the
        /// client opens the other libraries (LuaClient.OpenLibs).
        /// </summary>
        public LuaState()
        {
            lua = new Lua(false);
            lua.Encoding = Encoding.UTF8;
            lua.OpenBasicLibrary();
            lua.Pop(lua.GetTop());
            states[lua.Handle] = this;

            if (lua.LoadString(Bootstrap, "=tolua") != LuaStatus.OK || lua.PCall(0, 3, 0) != LuaStatus.OK)
            {
                throw new LuaException(lua.ToString(-1));
            }
            newindexRef = lua.Ref(LuaRegistry.Index);
            indexRef = lua.Ref(LuaRegistry.Index);
            wrapRef = lua.Ref(LuaRegistry.Index);
            lua.PushCFunction(Keep(Collect));
            gcRef = lua.Ref(LuaRegistry.Index);
            lua.PushCFunction(Keep(Traceback));
            handlerRef = lua.Ref(LuaRegistry.Index);

            // Objects already in Lua, by index, held weakly so that their userdata can be collected.
            lua.NewTable();
            lua.NewTable();
            lua.PushString("v");
            lua.SetField(-2, "__mode");
            lua.SetMetaTable(-2);
            uboxRef = lua.Ref(LuaRegistry.Index);

            BeginModule(null);
            BeginModule("System");
            BeginClass(typeof(object), null);
            EndClass();
            BeginClass(typeof(Array), typeof(object));
            RegVar("Length", ToLua.ArrayLength, null);
            RegFunction(".geti", ToLua.ArrayGet);
            EndClass();
            EndModule();
            EndModule();
        }

        /// <summary>The state that a Lua thread (the main one or a coroutine) belongs to.</summary>
        internal static LuaState Get(IntPtr L)
        {
            return states[Lua.FromIntPtr(L).MainThread.Handle];
        }

        /// <summary>Opens the module of that name in the module on top (the globals for null).</summary>
        public bool BeginModule(string name)
        {
            if (name == null)
            {
                lua.PushGlobalTable();
                return true;
            }
            lua.PushString(name);
            if (lua.RawGet(-2) != LuaType.Table)
            {
                lua.Pop(1);
                lua.NewTable();
                lua.PushString(name);
                lua.PushCopy(-2);
                lua.RawSet(-4);
            }
            return true;
        }

        public void EndModule()
        {
            lua.Pop(1);
        }

        /// <summary>
        /// Opens the class table of t in the module on top, named after the type, its objects
        /// finding what its base class has.
        /// </summary>
        public int BeginClass(Type t, Type baseType, string name = null)
        {
            if (name == null)
            {
                name = t.Name;
                int tick = name.IndexOf('`');
                if (tick > 0)
                {
                    name = name.Substring(0, tick);
                }
            }
            lua.PushString(name);
            if (lua.RawGet(-2) != LuaType.Table)
            {
                lua.Pop(1);
                lua.NewTable();
                lua.PushString(name);
                lua.PushCopy(-2);
                lua.RawSet(-4);
            }
            SetField(".name", t.FullName);
            lua.NewTable();
            lua.SetField(-2, ".get");
            lua.NewTable();
            lua.SetField(-2, ".set");
            SetRef("__index", indexRef);
            SetRef("__newindex", newindexRef);
            SetRef("__gc", gcRef);
            RegFunction("__tostring", ToLua.op_ToString);
            int baseClass = baseType != null ? ClassOf(baseType) : 0;
            if (baseClass != 0)
            {
                SetRef(".base", baseClass);
            }
            lua.PushCopy(-1);
            lua.SetMetaTable(-2);

            lua.PushCopy(-1);
            int reference = lua.Ref(LuaRegistry.Index);
            classes[t] = reference;
            nearestClass.Clear();
            return reference;
        }

        public void EndClass()
        {
            lua.Pop(1);
        }

        /// <summary>
        /// Puts the function under that name in the class or module on top; an indexer (".geti")
        /// raw, as index calls it.
        /// </summary>
        public void RegFunction(string name, LuaCSFunction func)
        {
            lua.PushString(name);
            PushFunction(func, !name.StartsWith("."));
            lua.RawSet(-3);
        }

        /// <summary>Gives the class on top a field of that name read and written through get and set.</summary>
        public void RegVar(string name, LuaCSFunction get, LuaCSFunction set)
        {
            if (get != null)
            {
                lua.GetField(-1, ".get");
                lua.PushString(name);
                PushFunction(get, false);
                lua.RawSet(-3);
                lua.Pop(1);
            }
            if (set != null)
            {
                lua.GetField(-1, ".set");
                lua.PushString(name);
                PushFunction(set, false);
                lua.RawSet(-3);
                lua.Pop(1);
            }
        }

        /// <summary>Runs that Lua file, read through LuaFileUtils.</summary>
        public void DoFile(string fileName)
        {
            Run(ReadFile(fileName), "@" + fileName);
        }

        /// <summary>Runs that Lua file with the code of prefix ahead of it, as one chunk.</summary>
        public void DoFile(string fileName, byte[] prefix)
        {
            byte[] file = ReadFile(fileName);
            byte[] chunk = new byte[prefix.Length + 1 + file.Length];
            prefix.CopyTo(chunk, 0);
            chunk[prefix.Length] = (byte)'\n';
            file.CopyTo(chunk, prefix.Length + 1);
            Run(chunk, "@" + fileName);
        }

        public void DoString(string chunk, string chunkName = "LuaState.cs")
        {
            Run(Encoding.UTF8.GetBytes(chunk), chunkName);
        }

        /// <summary>The function at that dotted path of the globals, or null.</summary>
        public LuaFunction GetFunction(string name, bool beLogMiss = true)
        {
            if (PushPath(name) == LuaType.Function)
            {
                return new LuaFunction(lua.Ref(LuaRegistry.Index), this);
            }
            lua.Pop(1);
            if (beLogMiss)
            {
                Debug.LogWarning("Lua function " + name + " not exists");
            }
            return null;
        }

        /// <summary>The table at that dotted path of the globals, or null.</summary>
        public LuaTable GetTable(string fullPath, bool beLogMiss = true)
        {
            if (PushPath(fullPath) == LuaType.Table)
            {
                return new LuaTable(lua.Ref(LuaRegistry.Index), this);
            }
            lua.Pop(1);
            if (beLogMiss)
            {
                Debug.LogWarning("Lua table " + fullPath + " not exists");
            }
            return null;
        }

        /// <summary>Sets the value at that dotted path of the globals (nil for null).</summary>
        public object this[string fullPath]
        {
            set
            {
                int dot = fullPath.LastIndexOf('.');
                if (dot < 0)
                {
                    ToLua.Push(lua.Handle, value);
                    lua.SetGlobal(fullPath);
                    return;
                }
                if (PushPath(fullPath.Substring(0, dot)) == LuaType.Table)
                {
                    lua.PushString(fullPath.Substring(dot + 1));
                    ToLua.Push(lua.Handle, value);
                    lua.RawSet(-3);
                }
                lua.Pop(1);
            }
        }

        /// <summary>Lua's standard libraries, and require finding modules through LuaFileUtils.</summary>
        internal void OpenStandardLibs()
        {
            lua.OpenLibs();
            lua.GetGlobal("package");
            lua.GetField(-1, "searchers");
            int count = (int)lua.RawLen(-1);
            for (int i = count; i >= 2; i--)
            {
                lua.RawGetInteger(-1, i);
                lua.RawSetInteger(-2, i + 1);
            }
            lua.PushCFunction(Keep(Loader));
            lua.RawSetInteger(-2, 2);
            lua.Pop(2);
        }

        /// <summary>Makes a module of that opener's table loaded under that name (require gives it).</summary>
        internal void OpenModule(string name, LuaCSFunction open)
        {
            lua.GetField(LuaRegistry.Index, "_LOADED");
            lua.PushString(name);
            PushFunction(open);
            lua.Call(0, 1);
            lua.RawSet(-3);
            lua.Pop(1);
        }

        /// <summary>Calls the function with those arguments; a Lua error becomes a LuaException.</summary>
        internal void Call(LuaBaseRef func, object[] args)
        {
            int top = lua.GetTop();
            lua.RawGetInteger(LuaRegistry.Index, handlerRef);
            func.Push(lua);
            foreach (object arg in args)
            {
                ToLua.Push(lua.Handle, arg);
            }
            LuaStatus status = lua.PCall(args.Length, 0, top + 1);
            string error = status != LuaStatus.OK ? lua.ToString(-1) : null;
            lua.SetTop(top);
            if (error != null)
            {
                throw new LuaException(error);
            }
        }

        internal void Unref(int reference)
        {
            lua.Unref(LuaRegistry.Index, reference);
        }

        /// <summary>Pushes the object as its userdata, the same one while Lua still holds it.</summary>
        internal void PushObject(Lua L, object obj)
        {
            L.RawGetInteger(LuaRegistry.Index, uboxRef);
            int index;
            if (objectIndex.TryGetValue(obj, out index))
            {
                if (L.RawGetInteger(-1, index) == LuaType.UserData)
                {
                    L.Remove(-2);
                    return;
                }
                L.Pop(1);
            }
            index = ++lastIndex;
            objects[index] = obj;
            objectIndex[obj] = index;
            Marshal.WriteInt32(L.NewUserData(sizeof(int)), index);
            L.RawGetInteger(LuaRegistry.Index, ClassOf(obj.GetType()));
            L.SetMetaTable(-2);
            L.PushCopy(-1);
            L.RawSetInteger(-3, index);
            L.Remove(-2);
        }

        /// <summary>The object of the userdata at that slot, or null for any other value.</summary>
        internal object ToObject(Lua L, int stackPos)
        {
            if (L.Type(stackPos) != LuaType.UserData)
            {
                return null;
            }
            object obj;
            objects.TryGetValue(Marshal.ReadInt32(L.ToUserData(stackPos)), out obj);
            return obj;
        }

        /// <summary>The class table of the type or of its nearest registered base type.</summary>
        private int ClassOf(Type type)
        {
            int reference;
            if (!nearestClass.TryGetValue(type, out reference))
            {
                Type t = type;
                while (t != null && !classes.TryGetValue(t, out reference))
                {
                    t = t.BaseType;
                }
                nearestClass[type] = reference;
            }
            return reference;
        }

        private NativeFunction Keep(NativeFunction native)
        {
            natives.Add(native);
            return native;
        }

        /// <summary>
        /// Pushes the C# function, wrapped so that the error it reports is raised in Lua; raw for
        /// the getters, setters and indexer, whose caller (index, newindex) raises it.
        /// </summary>
        internal void PushFunction(LuaCSFunction func, bool wrapped = true)
        {
            if (wrapped)
            {
                lua.RawGetInteger(LuaRegistry.Index, wrapRef);
            }
            lua.PushCFunction(Keep(L => LuaDLL.Invoke(func, L)));
            if (wrapped)
            {
                lua.Call(1, 1);
            }
        }

        private void SetField(string name, string value)
        {
            lua.PushString(value);
            lua.SetField(-2, name);
        }

        private void SetRef(string name, int reference)
        {
            lua.PushString(name);
            lua.RawGetInteger(LuaRegistry.Index, reference);
            lua.RawSet(-3);
        }

        /// <summary>Pushes the value at that dotted path of the globals (nil where a part is no table).</summary>
        private LuaType PushPath(string fullPath)
        {
            string[] parts = fullPath.Split('.');
            LuaType type = lua.GetGlobal(parts[0]);
            for (int i = 1; i < parts.Length; i++)
            {
                if (type != LuaType.Table)
                {
                    lua.Pop(1);
                    lua.PushNil();
                    return LuaType.Nil;
                }
                lua.PushString(parts[i]);
                type = lua.RawGet(-2);
                lua.Remove(-2);
            }
            return type;
        }

        private byte[] ReadFile(string fileName)
        {
            byte[] buffer = LuaFileUtils.Instance.ReadFile(fileName);
            if (buffer == null)
            {
                throw new LuaException("cannot open " + fileName);
            }
            return buffer;
        }

        private void Run(byte[] chunk, string chunkName)
        {
            int top = lua.GetTop();
            lua.RawGetInteger(LuaRegistry.Index, handlerRef);
            LuaStatus status = lua.LoadBuffer(chunk, chunkName);
            if (status == LuaStatus.OK)
            {
                status = lua.PCall(0, 0, top + 1);
            }
            string error = status != LuaStatus.OK ? lua.ToString(-1) : null;
            lua.SetTop(top);
            if (error != null)
            {
                throw new LuaException(error);
            }
        }

        /// <summary>__gc of the userdata: C# lets go of its object.</summary>
        private int Collect(IntPtr L)
        {
            Lua state = Lua.FromIntPtr(L);
            if (state.Type(1) != LuaType.UserData)
            {
                return 0;
            }
            int index = Marshal.ReadInt32(state.ToUserData(1));
            object obj;
            if (objects.Remove(index, out obj) && objectIndex.TryGetValue(obj, out int current) && current == index)
            {
                objectIndex.Remove(obj);
            }
            return 0;
        }

        /// <summary>Message handler of the protected calls: the error with Lua's traceback.</summary>
        private static int Traceback(IntPtr L)
        {
            Lua state = LuaDLL.Get(L);
            string message = state.ToString(1) ?? state.TypeName(1);
            state.Traceback(state, message, 1);
            return 1;
        }

        /// <summary>The searcher that require asks first: the module's file through LuaFileUtils.</summary>
        private static int Loader(IntPtr L)
        {
            Lua state = LuaDLL.Get(L);
            string fileName = state.ToString(1).Replace('.', '/');
            byte[] buffer = LuaFileUtils.Instance.ReadFile(fileName);
            if (buffer == null)
            {
                state.PushString("\n\tno file '" + fileName + ".lua' in the Lua bundles");
                return 1;
            }
            // The chunk, or the message of its syntax error, which require then reports.
            state.LoadBuffer(buffer, "@" + fileName + ".lua");
            return 1;
        }
    }
}

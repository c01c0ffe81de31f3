// Stands in for tolua's LuaInterface.LuaCSFunction: a C# function that Lua calls with its state and
// that returns how many results it pushed.
using System;

namespace LuaInterface
{
    public delegate int LuaCSFunction(IntPtr luaState);
}

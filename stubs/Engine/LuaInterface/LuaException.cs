// Stands in for tolua's LuaInterface.LuaException: a Lua error (with its traceback) seen from C#,
// or a wrong argument that a wrap turns into a Lua error.
using System;

namespace LuaInterface
{
    public class LuaException : Exception
    {
        public LuaException(string message) : base(message)
        {
        }
    }
}

// Stands in for tolua's LuaInterface.MonoPInvokeCallbackAttribute, which marks a method that Lua
// calls back (for IL2CPP); it only names the delegate type.
using System;

namespace LuaInterface
{
    [AttributeUsage(AttributeTargets.Method)]
    public class MonoPInvokeCallbackAttribute : Attribute
    {
        public MonoPInvokeCallbackAttribute(Type type)
        {
        }
    }
}

// Stand-in for Unity's AOT.MonoPInvokeCallbackAttribute, which marks a method that native code calls
// back; it only names the delegate type.
using System;

namespace AOT
{
    [AttributeUsage(AttributeTargets.Method)]
    public class MonoPInvokeCallbackAttribute : Attribute
    {
        public MonoPInvokeCallbackAttribute(Type type)
        {
        }
    }
}

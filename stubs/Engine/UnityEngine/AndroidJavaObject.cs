// Stand-in for UnityEngine.AndroidJavaObject: the Java class of that name is the C# class of the same
// full name in stubs/Engine/Android/ (package = namespace), and Call/CallStatic invoke its method of
// that name, as JNI would.
using System;
using System.Reflection;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        private readonly Type type;
        private readonly object instance;

        public AndroidJavaObject(string className, params object[] args)
        {
            type = typeof(AndroidJavaObject).Assembly.GetType(className);
            if (type == null)
            {
                throw new UnityException("java.lang.ClassNotFoundException: " + className);
            }
            instance = Activator.CreateInstance(type, args);
        }

        public void Call(string methodName, params object[] args)
        {
            Invoke(BindingFlags.Instance, methodName, args);
        }

        public void CallStatic(string methodName, params object[] args)
        {
            Invoke(BindingFlags.Static, methodName, args);
        }

        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
        {
            return (ReturnType)Invoke(BindingFlags.Static, methodName, args);
        }

        private object Invoke(BindingFlags kind, string methodName, object[] args)
        {
            foreach (MethodInfo m in type.GetMethods(BindingFlags.Public | kind))
            {
                if (m.Name == methodName && m.GetParameters().Length == args.Length)
                {
                    return m.Invoke(kind == BindingFlags.Static ? null : instance, args);
                }
            }
            throw new UnityException("java.lang.NoSuchMethodError: " + type.FullName + "." + methodName);
        }
    }
}

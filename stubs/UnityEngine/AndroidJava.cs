// Stand-ins for Unity's bridge to Java. A Java class is played by the C# class of the same full
// name in stubs/Android, called by reflection: objects come back wrapped, wrapped arguments are
// unwrapped, and an unknown class or method throws.
using System;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public delegate void AndroidJavaRunnable();

    public class AndroidJavaObject
    {
        internal object instance;
        internal Type type;

        internal AndroidJavaObject()
        {
        }

        internal AndroidJavaObject(object instance)
        {
            this.instance = instance;
            type = instance.GetType();
        }

        public void Call(string methodName, params object[] args)
        {
            Invoke(instance, methodName, args);
        }

        public T Call<T>(string methodName, params object[] args)
        {
            return Wrap<T>(Invoke(instance, methodName, args));
        }

        internal object Invoke(object target, string methodName, object[] args)
        {
            MethodInfo m = type.GetMethods().FirstOrDefault(x => x.Name == methodName && x.GetParameters().Length == args.Length)
                ?? throw new MissingMethodException(type.FullName, methodName);
            return m.Invoke(target, args.Select(a => a is AndroidJavaObject o ? o.instance : a).ToArray());
        }

        internal static T Wrap<T>(object value)
        {
            return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(value) : (T)value;
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className)
        {
            type = typeof(AndroidJavaClass).Assembly.GetType(className) ?? throw new TypeLoadException("No Java class " + className);
        }

        public void CallStatic(string methodName, params object[] args)
        {
            Invoke(null, methodName, args);
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            return Wrap<T>(Invoke(null, methodName, args));
        }

        public T GetStatic<T>(string fieldName)
        {
            return Wrap<T>(type.GetField(fieldName).GetValue(null));
        }
    }
}

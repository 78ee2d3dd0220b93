// Stand-in for Unity's Android bridge (AndroidJavaClass, AndroidJavaObject, AndroidJavaException).
// Java classes are C# stand-ins looked up by name (see JavaStandIns.cs); methods are called by name.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public class AndroidJavaException : Exception
    {
        public AndroidJavaException(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// Unlike Unity's, this class has no Dispose and does not implement IDisposable.
    /// </summary>
    public class AndroidJavaObject
    {
        private readonly object java;

        internal AndroidJavaObject(object java)
        {
            this.java = java;
        }

        public void Call(string methodName, params object[] args)
        {
            Invoke(methodName, BindingFlags.InvokeMethod, args);
        }

        public T Call<T>(string methodName, params object[] args)
        {
            return Wrap<T>(Invoke(methodName, BindingFlags.InvokeMethod, args));
        }

        public void CallStatic(string methodName, params object[] args)
        {
            Invoke(methodName, BindingFlags.InvokeMethod, args);
        }

        public T GetStatic<T>(string fieldName)
        {
            return Wrap<T>(Invoke(fieldName, BindingFlags.GetField, new object[0]));
        }

        private object Invoke(string name, BindingFlags kind, object[] args)
        {
            try
            {
                BindingFlags flags = kind | BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static;
                return java.GetType().InvokeMember(name, flags, null, java, args);
            }
            catch (MissingMemberException)
            {
                throw new AndroidJavaException("java.lang.NoSuchMethodError: " + name);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        private static T Wrap<T>(object value)
        {
            if (typeof(T) == typeof(AndroidJavaObject) && value != null && !(value is AndroidJavaObject))
            {
                value = new AndroidJavaObject(value);
            }
            return (T)value;
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        private static readonly Dictionary<string, Func<object>> classes = new Dictionary<string, Func<object>>
        {
            { "edu.Ka", () => new JavaEduKa() },
            { "com.unity3d.player.UnityPlayer", () => new JavaUnityPlayer() },
        };

        public AndroidJavaClass(string className) : base(Find(className))
        {
        }

        private static object Find(string className)
        {
            if (!classes.TryGetValue(className, out Func<object> make))
            {
                throw new AndroidJavaException("java.lang.ClassNotFoundException: " + className);
            }
            return make();
        }
    }
}

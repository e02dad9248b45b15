// Stand-in for the Unity engine's Android bridge, AndroidJavaObject and AndroidJavaClass (the phone's Java side; it only notes what it is asked; nothing from the engine's maker copied).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    // A Java object on the phone. Calls do nothing but note the method name in Calls; calls that
    // return something give the type's default value (false, 0, null).
    public class AndroidJavaObject : IDisposable
    {
        // Every method name the game called on the Java side, in order. A host or test reads and
        // clears it.
        public static List<string> Calls = new List<string>();

        private readonly string javaClassName;

        public AndroidJavaObject(string className, params object[] args)
        {
            javaClassName = className;
        }

        public void Call(string methodName, params object[] args)
        {
            Calls.Add(methodName);
        }

        public T Call<T>(string methodName, params object[] args)
        {
            Calls.Add(methodName);
            return default(T);
        }

        // A static field read. An object-typed field (such as UnityPlayer's "currentActivity") gives
        // a stand-in object, so that calls on it are noted like any other; other fields give the
        // type's default value.
        public T GetStatic<T>(string fieldName)
        {
            if (typeof(T) == typeof(AndroidJavaObject))
            {
                return (T)(object)new AndroidJavaObject(javaClassName + "." + fieldName);
            }
            return default(T);
        }

        public void Dispose()
        {
        }
    }

    // A Java class on the phone; its static fields are read with GetStatic.
    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className)
            : base(className)
        {
        }
    }
}

// Stand-in for the device's Java bridge: each call prints what it would ask of Java and answers
// a new bridge object, the member's name for a string, or the type's default.
using System;
using System.Linq;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        protected readonly string className;

        public AndroidJavaObject(string className, params object[] args) { this.className = className; }

        protected T Answer<T>(string member, object[] args)
        {
            Console.WriteLine("android: " + className + " " + member + " " + string.Join(" ", args.Select(a => Convert.ToString(a))));
            if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(className + "." + member);
            if (typeof(T) == typeof(string)) return (T)(object)member;
            return default(T);
        }

        public void Call(string methodName, params object[] args) { Answer<object>(methodName, args); }
        public T Call<T>(string methodName, params object[] args) { return Answer<T>(methodName, args); }
        public T CallStatic<T>(string methodName, params object[] args) { return Answer<T>(methodName, args); }
        public T Get<T>(string fieldName) { return Answer<T>(fieldName, new object[0]); }
        public T GetStatic<T>(string fieldName) { return Answer<T>(fieldName, new object[0]); }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}

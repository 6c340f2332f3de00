// Stand-in for Unity's Android bridge (AndroidJavaClass and AndroidJavaObject). A Java class name
// resolves to the stand-in class in stubs/Android that carries it in a JavaClass attribute; an
// unknown name throws, as on a device without that class. Calls go by method name.
using System;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Class)]
    public class JavaClassAttribute : Attribute
    {
        public readonly string Name;
        public JavaClassAttribute(string name) { Name = name; }
    }

    public class AndroidJavaObject
    {
        internal readonly object m_Instance;
        internal AndroidJavaObject(object instance) { m_Instance = instance; }

        internal static object Invoke(Type type, object target, string method, object[] args)
        {
            object[] plain = args.Select(a => a is AndroidJavaObject j ? j.m_Instance : a).ToArray();
            // Takes the first method with that name and argument count, ignoring the arguments'
            // types, where Unity matches a JNI signature built from them.
            MethodInfo mi = type.GetMethods(BindingFlags.Public | BindingFlags.Static | BindingFlags.Instance)
                .FirstOrDefault(m => m.Name == method && m.IsStatic == (target == null) && m.GetParameters().Length == plain.Length);
            // A plain Exception here, where Unity throws AndroidJavaException.
            if (mi == null) throw new Exception("java.lang.NoSuchMethodError: " + method);
            ParameterInfo[] ps = mi.GetParameters();
            for (int i = 0; i < plain.Length; i++)
                if (plain[i] != null && ps[i].ParameterType.IsPrimitive) plain[i] = Convert.ChangeType(plain[i], ps[i].ParameterType);
            return mi.Invoke(target, plain);
        }

        internal static T Wrap<T>(object value)
        {
            if (typeof(T) == typeof(AndroidJavaObject)) return value == null ? default(T) : (T)(object)new AndroidJavaObject(value);
            return (T)value;
        }

        public void Call(string methodName, params object[] args) { Invoke(m_Instance.GetType(), m_Instance, methodName, args); }
        public T Call<T>(string methodName, params object[] args) { return Wrap<T>(Invoke(m_Instance.GetType(), m_Instance, methodName, args)); }
        public override string ToString() { return m_Instance.GetType().GetCustomAttribute<JavaClassAttribute>().Name + "@" + m_Instance.GetHashCode().ToString("x"); }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        readonly Type m_Type;

        public AndroidJavaClass(string className) : base(null)
        {
            m_Type = typeof(AndroidJavaClass).Assembly.GetTypes()
                .FirstOrDefault(t => t.GetCustomAttribute<JavaClassAttribute>()?.Name == className);
            // An unknown class throws a plain Exception here, where Unity throws
            // AndroidJavaException.
            if (m_Type == null) throw new Exception("java.lang.ClassNotFoundException: " + className);
        }

        public void CallStatic(string methodName, params object[] args) { Invoke(m_Type, null, methodName, args); }
        public T CallStatic<T>(string methodName, params object[] args) { return Wrap<T>(Invoke(m_Type, null, methodName, args)); }
        public T GetStatic<T>(string fieldName)
        {
            MemberInfo m = m_Type.GetMember(fieldName, BindingFlags.Public | BindingFlags.Static).FirstOrDefault();
            if (m == null) throw new Exception("java.lang.NoSuchFieldError: " + fieldName);
            return Wrap<T>(m is FieldInfo f ? f.GetValue(null) : ((PropertyInfo)m).GetValue(null));
        }
        public override string ToString() { return "class " + m_Type.GetCustomAttribute<JavaClassAttribute>().Name; }
    }
}

// Stand-in for Unity's Android bridge: a "Java" class is the C# class of the same full name, reached by reflection.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public delegate void AndroidJavaRunnable();

    public class AndroidJavaObject
    {
        const BindingFlags AnyAccess = BindingFlags.Public | BindingFlags.NonPublic;
        static readonly Dictionary<string, Type> classes = new Dictionary<string, Type>();

        readonly Type type;

        // The wrapped object (stand-in only); null for an AndroidJavaClass.
        public object Instance { get; private set; }

        internal AndroidJavaObject(Type type, object instance)
        {
            this.type = type;
            Instance = instance;
        }

        public AndroidJavaObject(string className, params object[] args)
        {
            type = FindClass(className);
            object[] values = Unwrap(args);
            MethodBase ctor = Pick(type.GetConstructors(BindingFlags.Instance | AnyAccess), values, type, ".ctor");
            Instance = Run(ctor, null, values);
        }

        // Stand-in only: null stays null, a wrapper stays as it is.
        public static AndroidJavaObject Wrap(object o)
        {
            if (o == null)
            {
                return null;
            }
            return o as AndroidJavaObject ?? new AndroidJavaObject(o.GetType(), o);
        }

        public void Call(string methodName, params object[] args)
        {
            CallMethod(methodName, args, false);
        }

        public T Call<T>(string methodName, params object[] args)
        {
            return Result<T>(CallMethod(methodName, args, false));
        }

        public void CallStatic(string methodName, params object[] args)
        {
            CallMethod(methodName, args, true);
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            return Result<T>(CallMethod(methodName, args, true));
        }

        // A field or a property.
        public T Get<T>(string fieldName)
        {
            return Result<T>(Member(fieldName, false));
        }

        public T GetStatic<T>(string fieldName)
        {
            return Result<T>(Member(fieldName, true));
        }

        internal static Type FindClass(string className)
        {
            Type found;
            if (classes.TryGetValue(className, out found))
            {
                return found;
            }
            foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                found = asm.GetType(className);
                if (found != null)
                {
                    classes[className] = found;
                    return found;
                }
            }
            // A missing class ends in a plain Exception here, whereas Unity throws
            // AndroidJavaException when the JVM cannot find the class.
            throw new Exception("Java class not found: " + className);
        }

        object CallMethod(string methodName, object[] args, bool isStatic)
        {
            object[] values = Unwrap(args);
            BindingFlags flags = AnyAccess | (isStatic ? BindingFlags.Static | BindingFlags.FlattenHierarchy : BindingFlags.Instance);
            List<MethodBase> named = new List<MethodBase>();
            foreach (MethodInfo m in type.GetMethods(flags))
            {
                if (m.Name == methodName)
                {
                    named.Add(m);
                }
            }
            return Run(Pick(named.ToArray(), values, type, methodName), isStatic ? null : Instance, values);
        }

        object Member(string name, bool isStatic)
        {
            BindingFlags flags = AnyAccess | BindingFlags.DeclaredOnly | (isStatic ? BindingFlags.Static : BindingFlags.Instance);
            object target = isStatic ? null : Instance;
            for (Type t = type; t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, flags);
                if (f != null)
                {
                    return f.GetValue(target);
                }
                PropertyInfo p = t.GetProperty(name, flags);
                if (p != null)
                {
                    return p.GetValue(target);
                }
            }
            // Here an unknown name gives MissingFieldException after both fields and properties
            // were tried, whereas Unity reads Java fields only and throws AndroidJavaException for
            // one it cannot find.
            throw new MissingFieldException(type.FullName, name);
        }

        // AndroidJavaObject arguments go in as the objects they wrap; proxies and runnables as they are.
        static object[] Unwrap(object[] args)
        {
            if (args == null)
            {
                return new object[0];
            }
            object[] values = new object[args.Length];
            for (int i = 0; i < args.Length; i++)
            {
                AndroidJavaObject wrapped = args[i] as AndroidJavaObject;
                values[i] = wrapped != null ? wrapped.Instance : args[i];
            }
            return values;
        }

        // The first member with that many parameters that takes these arguments, else the first with that many.
        internal static MethodBase Pick(MethodBase[] candidates, object[] args, Type type, string name)
        {
            MethodBase first = null;
            foreach (MethodBase m in candidates)
            {
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length != args.Length)
                {
                    continue;
                }
                if (first == null)
                {
                    first = m;
                }
                bool fits = true;
                for (int i = 0; i < ps.Length && fits; i++)
                {
                    fits = Fits(args[i], ps[i].ParameterType);
                }
                if (fits)
                {
                    return m;
                }
            }
            if (first == null)
            {
                throw new MissingMethodException(type.FullName, name + " (" + args.Length + " arguments)");
            }
            // Unity instead matches a JNI signature built from the argument types and throws
            // AndroidJavaException when none exists, so a call it would reject can still run here
            // with converted arguments.
            return first;
        }

        static bool Fits(object value, Type t)
        {
            if (value == null)
            {
                return !t.IsValueType;
            }
            return t.IsInstanceOfType(value) || t == typeof(AndroidJavaObject)
                || ((t.IsPrimitive || t.IsEnum) && value.GetType().IsPrimitive);
        }

        internal static object Run(MethodBase m, object target, object[] args)
        {
            ParameterInfo[] ps = m.GetParameters();
            object[] values = new object[args.Length];
            for (int i = 0; i < args.Length; i++)
            {
                values[i] = Convert(args[i], ps[i].ParameterType);
            }
            try
            {
                ConstructorInfo ctor = m as ConstructorInfo;
                return ctor != null ? ctor.Invoke(values) : m.Invoke(target, values);
            }
            catch (TargetInvocationException e)
            {
                // The invoked method's own exception is rethrown with its original stack, where
                // Unity would report an exception raised on the Java side as AndroidJavaException.
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        static object Convert(object value, Type t)
        {
            if (value == null || t.IsInstanceOfType(value))
            {
                return value;
            }
            if (t == typeof(AndroidJavaObject))
            {
                return Wrap(value);
            }
            if (t.IsEnum)
            {
                return Enum.ToObject(t, value);
            }
            if (value is IConvertible && (t.IsPrimitive || t == typeof(string)))
            {
                return System.Convert.ChangeType(value, t, CultureInfo.InvariantCulture);
            }
            return value;
        }

        // Asked for as AndroidJavaObject, a result is wrapped; other types are converted.
        static T Result<T>(object value)
        {
            if (typeof(T) == typeof(AndroidJavaObject))
            {
                return (T)(object)Wrap(value);
            }
            AndroidJavaObject wrapped = value as AndroidJavaObject;
            if (wrapped != null)
            {
                value = wrapped.Instance;
            }
            return value == null ? default(T) : (T)Convert(value, typeof(T));
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(FindClass(className), null)
        {
        }
    }

    // A Java interface implemented in C#: Invoke calls the proxy's own method of that name.
    public class AndroidJavaProxy
    {
        /// <summary>
        /// The interface name is ignored here, while Unity resolves it as a Java class, so a wrong
        /// name fails in Unity but not in this stub.
        /// </summary>
        public AndroidJavaProxy(string javaInterface)
        {
        }

        // The proxy's own (even private) method with that name and argument count; arguments that are
        // not primitives or strings arrive wrapped as AndroidJavaObject.
        public virtual object Invoke(string methodName, object[] args)
        {
            object[] values = new object[args == null ? 0 : args.Length];
            for (int i = 0; i < values.Length; i++)
            {
                object a = args[i];
                values[i] = a == null || a is string || a.GetType().IsPrimitive ? a : AndroidJavaObject.Wrap(a);
            }
            List<MethodBase> named = new List<MethodBase>();
            BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = GetType(); t != typeof(AndroidJavaProxy); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(flags))
                {
                    if (m.Name == methodName)
                    {
                        named.Add(m);
                    }
                }
            }
            return AndroidJavaObject.Run(AndroidJavaObject.Pick(named.ToArray(), values, GetType(), methodName), this, values);
        }
    }
}

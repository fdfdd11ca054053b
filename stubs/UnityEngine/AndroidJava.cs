// Stand-in for Unity's Android bridge (AndroidJavaClass/AndroidJavaObject/AndroidJNI). The device is
// this host: each Java class the game names is a small C# stand-in registered by class name
// (AndroidJava.Register), whose methods are called by name. UnitySendMessage delivers a Java-side
// reply to a named GameObject on a later frame, as the Unity player does.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class AndroidJavaException : Exception
	{
		public AndroidJavaException(string message) : base(message) { }
	}

	public static class AndroidJava
	{
		static readonly Dictionary<string, Type> classes = new Dictionary<string, Type>();
		static readonly Dictionary<IntPtr, object> handles = new Dictionary<IntPtr, object>();
		static long nextHandle;

		static AndroidJava()
		{
			Register("java.lang.String", typeof(JavaString));
			Register("java.util.HashMap", typeof(JavaHashMap));
		}

		static string Normalize(string name) => name.Replace('/', '.');
		public static void Register(string javaClassName, Type standIn) { lock (classes) classes[Normalize(javaClassName)] = standIn; }
		internal static Type Find(string javaClassName)
		{
			lock (classes)
				if (classes.TryGetValue(Normalize(javaClassName), out Type t)) return t;
			throw new AndroidJavaException("java.lang.ClassNotFoundException: " + javaClassName);
		}

		/// <summary>Calls the method named `method` on the GameObject named `gameObjectName` on the next frame.</summary>
		public static void UnitySendMessage(string gameObjectName, string method, string message)
		{
			Engine.Post(() =>
			{
				GameObject go = GameObject.Find(gameObjectName);
				if (go == null) { Debug.LogWarning("UnitySendMessage: no GameObject " + gameObjectName); return; }
				go.SendMessage(method, message);
			});
		}

		internal static IntPtr Handle(object o)
		{
			lock (handles)
			{
				foreach (var kv in handles) if (ReferenceEquals(kv.Value, o)) return kv.Key;
				var h = new IntPtr(++nextHandle);
				handles[h] = o;
				return h;
			}
		}
		internal static object FromHandle(IntPtr h) { lock (handles) return handles.TryGetValue(h, out object o) ? o : null; }

		internal static object Unwrap(object a) => a is AndroidJavaObject j ? j.instance : a;

		internal static object Invoke(Type type, object target, string method, object[] args)
		{
			object[] raw = (args ?? new object[0]).Select(Unwrap).ToArray();
			BindingFlags flags = BindingFlags.Public | (target == null ? BindingFlags.Static : BindingFlags.Instance);
			MethodInfo m = type.GetMethods(flags).FirstOrDefault(x => x.Name == method && Fits(x.GetParameters(), raw));
			if (m == null) throw new AndroidJavaException("java.lang.NoSuchMethodError: " + type.Name + "." + method);
			try { return m.Invoke(target, raw); }
			catch (TargetInvocationException e) { throw new AndroidJavaException(e.InnerException.ToString()); }
		}

		static bool Fits(ParameterInfo[] ps, object[] args)
		{
			if (ps.Length != args.Length) return false;
			for (int i = 0; i < ps.Length; i++)
				if (args[i] != null && !ps[i].ParameterType.IsInstanceOfType(args[i])) return false;
			return true;
		}

		internal static T Convert<T>(object result)
		{
			if (typeof(T) == typeof(AndroidJavaObject)) return result == null ? default : (T)(object)new AndroidJavaObject(result);
			if (result == null) return default;
			if (result is T t) return t;
			if (typeof(T) == typeof(string)) return (T)(object)result.ToString();
			return (T)System.Convert.ChangeType(result, typeof(T));
		}
	}

	/// <summary>java.lang.String.</summary>
	public sealed class JavaString
	{
		readonly string value;
		public JavaString(string value) { this.value = value; }
		public override string ToString() => value;
	}

	/// <summary>java.util.HashMap.</summary>
	public sealed class JavaHashMap : Dictionary<object, object>
	{
		public object put(object key, object value)
		{
			// Keys are stored by their ToString() text, so two different keys with equal text
			// share one entry, unlike java.util.HashMap, which uses the key's equals and hashCode.
			TryGetValue(key.ToString(), out object old);
			this[key.ToString()] = value;
			return old;
		}
		public object get(object key) => TryGetValue(key.ToString(), out object v) ? v : null;
		public int size() => Count;
	}

	public class AndroidJavaObject : IDisposable
	{
		internal readonly object instance;
		protected readonly Type type;

		public AndroidJavaObject(string className, params object[] args)
		{
			type = AndroidJava.Find(className);
			object[] raw = (args ?? new object[0]).Select(AndroidJava.Unwrap).ToArray();
			instance = Activator.CreateInstance(type, raw);
		}
		internal AndroidJavaObject(object instance) { this.instance = instance; type = instance.GetType(); }
		protected AndroidJavaObject(Type type) { this.type = type; }

		public void Call(string methodName, params object[] args) => AndroidJava.Invoke(type, instance, methodName, args);
		public T Call<T>(string methodName, params object[] args) => AndroidJava.Convert<T>(AndroidJava.Invoke(type, instance, methodName, args));
		public void CallStatic(string methodName, params object[] args) => AndroidJava.Invoke(type, null, methodName, args);
		public T CallStatic<T>(string methodName, params object[] args) => AndroidJava.Convert<T>(AndroidJava.Invoke(type, null, methodName, args));
		public T Get<T>(string fieldName) => AndroidJava.Convert<T>(type.GetField(fieldName)?.GetValue(instance));
		public T GetStatic<T>(string fieldName) => AndroidJava.Convert<T>(type.GetField(fieldName)?.GetValue(null));
		public IntPtr GetRawObject() => AndroidJava.Handle(instance);
		public IntPtr GetRawClass() => AndroidJava.Handle(type);
		/// <summary>
		/// Disposing does nothing here, whereas Unity's AndroidJavaObject.Dispose releases the JNI
		/// reference to the Java object.
		/// </summary>
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(AndroidJava.Find(className)) { }
	}

	public struct jvalue
	{
		public IntPtr l;
		public int i;
		public bool z;
		public float f;
		public long j;
	}

	public static class AndroidJNIHelper
	{
		/// <summary>
		/// The class handle and the signature are ignored here: the "method ID" is only a handle
		/// for the method name, so overloads are told apart later by argument types. Unity's
		/// GetMethodID looks the method up by class, name and signature.
		/// </summary>
		public static IntPtr GetMethodID(IntPtr javaClass, string methodName, string signature) => AndroidJava.Handle(methodName);
		public static jvalue[] CreateJNIArgArray(object[] args) => args.Select(a =>
		{
			object raw = AndroidJava.Unwrap(a);
			switch (raw)
			{
				case int i: return new jvalue { i = i };
				case bool z: return new jvalue { z = z };
				case float f: return new jvalue { f = f };
				case long j: return new jvalue { j = j };
				default: return new jvalue { l = raw == null ? IntPtr.Zero : AndroidJava.Handle(raw) };
			}
		}).ToArray();
	}

	public static class AndroidJNI
	{
		public static IntPtr CallObjectMethod(IntPtr obj, IntPtr methodID, jvalue[] args)
		{
			object target = AndroidJava.FromHandle(obj);
			string method = (string)AndroidJava.FromHandle(methodID);
			// Only the object field `l` of each jvalue is read, so an int, bool, float or long
			// argument arrives as null. Real JNI passes the field that matches the parameter type.
			object[] raw = args.Select(a => AndroidJava.FromHandle(a.l)).ToArray();
			object result = AndroidJava.Invoke(target.GetType(), target, method, raw);
			return result == null ? IntPtr.Zero : AndroidJava.Handle(result);
		}
	}
}

// Stand-in for the Unity engine's bridge to the phone's Java side. Each Java class the game names is looked up among the
// stand-ins in stubs/Device (marked with JavaClass); a class with no stand-in records the call and answers the type's default.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>Marks a class of stubs/Device as the stand-in for the named Java class.</summary>
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class JavaClass : Attribute
	{
		public JavaClass(string name) { Name = name; }
		public string Name { get; private set; }
	}

	public class AndroidJavaObject : IDisposable
	{
		internal static readonly List<string> calls_ = new List<string>();
		readonly string className_;
		readonly Type standIn_;
		internal readonly object instance_;

		public AndroidJavaObject(string className, params object[] args) : this(className, false, args) { }

		internal AndroidJavaObject(string className, bool isClass, object[] args)
		{
			className_ = className;
			standIn_ = typeof(JavaClass).Assembly.GetTypes().FirstOrDefault(t => t.GetCustomAttribute<JavaClass>()?.Name == className);
			if (isClass) return;
			Record("<init>", args);
			if (standIn_ != null) instance_ = Activator.CreateInstance(standIn_, Unwrap(args));
		}

		internal AndroidJavaObject(object instance)
		{
			instance_ = instance;
			standIn_ = instance.GetType();
			className_ = standIn_.GetCustomAttribute<JavaClass>()?.Name ?? standIn_.Name;
		}

		void Record(string member, object[] args)
		{
			lock (calls_) calls_.Add(className_ + "." + member + "(" + string.Join(", ", (args ?? new object[0]).Select(a => a == null ? "null" : a.ToString())) + ")");
		}

		static object[] Unwrap(object[] args)
		{
			return (args ?? new object[0]).Select(a => a is AndroidJavaObject j ? j.instance_ : a).ToArray();
		}

		static object Wrap(object value, Type wanted)
		{
			if (value == null) return wanted.IsValueType ? Activator.CreateInstance(wanted) : null;
			if (wanted == typeof(AndroidJavaObject) && !(value is AndroidJavaObject)) return new AndroidJavaObject(value);
			return wanted.IsInstanceOfType(value) ? value : Convert.ChangeType(value, wanted);
		}

		object Invoke(string method, bool isStatic, object[] args, Type wanted)
		{
			Record(method, args);
			object[] plain = Unwrap(args);
			MethodInfo m = standIn_?.GetMethods(BindingFlags.Public | (isStatic ? BindingFlags.Static : BindingFlags.Instance))
				.FirstOrDefault(x => x.Name == method && x.GetParameters().Length == plain.Length);
			if (m == null || (!isStatic && instance_ == null)) return Wrap(null, wanted);
			return Wrap(m.Invoke(isStatic ? null : instance_, plain), wanted);
		}

		object Field(string name, bool isStatic, Type wanted)
		{
			Record(name, null);
			BindingFlags flags = BindingFlags.Public | (isStatic ? BindingFlags.Static : BindingFlags.Instance);
			object target = isStatic ? null : instance_;
			if (standIn_ == null || (!isStatic && target == null)) return Wrap(null, wanted);
			FieldInfo f = standIn_.GetField(name, flags);
			if (f != null) return Wrap(f.GetValue(target), wanted);
			PropertyInfo p = standIn_.GetProperty(name, flags);
			return Wrap(p != null ? p.GetValue(target) : null, wanted);
		}

		public void Call(string methodName, params object[] args) { Invoke(methodName, false, args, typeof(object)); }
		public T Call<T>(string methodName, params object[] args) { return (T)Invoke(methodName, false, args, typeof(T)); }
		public void CallStatic(string methodName, params object[] args) { Invoke(methodName, true, args, typeof(object)); }
		public T CallStatic<T>(string methodName, params object[] args) { return (T)Invoke(methodName, true, args, typeof(T)); }
		public T Get<T>(string fieldName) { return (T)Field(fieldName, false, typeof(T)); }
		public T GetStatic<T>(string fieldName) { return (T)Field(fieldName, true, typeof(T)); }

		/// <summary>
		/// Does nothing here; Unity's Dispose releases the reference to the Java object.
		/// </summary>
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className, true, null) { }
	}
}

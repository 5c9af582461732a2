// Stands in for the engine's Android Java bridge (AndroidJavaObject / AndroidJavaClass /
// AndroidJavaRunnable). The "Java side" is plain C# classes in stubs/Android whose namespace and
// name mirror the Java class name; methods and fields are found by Java name and argument count.
using System;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
	/// <summary>
	/// Java calls here are reflective calls into C# types of this assembly: a class name is looked
	/// up as a C# type name. A constructor or method is picked by its argument count and by whether
	/// each argument fits the parameter type, not by a JNI signature as the engine builds one.
	/// </summary>
	public delegate void AndroidJavaRunnable();

	/// <summary>Thrown for a Java exception; the message reads "java.class.Name: message".</summary>
	public class AndroidJavaException : Exception
	{
		public AndroidJavaException(string message) : base(message) { }
	}

	public class AndroidJavaObject : IDisposable
	{
		const BindingFlags StaticFlags = BindingFlags.Public | BindingFlags.Static;
		const BindingFlags InstanceFlags = BindingFlags.Public | BindingFlags.Instance;

		readonly Type m_type;
		readonly object m_object;

		public AndroidJavaObject(string className, params object[] args)
		{
			m_type = FindClass(className);
			object[] converted = Unwrap(args);
			foreach (ConstructorInfo ctor in m_type.GetConstructors())
			{
				if (Accepts(ctor.GetParameters(), converted))
				{
					m_object = Invoke(() => ctor.Invoke(converted));
					return;
				}
			}
			throw new AndroidJavaException("java.lang.NoSuchMethodError: no constructor of " + className
				+ " takes " + converted.Length + " argument(s)");
		}

		// For AndroidJavaClass: the class only, no instance.
		private protected AndroidJavaObject(Type classType)
		{
			m_type = classType;
		}

		// Wraps an object the Java side handed back.
		AndroidJavaObject(Type type, object javaObject)
		{
			m_type = type;
			m_object = javaObject;
		}

		public void Call(string methodName, params object[] args)
		{
			CallMethod(methodName, false, args);
		}

		public T Call<T>(string methodName, params object[] args)
		{
			return Convert<T>(CallMethod(methodName, false, args));
		}

		public void CallStatic(string methodName, params object[] args)
		{
			CallMethod(methodName, true, args);
		}

		public T CallStatic<T>(string methodName, params object[] args)
		{
			return Convert<T>(CallMethod(methodName, true, args));
		}

		public T GetStatic<T>(string fieldName)
		{
			FieldInfo field = m_type.GetField(fieldName, StaticFlags);
			if (field != null) return Convert<T>(field.GetValue(null));
			PropertyInfo property = m_type.GetProperty(fieldName, StaticFlags);
			if (property != null) return Convert<T>(Invoke(() => property.GetValue(null)));
			throw new AndroidJavaException("java.lang.NoSuchFieldError: no static field with name='"
				+ fieldName + "' in class " + JavaName(m_type));
		}

		/// <summary>
		/// Releases nothing, unlike Unity, whose Dispose frees the wrapped Java reference; here the
		/// wrapped object is left to the garbage collector.
		/// </summary>
		public void Dispose() { }

		object CallMethod(string methodName, bool isStatic, object[] args)
		{
			object[] converted = Unwrap(args);
			if (!isStatic && m_object == null)
				throw new AndroidJavaException("java.lang.NoSuchMethodError: '" + methodName
					+ "' called on the class " + JavaName(m_type) + " without an instance");
			foreach (MethodInfo method in m_type.GetMethods(isStatic ? StaticFlags : InstanceFlags))
			{
				if (method.Name == methodName && Accepts(method.GetParameters(), converted))
					return Invoke(() => method.Invoke(isStatic ? null : m_object, converted));
			}
			if (!isStatic && methodName == "toString" && converted.Length == 0)
				return m_object.ToString();
			throw new AndroidJavaException("java.lang.NoSuchMethodError: no " + (isStatic ? "static " : "")
				+ "method with name='" + methodName + "' and " + converted.Length
				+ " argument(s) in class " + JavaName(m_type));
		}

		private protected static Type FindClass(string className)
		{
			Type type = className == null ? null : typeof(AndroidJavaObject).Assembly.GetType(className);
			if (type == null)
				throw new AndroidJavaException("java.lang.ClassNotFoundException: " + className);
			return type;
		}

		static object[] Unwrap(object[] args)
		{
			if (args == null) return new object[] { null };
			object[] converted = new object[args.Length];
			for (int i = 0; i < args.Length; i++)
			{
				AndroidJavaObject wrapped = args[i] as AndroidJavaObject;
				converted[i] = wrapped != null ? wrapped.m_object : args[i];
			}
			return converted;
		}

		static bool Accepts(ParameterInfo[] parameters, object[] args)
		{
			if (parameters.Length != args.Length) return false;
			for (int i = 0; i < args.Length; i++)
			{
				Type p = parameters[i].ParameterType;
				if (args[i] == null ? p.IsValueType : !p.IsInstanceOfType(args[i])) return false;
			}
			return true;
		}

		// Runs a reflective call; what the Java side throws comes back as an AndroidJavaException.
		static object Invoke(Func<object> call)
		{
			try
			{
				return call();
			}
			catch (TargetInvocationException e) when (e.InnerException != null)
			{
				if (e.InnerException is AndroidJavaException)
					ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				throw new AndroidJavaException(JavaName(e.InnerException.GetType()) + ": " + e.InnerException.Message);
			}
		}

		static string JavaName(Type type)
		{
			return type.FullName.Replace('+', '$');
		}

		static T Convert<T>(object value)
		{
			if (typeof(T) == typeof(AndroidJavaObject))
				return value == null ? default(T) : (T)(object)new AndroidJavaObject(value.GetType(), value);
			if (value == null) return default(T);
			if (value is T) return (T)value;
			if (typeof(T) == typeof(string)) return (T)(object)value.ToString();
			return (T)System.Convert.ChangeType(value, typeof(T), System.Globalization.CultureInfo.InvariantCulture);
		}
	}

	/// <summary>A Java class: static methods and fields only.</summary>
	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(FindClass(className)) { }
	}
}

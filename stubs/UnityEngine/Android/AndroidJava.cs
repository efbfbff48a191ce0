// Stand-in for UnityEngine's Android Java bridge (AndroidJavaObject, AndroidJavaClass, AndroidJavaProxy, AndroidJavaRunnable) on a device that is not Android: calls reach no Java, object results are blank objects, other results default.
using System;

namespace UnityEngine
{
	public delegate void AndroidJavaRunnable();

	public class AndroidJavaObject : IDisposable
	{
		internal AndroidJavaObject()
		{
		}

		public AndroidJavaObject(string className, params object[] args)
		{
		}

		// a Java call on this device: nothing answers, so an object result is a blank object and any other result is default
		static ReturnType Nothing<ReturnType>()
		{
			if (typeof(AndroidJavaObject).IsAssignableFrom(typeof(ReturnType)) && !typeof(ReturnType).IsAbstract)
				return (ReturnType)(object)(typeof(ReturnType) == typeof(AndroidJavaClass) ? new AndroidJavaClass("") : new AndroidJavaObject());
			return default(ReturnType);
		}

		public void Call(string methodName, params object[] args)
		{
		}

		public ReturnType Call<ReturnType>(string methodName, params object[] args)
		{
			return Nothing<ReturnType>();
		}

		public void CallStatic(string methodName, params object[] args)
		{
		}

		public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
		{
			return Nothing<ReturnType>();
		}

		public FieldType GetStatic<FieldType>(string fieldName)
		{
			return Nothing<FieldType>();
		}

		public void Dispose()
		{
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className)
			: base(className)
		{
		}
	}

	public class AndroidJavaProxy
	{
		public readonly AndroidJavaClass javaInterface;

		public AndroidJavaProxy(string javaInterface)
			: this(new AndroidJavaClass(javaInterface))
		{
		}

		public AndroidJavaProxy(AndroidJavaClass javaInterface)
		{
			this.javaInterface = javaInterface;
		}
	}
}

// Stand-in for Mono.Android's Android.Runtime (the JNI bridge the generated bindings call). There is
// no Java VM here: a handle names an object of this process (a string, an array, a class, a method, a
// managed peer handed to Java, or the Java side of an SDK that stubs/Android/JavaSide stands in for).
// A call on an SDK class with a stand-in runs the stand-in's member of the same Java name, with the
// arguments its JNI signature gives; every other class is found but has nothing behind it: its
// objects are not created, and its calls do nothing and answer the default of their return type
// (null, 0, false, IntPtr.Zero).
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;

namespace Android.Runtime
{
	public interface IJavaObject : IDisposable
	{
		IntPtr Handle { get; }
	}

	public enum JniHandleOwnership
	{
		DoNotTransfer = 0,
		TransferLocalRef = 1,
		TransferGlobalRef = 2,
	}

	/// <summary>One JNI argument slot; unmanaged so the bindings can stackalloc arrays of it.</summary>
	[StructLayout(LayoutKind.Explicit)]
	public struct JValue
	{
		[FieldOffset(0)] bool z;
		[FieldOffset(0)] int i;
		[FieldOffset(0)] long j;
		[FieldOffset(0)] float f;
		[FieldOffset(0)] IntPtr l;

		public JValue(bool value) : this() { z = value; }
		public JValue(int value) : this() { i = value; }
		public JValue(long value) : this() { j = value; }
		public JValue(float value) : this() { f = value; }
		public JValue(IntPtr value) : this() { l = value; }
		public JValue(IJavaObject value) : this() { l = JNIEnv.ToLocalJniHandle(value); }

		/// <summary>The slot read as the JNI type letter of its signature says.</summary>
		internal object Read(char type)
		{
			switch (type)
			{
				case 'Z': return z;
				case 'J': return j;
				case 'F': return f;
				case 'L': return JNIEnv.Resolve(l);
				default: return i;
			}
		}
	}

	/// <summary>JNI entry points over the handles of this process (see the file's head).</summary>
	public static unsafe class JNIEnv
	{
		/// <summary>The Java classes of the SDKs that have a stand-in, by JNI name.</summary>
		static readonly Dictionary<string, Type> StandIns = new Dictionary<string, Type>
		{
			{ "AlbeTro/AndroidBillingV3", typeof(JavaSide.GooglePlayBilling) },
			{ "BelnoVex/Android/FacebookSDK", typeof(JavaSide.FacebookSdk) },
			{ "RenlaRex/Android/GoogleGames", typeof(JavaSide.GooglePlayGames) },
			{ "com/chillingo/termsnativeplugin/TermsNative", typeof(JavaSide.AgeCheck) },
		};

		sealed class JavaClass
		{
			public string Name;
			public Type StandIn;
		}

		sealed class JavaMethod
		{
			public JavaClass Class;
			public string Name;
			public string Signature;
		}

		static readonly object Lock = new object();
		static readonly Dictionary<IntPtr, object> Refs = new Dictionary<IntPtr, object>();
		static readonly Dictionary<IntPtr, WeakReference> Peers = new Dictionary<IntPtr, WeakReference>();
		static readonly Dictionary<string, IntPtr> Names = new Dictionary<string, IntPtr>();
		static long _lastHandle;

		static IntPtr _NewRef(object value)
		{
			if (value == null)
				return IntPtr.Zero;
			lock (Lock)
			{
				var handle = new IntPtr(++_lastHandle);
				Refs[handle] = value;
				return handle;
			}
		}

		/// <summary>The class or method of that name, one handle for each.</summary>
		static IntPtr _Named(string key, Func<object> create)
		{
			lock (Lock)
			{
				IntPtr handle;
				if (!Names.TryGetValue(key, out handle))
					Names[key] = handle = _NewRef(create());
				return handle;
			}
		}

		/// <summary>What a handle names: the Java-side object, else the managed peer handed to Java.</summary>
		internal static object Resolve(IntPtr handle)
		{
			lock (Lock)
			{
				object value;
				WeakReference peer;
				if (Refs.TryGetValue(handle, out value))
					return value;
				return Peers.TryGetValue(handle, out peer) ? peer.Target : null;
			}
		}

		static object _Take(IntPtr handle, JniHandleOwnership transfer)
		{
			var value = Resolve(handle);
			if (transfer == JniHandleOwnership.TransferLocalRef)
				DeleteLocalRef(handle);
			return value;
		}

		/// <summary>A managed object handed to Java for the first time gets its handle here.</summary>
		internal static IntPtr NewPeer(object peer)
		{
			lock (Lock)
			{
				var handle = new IntPtr(++_lastHandle);
				Peers[handle] = new WeakReference(peer);
				return handle;
			}
		}

		/// <summary>
		/// Java calling a managed peer: runs the peer's member that is registered under that Java
		/// name (as the binding's interface declares it).
		/// </summary>
		internal static void CallPeer(object peer, string name, params object[] args)
		{
			foreach (var type in peer.GetType().GetInterfaces())
			{
				foreach (var method in type.GetMethods())
				{
					var register = method.GetCustomAttribute<RegisterAttribute>();
					if (register != null && register.Name == name)
					{
						method.Invoke(peer, args);
						return;
					}
				}
			}
		}

		/// <summary>The arguments in <paramref name="parms"/>, read as the JNI method signature types them.</summary>
		static object[] _Arguments(string signature, JValue* parms)
		{
			var args = new List<object>();
			for (int k = 1; k < signature.Length && signature[k] != ')'; k++)
			{
				bool array = false;
				while (signature[k] == '[')
				{
					array = true;
					k++;
				}
				args.Add(parms[args.Count].Read(array ? 'L' : signature[k]));
				if (signature[k] == 'L')
					k = signature.IndexOf(';', k);
			}
			return args.ToArray();
		}

		/// <summary>Runs the stand-in's member for <paramref name="jmethod"/> on <paramref name="target"/> (null for a static one).</summary>
		static object _Call(object target, IntPtr jmethod, JValue* parms)
		{
			var method = Resolve(jmethod) as JavaMethod;
			if (method == null || method.Class.StandIn == null)
				return null;
			var member = method.Class.StandIn.GetMethod(method.Name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static);
			if (member == null || (!member.IsStatic && !method.Class.StandIn.IsInstanceOfType(target)))
				return null;
			return member.Invoke(member.IsStatic ? null : target, _Arguments(method.Signature, parms));
		}

		static object _Call(object target, IntPtr jmethod, JValue[] parms)
		{
			fixed (JValue* p = parms)
				return _Call(target, jmethod, p);
		}

		static IntPtr _Object(object result)
		{
			return result is IJavaObject peer ? ToLocalJniHandle(peer) : _NewRef(result);
		}

		public static IntPtr FindClass(string classname)
		{
			return _Named(classname, () => {
				Type standIn;
				StandIns.TryGetValue(classname, out standIn);
				return new JavaClass { Name = classname, StandIn = standIn };
			});
		}

		public static IntPtr FindClass(string classname, ref IntPtr cachedJniClassHandle)
		{
			if (cachedJniClassHandle == IntPtr.Zero)
				cachedJniClassHandle = FindClass(classname);
			return cachedJniClassHandle;
		}

		public static IntPtr GetObjectClass(IntPtr jobject) { return IntPtr.Zero; }
		public static string GetClassNameFromInstance(IntPtr jobject) { return null; }
		public static bool IsInstanceOf(IntPtr jobject, IntPtr jclass) { return false; }

		public static IntPtr GetMethodID(IntPtr jclass, string name, string sig)
		{
			var javaClass = Resolve(jclass) as JavaClass;
			if (javaClass == null)
				return IntPtr.Zero;
			return _Named(javaClass.Name + "." + name + sig, () => new JavaMethod { Class = javaClass, Name = name, Signature = sig });
		}

		public static IntPtr GetStaticMethodID(IntPtr jclass, string name, string sig) { return GetMethodID(jclass, name, sig); }
		public static IntPtr GetStaticFieldID(IntPtr jclass, string name, string sig) { return IntPtr.Zero; }
		public static IntPtr GetStaticObjectField(IntPtr jclass, IntPtr jfieldID) { return IntPtr.Zero; }
		public static void SetStaticField(IntPtr jclass, IntPtr jfieldID, IntPtr val) { }

		public static IntPtr NewGlobalRef(IntPtr jobject) { return jobject; }
		public static void DeleteGlobalRef(IntPtr jobject) { }

		/// <summary>Frees a string or an array made for one call; classes, methods and objects stay.</summary>
		public static void DeleteLocalRef(IntPtr jobject)
		{
			lock (Lock)
			{
				object value;
				if (Refs.TryGetValue(jobject, out value) && (value is string || value is Array))
					Refs.Remove(jobject);
			}
		}

		public static IntPtr ToLocalJniHandle(IJavaObject value)
		{
			var peer = value as Java.Lang.Object;
			return peer != null ? peer.PeerHandle() : value == null ? IntPtr.Zero : value.Handle;
		}

		public static IntPtr NewString(string text) { return _NewRef(text); }
		public static string GetString(IntPtr value, JniHandleOwnership transfer) { return _Take(value, transfer) as string; }
		public static IntPtr NewArray<T>(T[] array) { return _NewRef(array == null ? null : array.Clone()); }
		public static void CopyArray<T>(IntPtr src, T[] dest) { ((T[])Resolve(src)).CopyTo(dest, 0); }
		public static void CopyArray<T>(T[] src, IntPtr dest) { src.CopyTo((T[])Resolve(dest), 0); }

		public static Array GetArray(IntPtr array_ptr, JniHandleOwnership transfer, Type element_type)
		{
			var array = _Take(array_ptr, transfer) as Array;
			return array == null ? null : (Array)array.Clone();
		}

		/// <summary>A new object of a class with a stand-in; nothing (IntPtr.Zero) for any other class.</summary>
		public static IntPtr StartCreateInstance(IntPtr jclass, IntPtr constructorId, JValue* constructorParameters)
		{
			var javaClass = Resolve(jclass) as JavaClass;
			var constructor = Resolve(constructorId) as JavaMethod;
			if (javaClass == null || javaClass.StandIn == null || constructor == null)
				return IntPtr.Zero;
			var args = _Arguments(constructor.Signature, constructorParameters);
			return _NewRef(Activator.CreateInstance(javaClass.StandIn, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, args, null));
		}

		public static IntPtr StartCreateInstance(IntPtr jclass, IntPtr constructorId, params JValue[] constructorParameters)
		{
			fixed (JValue* p = constructorParameters)
				return StartCreateInstance(jclass, constructorId, p);
		}

		public static IntPtr StartCreateInstance(string jniClassName, string signature, params JValue[] constructorParameters) { return IntPtr.Zero; }
		public static IntPtr StartCreateInstance(Type type, string signature, params JValue[] constructorParameters) { return IntPtr.Zero; }
		public static IntPtr StartCreateInstance(Type type, string signature, JValue* constructorParameters) { return IntPtr.Zero; }
		public static void FinishCreateInstance(IntPtr instance, IntPtr jclass, IntPtr constructorId, params JValue[] constructorParameters) { }
		public static void FinishCreateInstance(IntPtr instance, IntPtr jclass, IntPtr constructorId, JValue* constructorParameters) { }
		public static void FinishCreateInstance(IntPtr instance, string signature, params JValue[] constructorParameters) { }
		public static void FinishCreateInstance(IntPtr instance, string signature, JValue* constructorParameters) { }

		public static void CallVoidMethod(IntPtr jobject, IntPtr jmethod, params JValue[] parms) { _Call(Resolve(jobject), jmethod, parms); }
		public static void CallVoidMethod(IntPtr jobject, IntPtr jmethod, JValue* parms) { _Call(Resolve(jobject), jmethod, parms); }
		public static void CallNonvirtualVoidMethod(IntPtr jobject, IntPtr jclass, IntPtr jmethod, params JValue[] parms) { _Call(Resolve(jobject), jmethod, parms); }
		public static void CallNonvirtualVoidMethod(IntPtr jobject, IntPtr jclass, IntPtr jmethod, JValue* parms) { _Call(Resolve(jobject), jmethod, parms); }
		public static void CallStaticVoidMethod(IntPtr jclass, IntPtr jmethod, params JValue[] parms) { _Call(null, jmethod, parms); }
		public static void CallStaticVoidMethod(IntPtr jclass, IntPtr jmethod, JValue* parms) { _Call(null, jmethod, parms); }

		public static bool CallBooleanMethod(IntPtr jobject, IntPtr jmethod, params JValue[] parms) { return _Call(Resolve(jobject), jmethod, parms) as bool? ?? false; }
		public static bool CallNonvirtualBooleanMethod(IntPtr jobject, IntPtr jclass, IntPtr jmethod, params JValue[] parms) { return _Call(Resolve(jobject), jmethod, parms) as bool? ?? false; }
		public static bool CallStaticBooleanMethod(IntPtr jclass, IntPtr jmethod, params JValue[] parms) { return _Call(null, jmethod, parms) as bool? ?? false; }
		public static bool CallStaticBooleanMethod(IntPtr jclass, IntPtr jmethod, JValue* parms) { return _Call(null, jmethod, parms) as bool? ?? false; }

		public static IntPtr CallObjectMethod(IntPtr jobject, IntPtr jmethod, params JValue[] parms) { return _Object(_Call(Resolve(jobject), jmethod, parms)); }
		public static IntPtr CallObjectMethod(IntPtr jobject, IntPtr jmethod, JValue* parms) { return _Object(_Call(Resolve(jobject), jmethod, parms)); }
		public static IntPtr CallNonvirtualObjectMethod(IntPtr jobject, IntPtr jclass, IntPtr jmethod, params JValue[] parms) { return _Object(_Call(Resolve(jobject), jmethod, parms)); }
		public static IntPtr CallNonvirtualObjectMethod(IntPtr jobject, IntPtr jclass, IntPtr jmethod, JValue* parms) { return _Object(_Call(Resolve(jobject), jmethod, parms)); }
		public static IntPtr CallStaticObjectMethod(IntPtr jclass, IntPtr jmethod, params JValue[] parms) { return _Object(_Call(null, jmethod, parms)); }
	}

	public static class JNINativeWrapper
	{
		/// <summary>Would wrap a native callback with exception marshalling; here it is the delegate itself.</summary>
		public static Delegate CreateDelegate(Delegate dlg) { return dlg; }
	}

	/// <summary>Java map conversions; with no VM a null handle is all there is.</summary>
	public static class JavaDictionary<K, V>
	{
		public static IDictionary<K, V> FromJniHandle(IntPtr handle, JniHandleOwnership transfer) { return null; }
		public static IntPtr ToLocalJniHandle(IDictionary<K, V> dictionary) { return IntPtr.Zero; }
	}

	public static class JavaList<T>
	{
		public static IList<T> FromJniHandle(IntPtr handle, JniHandleOwnership transfer) { return null; }
		public static IntPtr ToLocalJniHandle(IList<T> list) { return IntPtr.Zero; }
	}

	[AttributeUsage(AttributeTargets.All, AllowMultiple = false)]
	public sealed class RegisterAttribute : Attribute
	{
		public RegisterAttribute(string name) { Name = name; }
		public RegisterAttribute(string name, string signature, string connector) { Name = name; Signature = signature; Connector = connector; }
		public string Name { get; }
		public string Signature { get; set; }
		public string Connector { get; set; }
		public bool DoNotGenerateAcw { get; set; }
	}

	[AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
	public sealed class GeneratedEnumAttribute : Attribute
	{
	}

	public static class ResourceIdManager
	{
		/// <summary>Resource ids are fixed at build time here: nothing to renumber.</summary>
		public static void UpdateIdValues() { }
	}
}

// Stand-in for Unity's Android bridge and, behind it, the ad and billing SDK (neither is rebuilt).
// The activity that UnityPlayer.currentActivity gives records each call, name and arguments, for the
// host to read (StandIn.EngineHost.sdkCalls), and answers default values: no ad ready, every switch
// off, nothing paid. The SDK answers the game only when a caller sends LorroFenSdkCallback's methods.
using System;
using StandIn;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        readonly string _className;

        public AndroidJavaObject(string className, params object[] args) { _className = className; }

        public void Call(string methodName, params object[] args) { EngineHost.sdkCalls.Add(new SdkCall(methodName, args)); }

        public T Call<T>(string methodName, params object[] args)
        {
            Call(methodName, args);
            return default(T);
        }

        public IntPtr GetRawClass() { return IntPtr.Zero; }

        public IntPtr GetRawObject() { return IntPtr.Zero; }

        public void Dispose() { }

        public override string ToString() { return _className; }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        readonly string _className;

        public AndroidJavaClass(string className) : base(className) { _className = className; }

        public T GetStatic<T>(string fieldName)
        {
            if (_className == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity")
            {
                return (T)(object)new AndroidJavaObject("currentActivity");
            }
            return default(T);
        }
    }

    public struct jvalue { }

    /// <summary>There is no Java VM: JNI lookups find nothing and calls return null handles.</summary>
    public static class AndroidJNIHelper
    {
        public static IntPtr GetMethodID(IntPtr javaClass, string methodName, string signature) { return IntPtr.Zero; }

        public static jvalue[] CreateJNIArgArray(object[] args) { return new jvalue[args.Length]; }
    }

    public static class AndroidJNI
    {
        public static IntPtr CallObjectMethod(IntPtr obj, IntPtr methodID, jvalue[] args) { return IntPtr.Zero; }
    }
}

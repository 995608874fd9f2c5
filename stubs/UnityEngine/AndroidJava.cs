// Stand-in for Unity's Android Java bridge: every call answers another Java object, and a string answer is the host's device locale.
// Device locale "none" plays a host that is not Android (a web page): the bridge fails, as Unity's does there.
namespace UnityEngine {
	public class AndroidJavaObject {
		internal AndroidJavaObject() { }
		public T Call<T>(string methodName, params object[] args) { return Answer<T>(); }
		public T Get<T>(string fieldName) { return Answer<T>(); }
		public T GetStatic<T>(string fieldName) { return Answer<T>(); }
		static T Answer<T>() { return (T)(typeof(T) == typeof(string) ? (object)Host.DeviceLocale : new AndroidJavaObject()); }
	}

	public class AndroidJavaClass : AndroidJavaObject {
		public AndroidJavaClass(string className) { if (Host.DeviceLocale == "none") throw new System.Exception("no Android bridge here: " + className); }
	}
}

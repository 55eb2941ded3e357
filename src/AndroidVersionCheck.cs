using UnityEngine;
 
 
public class AndroidVersionCheck: MonoBehaviour {
	public static string GetVersion() {
		string androidVersion = "0";
		AndroidJavaClass versionClass = new AndroidJavaClass("com.tb.androidversion.AndroidVersionUnity");
		androidVersion = versionClass.CallStatic<string>("getAndroidVersion");
		versionClass.Dispose();
		// A null from the Java side becomes "0", so callers never receive null.
		if(androidVersion == null){
			androidVersion = "0";
		}
		return androidVersion;

	}

}

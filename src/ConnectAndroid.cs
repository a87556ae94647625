/*
 * Bridges Unity C# code to the current Android activity through Unity's Java interop. A lazily
 * created singleton looks up the activity from UnityPlayer once, and the static helpers call named
 * Java methods on that activity. Each helper catches any exception and logs a failure instead of
 * throwing, so string-returning helpers give null when the call fails.
 */
using UnityEngine;
using UnityEngine.UI;

public class ConnectAndroid
{
    private AndroidJavaClass androidJavaClass;
    private AndroidJavaObject androidJavaObject;
    static ConnectAndroid instance;

    ConnectAndroid()
    {
        androidJavaClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        // The activity is read once here and reused by every later call, since the instance is
        // kept for the process.
        androidJavaObject = androidJavaClass.GetStatic<AndroidJavaObject>("currentActivity");
    }

    public static ConnectAndroid GetInstance()
    {
        // The first call builds the instance and later calls return that same one.
        if (instance == null) {
            instance = new ConnectAndroid();
        }
        return instance;
    }

    public AndroidJavaObject GetCurrentActivity() {
        return androidJavaObject;
    }

    /// <summary>
    /// 结束自身
    /// </summary>
    public static void FinishSelf() {
        Debug.Log("ConnectAndroid FinishSelf ! ");
        try{
            // The empty catch also covers a failure inside GetInstance itself, not only a failure
            // of the Java method.
            ConnectAndroid.GetInstance().GetCurrentActivity().Call("finishSelf");
        }catch{
            Debug.Log("finishSelf failed!");
        }
    }

    public static void AnswerCall() {
        Debug.Log("ConnectAndroid AnswerCall ! ");
        try {
            ConnectAndroid.GetInstance().GetCurrentActivity().Call("answerCall");
        }catch {
            Debug.Log("answerCall failed!");
        }
    }

    public static void RefuseCall() {
        Debug.Log("ConnectAndroid RefuseCall ! ");
        try {
            ConnectAndroid.GetInstance().GetCurrentActivity().Call("refuseCall");
        }catch {
            Debug.Log("refuseCall failed!");
        }
    }

    /// <summary>
    /// 根据资源名称获取资源的字符串内容
    /// </summary>
    public static string GetStringByName(string resName) {
        Debug.Log("GetStringByName--------------------------start : " + resName);
        // The value stays null if the Java call throws, so callers must handle a null result.
        string result = null;
        try {
            result = ConnectAndroid.GetInstance().GetCurrentActivity().Call<string>("getStringByName", resName);
        }catch {
            Debug.Log("Failed to GetStringByName ");
        }

        Debug.Log("GetStringByName--------------------------end : " + result);
        return result;
    }

    public static string GetSystemLanguage() {
        string result = null;
        try {
            result = ConnectAndroid.GetInstance().GetCurrentActivity().Call<string>("getSystemLanguage");
        }catch {
            Debug.Log("Failed to GetSystemLanguage ");
        }

        Debug.Log("GetSystemLanguage-----------------------> language : " + result);
        return result;
    }
}

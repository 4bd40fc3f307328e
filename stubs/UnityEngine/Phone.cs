// Stand-in for Unity (UnityEngine): the phone's side. Screen captures are blank placeholder
// files, and the Android bridge answers only the calls the project makes.
using System;
using System.IO;

namespace UnityEngine
{
    public static class ScreenCapture
    {
        /// <summary>No renderer: writes a blank placeholder file of that name in persistentDataPath.</summary>
        public static void CaptureScreenshot(string filename)
        {
            File.WriteAllBytes(Path.Combine(Application.persistentDataPath, filename), new byte[0]);
        }
    }

    public static class Handheld
    {
        public static void StopActivityIndicator() { }
    }

    /// <summary>
    /// Java objects of the Android host: Environment.getExternalStorageDirectory().getPath() gives
    /// the EXTERNAL_STORAGE folder (else one in persistentDataPath); the activity, its context and
    /// MediaScannerConnection.scanFile are accepted and do nothing more.
    /// </summary>
    public class AndroidJavaObject : IDisposable
    {
        protected string className;
        string path;

        public AndroidJavaObject(string className, params object[] args) { this.className = className; }

        public T Call<T>(string methodName, params object[] args)
        {
            if (className == "java.io.File" && methodName == "getPath") return (T)(object)path;
            if (methodName == "getApplicationContext") return (T)(object)new AndroidJavaObject("android.content.Context");
            throw new InvalidOperationException("java: no " + className + "." + methodName);
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            if (className == "android.os.Environment" && methodName == "getExternalStorageDirectory")
            {
                AndroidJavaObject file = new AndroidJavaObject("java.io.File");
                file.path = Environment.GetEnvironmentVariable("EXTERNAL_STORAGE") ?? Path.Combine(Application.persistentDataPath, "external");
                return (T)(object)file;
            }
            throw new InvalidOperationException("java: no " + className + "." + methodName);
        }

        public void CallStatic(string methodName, params object[] args)
        {
            if (className != "android.media.MediaScannerConnection" || methodName != "scanFile")
                throw new InvalidOperationException("java: no " + className + "." + methodName);
        }

        public T GetStatic<T>(string fieldName)
        {
            if (className == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity") return (T)(object)new AndroidJavaObject("android.app.Activity");
            throw new InvalidOperationException("java: no " + className + "." + fieldName);
        }

        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}

// Stand-in for Unity's Java bridge on an Android phone (not Unity's code): only what
// CheckAppInstalled calls. The phone is the list of packages installed on it, which the example
// or a test sets; its package manager gives a launch intent for an installed package and null
// for any other. Any other class, field or method throws, as a missing one does in Java.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class AndroidPhone
    {
        public static readonly List<string> installedPackages = new List<string>();
    }

    public class AndroidJavaObject
    {
        protected readonly string className;

        public AndroidJavaObject(string className, params object[] args) { this.className = className; }

        public T GetStatic<T>(string fieldName)
        {
            if (className == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity") return (T)(object)new AndroidJavaObject("android.app.Activity");
            throw new Exception("java.lang.NoSuchFieldError: " + className + "." + fieldName);
        }

        public T Call<T>(string methodName, params object[] args)
        {
            if (className == "android.app.Activity" && methodName == "getPackageManager") return (T)(object)new AndroidJavaObject("android.content.pm.PackageManager");
            if (className == "android.content.pm.PackageManager" && methodName == "getLaunchIntentForPackage")
                return AndroidPhone.installedPackages.Contains((string)args[0]) ? (T)(object)new AndroidJavaObject("android.content.Intent") : default(T);
            throw new Exception("java.lang.NoSuchMethodError: " + className + "." + methodName);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}

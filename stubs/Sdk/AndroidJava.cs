// Stands in for Unity's Android Java bridge (AndroidJavaObject, AndroidJavaClass): a plain phone that
// answers the calls the scripts make from a table keyed by Java class and method. The activity's files
// folders lie in the data folder (the external one is persistentDataPath), only Host.InstalledApps have
// a launch intent, intents and uris keep what is set on them, startActivity prints the intent, and the
// permission plugin answers through the PermissionManager object (denied while Host.PermissionDenied).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        private delegate object JavaMethod(AndroidJavaObject self, object[] args);

        private const string Intent = "android.content.Intent";

        private static readonly Dictionary<string, Func<object>> staticFields = new Dictionary<string, Func<object>>
        {
            { "com.unity3d.player.UnityPlayer.currentActivity", () => new AndroidJavaObject("android.app.Activity") },
            { Intent + ".ACTION_SEND", () => "android.intent.action.SEND" },
            { Intent + ".EXTRA_TEXT", () => "android.intent.extra.TEXT" },
            { Intent + ".EXTRA_STREAM", () => "android.intent.extra.STREAM" },
        };

        private static readonly Dictionary<string, JavaMethod> methods = new Dictionary<string, JavaMethod>
        {
            { "android.app.Activity.getFilesDir", (o, a) => javaFile(Path.Combine(Application.persistentDataPath, "files")) },
            { "android.app.Activity.getExternalFilesDir", (o, a) => javaFile(Application.persistentDataPath) },
            { "android.app.Activity.getPackageManager", (o, a) => new AndroidJavaObject("android.content.pm.PackageManager") },
            { "android.app.Activity.startActivity", (o, a) => { Host.SdkPrint("Android: startActivity " + a[0]); return null; } },
            { "java.io.File.getCanonicalPath", (o, a) => o.fields["path"] },
            { "android.content.pm.PackageManager.getLaunchIntentForPackage", (o, a) => Host.InstalledApps.Contains((string)a[0])
                ? new AndroidJavaObject(Intent).set("act", "android.intent.action.MAIN").set("pkg", a[0]) : null },
            { Intent + ".setAction", (o, a) => o.set("act", a[0]) },
            { Intent + ".setType", (o, a) => o.set("typ", a[0]) },
            { Intent + ".setPackage", (o, a) => o.set("pkg", a[0]) },
            { Intent + ".putExtra", (o, a) => o.set((string)a[0], a[1]) },
            { Intent + ".createChooser", (o, a) => new AndroidJavaObject(Intent).set("act", "android.intent.action.CHOOSER")
                .set("android.intent.extra.INTENT", a[0]).set("android.intent.extra.TITLE", a[1]) },
            { "android.net.Uri.parse", (o, a) => new AndroidJavaObject("android.net.Uri").set("uri", a[0]) },
            { "com.monkeys.permissionmanager.PermissionManager.grantPermission", (o, a) => grantPermission(a[1]) },
        };

        private readonly string className;
        private readonly Dictionary<string, object> fields = new Dictionary<string, object>();

        /// <summary>
        /// Only the class name is kept; Unity's constructor creates an instance of that Java class
        /// and throws for a class it cannot find.
        /// </summary>
        public AndroidJavaObject(string className)
        {
            this.className = className;
        }

        public void Call(string methodName, params object[] args)
        {
            invoke(methodName, args);
        }

        public T Call<T>(string methodName, params object[] args)
        {
            return cast<T>(invoke(methodName, args));
        }

        public void CallStatic(string methodName, params object[] args)
        {
            invoke(methodName, args);
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            return cast<T>(invoke(methodName, args));
        }

        public T GetStatic<T>(string fieldName)
        {
            Func<object> field;
            if (staticFields.TryGetValue(className + "." + fieldName, out field))
            {
                return cast<T>(field());
            }
            // An unknown static field gives default here, where Unity throws.
            Host.SdkPrint("Android: unknown field " + className + "." + fieldName + ", gives nothing");
            return default(T);
        }

        /// <summary>
        /// Releases nothing; Unity's AndroidJavaObject.Dispose frees the reference to its Java
        /// object.
        /// </summary>
        public void Dispose()
        {
        }

        public override string ToString()
        {
            if (fields.Count == 0)
            {
                return className;
            }
            return className + " { " + string.Join(", ", fields.Select(f => f.Key + "=" + f.Value)) + " }";
        }

        private object invoke(string methodName, object[] args)
        {
            // A lone null argument arrives as a null array.
            args = args ?? new object[] { null };
            JavaMethod method;
            if (methods.TryGetValue(className + "." + methodName, out method))
            {
                return method(this, args);
            }
            // An unknown method is printed and gives null, or default for Call<T>. Unity's bridge
            // throws an AndroidJavaException for a Java method it cannot find.
            Host.SdkPrint("Android: unknown call " + className + "." + methodName + "(" + string.Join(", ", args) + "), gives nothing");
            return null;
        }

        private AndroidJavaObject set(string key, object value)
        {
            fields[key] = value;
            return this;
        }

        private static T cast<T>(object value)
        {
            return value == null ? default(T) : (T)value;
        }

        private static AndroidJavaObject javaFile(string path)
        {
            Directory.CreateDirectory(path);
            return new AndroidJavaObject("java.io.File").set("path", path);
        }

        private static object grantPermission(object permission)
        {
            string answer = Host.PermissionDenied ? "PERMISSION_DENIED" : "PERMISSION_GRANTED";
            Host.SdkPrint("Android: permission " + permission + " asked, " + answer);
            GameObject listener = GameObject.Find("PermissionManager");
            if (listener != null)
            {
                listener.SendMessage("PermissionRequestCallbackInternal", answer);
            }
            return null;
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}

/*
 * Requests an Android permission through a native Java class and reports the result through a
 * static callback. Initialize runs lazily on the first GrantPermission, creating a persistent
 * object named PermissionManager if none exists and caching the Java class and current activity.
 * The answer arrives as a string in PermissionRequestCallbackInternal, which turns it into a bool
 * for PermissionRequestCallback.
 */
using UnityEngine;

public class PermissionManager : MonoBehaviour
{
    const string PERMISSION_GRANTED = "PERMISSION_GRANTED";
    const string PERMISSION_DENIED = "PERMISSION_DENIED";
    const string PERMISSION_MANAGER = "PermissionManager";

    static PermissionManager instance;

    static bool isInitialized;

    public static System.Action<bool> PermissionRequestCallback = null;

    static AndroidJavaClass permissionManagerClass;

    static AndroidJavaObject activity;

    public void Awake()
    {
        instance = this;

        DontDestroyOnLoad(gameObject);

        // The name is forced so that messages addressed to this object by name can reach it.
        if (name != PERMISSION_MANAGER)
        {
            name = PERMISSION_MANAGER;
        }
    }

    static void Initialize()
    {
        if (instance == null)
        {
            GameObject gameObj = new GameObject();
            // AddComponent runs Awake at once, which also sets instance, keeps the object across
            // scene loads and fixes its name.
            instance          = gameObj.AddComponent<PermissionManager>();
            gameObj.name      = PERMISSION_MANAGER;
        }

        permissionManagerClass = new AndroidJavaClass("com.monkeys.permissionmanager.PermissionManager");
        AndroidJavaClass unityPlayer     = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        activity               = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        isInitialized          = true;
    }

    public static void GrantPermission(AndroidPermission permission)
    {
        if (!isInitialized)
        {
            Initialize();
        }

        // The enum is sent as its int value, so WRITE_EXTERNAL_STORAGE is passed as 0.
        permissionManagerClass.CallStatic("grantPermission", activity, (int)permission);
    }

    void PermissionRequestCallbackInternal(string message)
    {
        // Only the exact granted string counts; PERMISSION_DENIED or any other text gives false,
        // and with no callback set the answer is dropped.
        bool isGranted = (message == PERMISSION_GRANTED);

        if(PermissionRequestCallback != null)
        {
            PermissionRequestCallback(isGranted);
        }
    }

    public enum AndroidPermission
    {
        WRITE_EXTERNAL_STORAGE
    }
}

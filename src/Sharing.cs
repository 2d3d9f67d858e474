/*
 * Shares an image or text from Unity to other Android apps by building an ACTION_SEND intent
 * through the Java bridge. Image sharing takes two steps. First, the public entry points cache the
 * message, image and target in static fields, register a callback with PermissionManager and
 * request storage permission. Then the callback writes or copies the image into a tempshare folder
 * under the external path and passes the full path to the intent builder. Because the cache is
 * static, a second share started before the first callback runs replaces the first one's data.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public static class Sharing
{
	/// <summary>
	/// Name of the file placed in tempshare. Every share reuses it, so each new image replaces the
	/// previous one.
	/// </summary>
	private static string tempFilename;

	private static AndroidJavaClass unity; 
	private static AndroidJavaObject currentActivity;
	private static AndroidJavaClass intentClass;
	private static AndroidJavaClass uriClass;

	private static bool isInitDone = false;
	/// <summary>
	/// Maps share targets to Android package names. Only Facebook, Whatsapp and Twitter get an
	/// entry, so Email and General must be filtered out before any lookup.
	/// </summary>
	private static Dictionary<sharingMethods,string> packagenames = new Dictionary<sharingMethods,string>(){};
	private static string cacheMessage;
	private static string cacheImageFileName;
	private static sharingMethods cacheSharingMethod;
	private static Texture2D cacheImageTexture;
    
	/// <summary>
	/// The entry points fall back to this default only when nothing has initialized Sharing yet.
	/// </summary>
	public static void Initialize()
	{
		Initialize("ShareImage.jpg");
	}

	/// <summary>
	/// Each call resets the temp name and fetches the activity and Java class handles again, so it
	/// can safely run more than once.
	/// </summary>
	public static void Initialize(string tempName)
	{
		tempFilename = tempName;

		packagenames[sharingMethods.Facebook] = "com.facebook.katana";
		packagenames[sharingMethods.Whatsapp] = "com.whatsapp";
		packagenames[sharingMethods.Twitter] = "com.twitter.android";

		unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
		intentClass = new AndroidJavaClass("android.content.Intent");
		uriClass = new AndroidJavaClass("android.net.Uri");
		isInitDone = true;
	}

	public static void ShareImageTextureOnAndroidWithMethod(string message, Texture2D imageTexture, sharingMethods method)
    {
		Debug.Log("Unitytest: ShareImageTextureOnAndroidWithMethod");
        if (!isInitDone)
        {
            Initialize();
        }
		// Cached for the permission callback, because that callback receives only the grant
		// result.
		cacheMessage = message;
		cacheImageTexture = imageTexture;
		cacheSharingMethod = method;
        // Set before the request so the grant result goes to the texture path and not the file
        // path.
        PermissionManager.PermissionRequestCallback = ShareImageTextureOnAndroidPermissionCallback;
        PermissionManager.GrantPermission(PermissionManager.AndroidPermission.WRITE_EXTERNAL_STORAGE);
    }

    public static void ShareImageTextureOnAndroidPermissionCallback(bool permissionGranted){
        if (permissionGranted)
        {
            Debug.Log("Unitytest: ShareImageTextureOnAndroidPermissionCallback: granted");
            if(!Directory.Exists(MonkeysPath.ExternalPath + "/tempshare")){
		        Directory.CreateDirectory(MonkeysPath.ExternalPath + "/tempshare");
            }
            string fullPath = MonkeysPath.ExternalPath + "/tempshare/" + tempFilename;
			// The texture is encoded again on every share. FileMode.Create truncates any earlier
			// file with the same name.
			byte[] jpgBytes = cacheImageTexture.EncodeToJPG();
			using (FileStream destination = new FileStream(fullPath,FileMode.Create,FileAccess.Write))
			{
				destination.Write (jpgBytes, 0, jpgBytes.Length);
			}
			ShareImageFileFullPathName(fullPath, cacheMessage, cacheSharingMethod);

        }
        else
        {
            PopupManager.instance.ShowNotification("Sharing failed. \r\n \r\n For sharing your artwork we need permission to access your files.");
        }
    }

	public static void ShareImageFileOnAndroidWithMethod(string message, string imageFileName, sharingMethods method)
	{
		Debug.Log("Unitytest: ShareImageFileOnAndroidWithMethod: " + imageFileName);
		if (!isInitDone)
		{
			Initialize();
		}
		cacheImageFileName = imageFileName;
        cacheMessage = message;
        cacheSharingMethod = method;
        PermissionManager.PermissionRequestCallback = ShareImageFileOnAndroidPermissionCallback;
        PermissionManager.GrantPermission(PermissionManager.AndroidPermission.WRITE_EXTERNAL_STORAGE);
    }
    
    public static void ShareImageFileOnAndroidPermissionCallback(bool permissionGranted){
        Debug.Log("Unitytest: ShareImageFileOnAndroidPermissionCallback");
        if (permissionGranted)
        {
             string fullpath;
            // When saves already live under the external path, the saved file is shared in place.
            // Otherwise it is first copied into tempshare so the intent gets a path on external
            // storage.
            if(MonkeysPath.SavingDataPath != MonkeysPath.ExternalPath)
            {
		        if(!Directory.Exists(MonkeysPath.ExternalPath + "/tempshare")){
			        Directory.CreateDirectory(MonkeysPath.ExternalPath + "/tempshare");
                }
                // File.Copy without the overwrite flag throws if the target exists, so an earlier
                // copy is deleted first.
                if(File.Exists(MonkeysPath.ExternalPath + "/tempshare/"+tempFilename)){
                    File.Delete(MonkeysPath.ExternalPath + "/tempshare/"+tempFilename);
                }
			    // The source is the cached file name under SavingDataPath. If that file is
			    // missing, File.Copy throws before any intent is sent.
			    File.Copy(MonkeysPath.SavingDataPath + "/" + cacheImageFileName, MonkeysPath.ExternalPath + "/tempshare/"+tempFilename );
				fullpath = MonkeysPath.ExternalPath + "/tempshare/"+tempFilename;
            }
            else{
                fullpath = MonkeysPath.SavingDataPath + "/" + cacheImageFileName;
            }
            ShareImageFileFullPathName(fullpath, cacheMessage, cacheSharingMethod); 
        }
        else
        {
            PopupManager.instance.ShowNotification("Sharing failed. \r\n \r\n For sharing your artwork we need permission to access your files.");
        }

    }
    
    private static void ShareImageFileFullPathName(string fullPath, string message, sharingMethods method)
	{
        Debug.Log("Unitytest: ShareImageFileFullPathName" + fullPath + " " + message);
		if (!isInitDone)
		{
			Initialize();
		}
		AndroidJavaObject intentObject = new AndroidJavaObject( "android.content.Intent" );
		intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND") );
		if (method != sharingMethods.Email)
		{
			intentObject.Call<AndroidJavaObject>("setType", "image/jpeg");
		}
		else
		{
			intentObject.Call<AndroidJavaObject>("setType", "message/rfc822");
		}

		Debug.Log("Unitytest: sharing : file://" + fullPath);
		AndroidJavaObject jURI = uriClass.CallStatic<AndroidJavaObject>("parse", "file://" + fullPath);
		intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"), jURI);

		intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), message);

		// Facebook, Whatsapp and Twitter are targeted by package and launched directly. Email and
		// General open a system chooser titled Share instead.
		if (method != sharingMethods.Email && method != sharingMethods.General)
		{
			intentObject.Call<AndroidJavaObject>("setPackage", packagenames[method]);
			currentActivity.Call("startActivity", intentObject);
		}
		else
		{
			AndroidJavaObject jChooser = intentClass.CallStatic<AndroidJavaObject>("createChooser", intentObject, "Share");
			currentActivity.Call("startActivity", jChooser);
		}
	}


	
	/// <summary>
	/// Follows the same routing as the image path, but sends text only and requests no permission.
	/// The type is text/plain, or message/rfc822 for Email.
	/// </summary>
	public static void ShareTextOnAndroidWithMethod(string message, sharingMethods method){

		if (!isInitDone){
			Initialize();
		}

		AndroidJavaObject intentObject = new AndroidJavaObject( "android.content.Intent" );
		intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND") );
		if (method != sharingMethods.Email)
		{
			intentObject.Call<AndroidJavaObject>("setType", "text/plain");
		}
		else
		{
			intentObject.Call<AndroidJavaObject>("setType", "message/rfc822");
		}

		intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), message);
			
        if (method != sharingMethods.Email && method != sharingMethods.General)
        {
			intentObject.Call<AndroidJavaObject>("setPackage", packagenames[method]);
			currentActivity.Call("startActivity", intentObject);
		}
		else
		{
			AndroidJavaObject jChooser = intentClass.CallStatic<AndroidJavaObject>("createChooser", intentObject, "Share");
			currentActivity.Call("startActivity", jChooser);
		}
		
	}
	
	/// <summary>
	/// Email and General always count as available because they go through the chooser. For the
	/// other targets, getLaunchIntentForPackage returns null when the app is absent. This method
	/// fetches its own activity handle, but if packagenames is still empty, the lookup throws
	/// inside the try and the result is false.
	/// </summary>
	public static bool IsPackageInstalledOnAndroid(sharingMethods method)
	{    
		if(method == sharingMethods.Email || method == sharingMethods.General)
		{
			return true;
		}
	
	    var unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
	    var currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
		AndroidJavaObject packageManager = currentActivity.Call<AndroidJavaObject>("getPackageManager");
		AndroidJavaObject intentObject = null;
		try{
			intentObject = packageManager.Call<AndroidJavaObject> (
		                                    "getLaunchIntentForPackage", packagenames[method]);
		}catch(System.Exception){
			
		}
 
        if (intentObject == null)
            return false;

        return true;
    }
}

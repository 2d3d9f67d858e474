/*
 * Decides the folder used for saved data and keeps it in static fields shared by all instances. On
 * Android it asks the current activity for its internal and external files directories; if that
 * call fails it falls back to Application.persistentDataPath without storing anything. Otherwise a
 * choice stored in PlayerPrefs wins. On first run the external folder is picked when it equals the
 * persistent data path, else the internal one, and that choice is stored.
 */
using UnityEngine;

public class MonkeysPath : MonoBehaviour {

    static private string internalPath;
    static private string externalPath;
    static private string savingDatapath;

    public static string InternalPath
    { get { return internalPath; } }

    public static string ExternalPath
    { get { return externalPath; } }

    public static string SavingDataPath
    {
        get { return savingDatapath; }
        // Setting also writes the value to PlayerPrefs under savingdatapath, which
        // DecideSavingPath reads on later launches.
        set
        {
            PlayerPrefs.SetString("savingdatapath", value);
            savingDatapath = value;
        }
    }


    void Awake()
    {
        // Runs only while no path is set, so a later instance keeps the path already decided.
        if (savingDatapath == null)
        {
            DecideSavingPath();
        }

    }

    public static void DecideSavingPath()
    {

        try

        {



            using (var actClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (var actObject = actClass.GetStatic<AndroidJavaObject>("currentActivity"))
                {

                   
                        internalPath = actObject.Call<AndroidJavaObject>("getFilesDir").Call<string>("getCanonicalPath");
                        externalPath = actObject.Call<AndroidJavaObject>("getExternalFilesDir", null).Call<string>("getCanonicalPath");
                 
                }
            }
        }
        catch (System.Exception _e)
        {
            Debug.Log(_e.ToString());
            //error! ipad
            savingDatapath = Application.persistentDataPath;
            // Returning here skips PlayerPrefs, so a stored choice is not read on this path.
            return;
        }
        if (PlayerPrefs.HasKey("savingdatapath"))
        {
            savingDatapath = PlayerPrefs.GetString("savingdatapath");
        }
        else
        {
            if (Application.persistentDataPath == externalPath)
            {
                SavingDataPath = externalPath;
            }
            else
            {
                SavingDataPath = internalPath;
            }

        }

    }
}

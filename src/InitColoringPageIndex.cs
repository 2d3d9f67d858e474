using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

/// <summary>
/// Initialiseert de coloringpagina index, dat wil zeggen: de scrollview linksboven met daarin de
/// beschikbare kleurplaten EN die die je al eerder ingekleurd hebt een thumbnail te geven.
/// </summary>
public class InitColoringpageIndex : MonoBehaviour
{

    //Singleton referentie
    private static InitColoringpageIndex _instance;

    //een layoutgroup vormt de basis voor het samenstellen van de scrollview
    [SerializeField]
    private GameObject ClearColoringpageLayoutGroup = null;

    //variabele die en layoutgroup en scrollview omvat met persoonlijke files
    [SerializeField]
    private GameObject SavedDrawingsLayoutGroup = null;

    //De hoogte in pixels van het paneel waarin de thumbnails worden geplaatst
    float coloringpagePanelHeight;

    //De breedte in pixels van het paneel waarin de thumbnails worden geplaatst
    float coloringpagePanelWidth;

    //De hoogte van het thumbnail van een eerder getekende tekening in het gallerypaneel
    float savedPageThumbHeight;

    //Alleen voor innerlijk gebruik: de Thumbnail template ("Prefab")
    [SerializeField]
    GameObject ClearColoringpagePrefab = null;

    //Template persoonlijke thumbs
    [SerializeField]
    GameObject SavedDrawingPrefab = null;

    //variabele voor de slider bij de opgeslagen thumbs
    [SerializeField]
    GameObject sliderSavedDrawings = null;

    //Het current file dat nu bij een thumb wordt aangemaakt
    Texture2D currentTexture;
    //De current file die nu in een thumb wordt omgezet
    Sprite currentSprite;

    //Variabele voor de scrollbox met opgeslagen tekeningen
    [SerializeField]
    GameObject SavedDrawingsScrollBox = null;

    //Loading Indicator
    [SerializeField]
    GameObject LoadingIndicator = null;

    //Scrollrect for saving the scroll position
    [SerializeField]
    ScrollRect scrollRect = null;

    //Naam van de tekening die op dit moment als thumb wordt toegevoegd
    private string name;

    private string filename;

    /// <summary>
    /// Alle kleurplaten waar ik meteen over kan beschikken en die worden aangepast om als thumbnail tevoorschijn te komen
    /// </summary>
    public List<Sprite> listColoringPageResources = new List<Sprite>();

    /// <summary>
    /// Alle standaard kleurplaten die beschikbaar zijn en aangepast worden om als thumbnail tevoorschijn te komen
    /// </summary>
    public Dictionary<string, GameObject> ColoringThumbNails = new Dictionary<string, GameObject>();

    /// <summary>
    /// Alle aangemaakte thumbnails van opgeslagen tekeningen
    /// </summary>
    public Dictionary<string, GameObject> SavedDrawingThumbnails = new Dictionary<string, GameObject>();

    //unit vector makes sure all thumbnails have a regular sizing
    Vector3 unitVector = new Vector3(1f, 1f, 1f);

    public float ColoringpagePanelHeight{get{return coloringpagePanelHeight;}}

	//Boolean variable indicating if the saved drawings thumbs are loaded
	bool savedDrawingsLoaded = false;
	bool savedDrawingsLoading = false;
	public bool SavedDrawingsLoaded{get{return savedDrawingsLoaded;}}

	/// <summary>
	/// Variabele om bij te houden welke dag de kleurplaatindex initieel geladen is, aan de hand waarvan de kleurplaten worden vrijgegeven.
	/// </summary>
	float firstAppStartDay;
	float FirstAppStartDay{
		get{return firstAppStartDay;}
		set{
			firstAppStartDay = value;
			PlayerPrefs.SetFloat ("firstAppStartDay", firstAppStartDay);
		}
	}
	/// <summary>
	/// Alleen voor testdoeleinden: hiermee kun je de playerprefs terugzetten, zodat je de progressie van je als speler kunt testen
	/// </summary>
	public void testDeletePlayerPrefs(){
		PlayerPrefs.DeleteAll ();
	}

	/// <summary>
	/// Huidige dag
	/// </summary>
	float currentDay;
    /// <summary>
    /// Singleton referentie, wordt bij het eerste gebruik opgezocht in de scene.
    /// </summary>
    public static InitColoringpageIndex instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = GameObject.FindObjectOfType<InitColoringpageIndex>();
            }
            return _instance;
        }
    }

    void Start()
    {
		//Calculation of the current day
		var to = new System.DateTime (2016, 3, 31);
		var from = DateTime.Now;
		TimeSpan ts = from - to;
		currentDay = (float)ts.TotalDays;
		//Checking if an Appstart day is stored in the playerprefs - if not store the current day as FirstAppStartDay
		firstAppStartDay = PlayerPrefs.GetFloat ("firstAppStartDay");
		if (firstAppStartDay == 0) {
			FirstAppStartDay = currentDay;

			//Schedules pushnotification to tell kids that new coloring pages are out
			PushNotifier.ScheduleNewColoringPagesAvailable();
		}


        //Laad de kleurplaten 
        UnityEngine.Object[] Coloringpages = Resources.LoadAll("ColoringPagesSheet/");
        //Bepaal de breedte en hoogte van het panel - dat parent is van de LayoutGroup, 
        //dat op zijn beurt ouder is van de groep kleurplaten en de scrollview parent is - dat parent is van het panel zelf
        coloringpagePanelHeight = ClearColoringpageLayoutGroup.transform.parent.parent.GetComponent<RectTransform>().sizeDelta.y;

        //Bepaal de breedte van het panel
        coloringpagePanelWidth = ClearColoringpageLayoutGroup.transform.parent.parent.GetComponent<RectTransform>().sizeDelta.x;

        //Bepaalt de hoogte van de thumbs in het galleriepanel
        savedPageThumbHeight = SavedDrawingsLayoutGroup.transform.parent.parent.GetComponent<RectTransform>().sizeDelta.y * 0.85f;

        //order the ColoringPage-resources according to ascending number
        for (int i = 0; i < SettingsTheme.sortedColoringPages.Length; i++)
        {
            foreach (UnityEngine.Object ColoringTexture in Coloringpages)
            {
                if (ColoringTexture.name == SettingsTheme.sortedColoringPages[i] && IsColoringPageSuitableForDevice(ColoringTexture.name))
                {
                    listColoringPageResources.Add(ColoringTexture as Sprite);
                    break;
                }
            }
        }

        //Filter the ColoringPage out of the Sprites
        foreach (UnityEngine.Object ColoringTexture in Coloringpages)
        {
			if (listColoringPageResources.Count == SettingsTheme.maxColoringPagesOnSmallScreenHeight && SettingsTheme.smallScreenHeight > Screen.height)
            {
				break;
            }
            if(ColoringTexture.GetType() == typeof(Sprite) && !listColoringPageResources.Exists(x => x.name == ColoringTexture.name) && IsColoringPageSuitableForDevice(ColoringTexture.name))
            {
                listColoringPageResources.Add(ColoringTexture as Sprite);
            }
        }
		int imageIndex = 0;
		if (SettingsTheme.IsSimpleTheme) {
			imageIndex = 1;
		}
		int newIconIndex = 1;
		if (SettingsTheme.IsSimpleTheme) {
			newIconIndex = 3;
		}

        foreach (Sprite ColoringSprite in listColoringPageResources)
        {
            ColoringThumbNails[ColoringSprite.name] = Instantiate(ClearColoringpagePrefab);
			if (!isColoringPageStillBlocked (ColoringSprite.name)) {
				ColoringThumbNails [ColoringSprite.name].transform.GetChild (imageIndex).gameObject.GetComponent<Image> ().sprite = ColoringSprite;
				ColoringThumbNails [ColoringSprite.name].GetComponent<ColoringPageThumbnail> ().ColoringPageName = ColoringSprite.name;
				ColoringThumbNails [ColoringSprite.name].transform.parent = ClearColoringpageLayoutGroup.transform;
				ColoringThumbNails [ColoringSprite.name].SetActive (true);
				ColoringThumbNails [ColoringSprite.name].GetComponent<RectTransform> ().localScale = unitVector;
				if (!SettingsTheme.IsSimpleTheme) {
					ColoringThumbNails [ColoringSprite.name].GetComponent<LayoutElement> ().minWidth = ((ColoringSprite.rect.width / ColoringSprite.rect.height) * coloringpagePanelHeight);
				} else {
					ColoringThumbNails [ColoringSprite.name].GetComponent<LayoutElement> ().minWidth = 350;
					ColoringThumbNails [ColoringSprite.name].GetComponent<LayoutElement> ().minHeight = (ColoringSprite.rect.height / ColoringSprite.rect.width) * 350;
				}

				// Kleurplaten die in de store zijn vrijgespeeld worden ontgrendeld
				if (SettingsTheme.OfferLimitedExperience && Singleton<ColoringPageStore>.Instance.UnlockedColoringPagesList.Contains (ColoringSprite.name)) {
					ColoringThumbNails [ColoringSprite.name].GetComponent<ColoringPageThumbnail> ().IsUnlocked = true;
				}
				if (SettingsTheme.ColoringPagesInBatch.ContainsKey (ColoringSprite.name) && isColoringPageNew (ColoringSprite.name)) {
					ColoringThumbNails [ColoringSprite.name].transform.GetChild (newIconIndex).gameObject.SetActive (true);
				}

			}
        }
		if (Singleton<ColoringPageStore>.Instance.AllOpen)
			ShowLocks(false);
		else
			ShowLocks(true);
		setStatusGalleryButton ();
		//Lege de kleurplaten uit het geheugen, want deze zijn nu niet meer nodig en veroorzaken een crash
		Resources.UnloadUnusedAssets();
    }

	public bool isColoringPageStillBlocked(string name){
		if (SettingsTheme.ColoringPagesInBatch.ContainsKey (name) && SettingsTheme.DaysBeforeReleaseBatchOffColoringPages [SettingsTheme.ColoringPagesInBatch [name]] > currentDay - FirstAppStartDay) {
			return true;
		}
		return false;

	}

	public bool isColoringPageNew(string name){
		if (SettingsTheme.ColoringPagesInBatch.ContainsKey (name) && SettingsTheme.DaysBeforeReleaseBatchOffColoringPages [SettingsTheme.ColoringPagesInBatch [name]] + SettingsTheme.DaysNewNotifierVisible >= currentDay - FirstAppStartDay) {
			return true;
		}
		return false;

	}

	/// <summary>
	/// Shows or hides the locks of the locked coloring pages
	/// </summary>
	public void ShowLocks(bool show){
		if (!SettingsTheme.IsSimpleTheme && SettingsTheme.OfferLimitedExperience) {
			foreach (GameObject coloringThumb in ColoringThumbNails.Values) {
				coloringThumb.GetComponent<ColoringPageThumbnail> ().ShowLock (show);
			}
		} else if (!SettingsTheme.IsSimpleTheme && !SettingsTheme.OfferLimitedExperience) {
			foreach (GameObject coloringThumb in ColoringThumbNails.Values) {
				coloringThumb.GetComponent<ColoringPageThumbnail> ().ShowLock (false);
			}
		}
	}

	public void HighlightLocks(bool highlight){
		foreach (GameObject coloringThumb in ColoringThumbNails.Values) {
			coloringThumb.GetComponent<ColoringPageThumbnail> ().highlightLocked (highlight);
		}
	}
    public bool IsColoringPageSuitableForDevice(string filenameColoringPage){
		if ((Screen.height > SettingsTheme.smallScreenHeight) || SettingsTheme.notSuitedForSmallScreensColoringPages.Length < 1) {
            return true;
        }
		if(Array.IndexOf<string>(SettingsTheme.notSuitedForSmallScreensColoringPages, filenameColoringPage) == -1){
            return true;
        }
        return false;
    }


	//Initialiseert de persoonlijke opgeslagen tekeningen, als die nog niet geladen zijn
	public void LoadSavedThumbsAfter(){
		if (SavedDrawingsLoaded == false && !savedDrawingsLoading) {
			savedDrawingsLoading = true;
			StartCoroutine (LoadSavedThumbs ());
		}
	}
    IEnumerator LoadSavedThumbs()
    {
		if (SettingsTheme.IsSimpleTheme) {	
			yield return new WaitForSeconds (1.2f);
			
		}

		Dictionary<string,DateTime> CleanFiles = Singleton<SaveLoad>.Instance.getSavedDrawingFileNames();

		//Voeg iedere tekening toe, de nieuwste eerst
		foreach (KeyValuePair<string, DateTime> thumb in CleanFiles.OrderByDescending(p => p.Value)) {
			name = thumb.Key.Substring(0,thumb.Key.Length-10);
			AdSavedThumb(name,thumb.Key);
		}

		//zet de scrollbox aan in de view
        SavedDrawingsScrollBox.SetActive(true);
        LoadingIndicator.SetActive(false);
		if (SettingsTheme.IsSimpleTheme) {
			sliderSavedDrawings.SetActive (true);
		}
		yield return 1;
		SetScrollrectToBeginning ();
		savedDrawingsLoaded = true;
    }

    //Methode maakt adhv de opgeslagen filenames nieuwe knoppen in de gallery.
	public void AdSavedThumb(string naam, string filenaam)
    {
		//Laad de totale afbeelding van de tekening
		currentTexture = Singleton<SaveLoad>.Instance.GetTextureFromDisk(naam+"_total.png");
		currentSprite = Sprite.Create(currentTexture, new Rect(0, 0, currentTexture.width, currentTexture.height), new Vector2(0.5f, 0.5f));
		//Maak een nieuwe knop in de savedgallery aan
		SavedDrawingThumbnails[naam] = Instantiate(SavedDrawingPrefab);

		//Geef de naam van de tekening, gelijk aan die in het doek, aan de thumbnail
		if (SettingsTheme.IsSimpleTheme) {		
			SavedDrawingThumbnails[naam].transform.GetChild(1).gameObject.GetComponent<Image>().sprite = currentSprite;
		} else {
			SavedDrawingThumbnails[naam].transform.GetChild(0).gameObject.GetComponent<Image>().sprite = currentSprite;
		}
		SavedDrawingThumbnails[naam].GetComponent<ColoringPageThumbnail>().ColoringPageName = naam;
		SavedDrawingThumbnails[naam].GetComponent<ColoringPageThumbnail>().IsSavedDrawing = true;
		if (naam.Substring (0, 5) != "clear") {
			SavedDrawingThumbnails [naam].GetComponent<ColoringPageThumbnail>().IsColoringPage = true;
		}
		if (naam.Substring (0, 7) == "mystery") {
			SavedDrawingThumbnails [naam].GetComponent<ColoringPageThumbnail> ().IsMysteryColoringPage = true;
		}
		
		SavedDrawingThumbnails[naam].transform.parent = SavedDrawingsLayoutGroup.transform;
		SavedDrawingThumbnails[naam].SetActive(true);
		SavedDrawingThumbnails[naam].GetComponent<RectTransform>().localScale = unitVector;

		if (SettingsTheme.IsSimpleTheme) {	
			SavedDrawingThumbnails[naam].GetComponent<LayoutElement>().minWidth = 350;	
			SavedDrawingThumbnails[naam].GetComponent<LayoutElement>().minHeight = (((float)currentSprite.texture.height / currentSprite.texture.width) * 350);	
		} else {
			SavedDrawingThumbnails[naam].GetComponent<LayoutElement>().minWidth = (((float)currentSprite.texture.width / currentSprite.texture.height) * savedPageThumbHeight);	
		}
		//Als er geen gedeelde tekening is, haalt dan de share button er vanaf
		if(!UnifiedIO.File.Exists(naam+"_share.png")){
			SavedDrawingThumbnails[naam].transform.Find("share").gameObject.SetActive(false);
		}
    }

    /// <summary>
    /// Bij het toevoegen van een nieuwe thumb aan de SavedDrawings wordt deze vooraan geplaatst.
    /// Deze method doet dat.
    /// </summary>
    /// <param name="naam">De naam van de toe te voegen thumb</param>
    public void SetAsFirstInSavedScrollrect(string naam)
    {
        SavedDrawingThumbnails[naam].transform.SetAsFirstSibling();
    }
		
    public void SetScrollrectToBeginning()
    {
		scrollRect.normalizedPosition = new Vector2 (0, 1);
		PlayerPrefs.SetFloat("ColoringScrollrectPosition", 0);
	}

    /// <summary>
    /// Als je een tekening wilt verwijderen, dan doet deze method dat, voor alle bijbehorende bestanden.
    /// </summary>
    public void DeleteSavedDrawingFromGallery()
    {
		string filename = ColoringPageThumbnail.activeThumbnail.ColoringPageName;
        //Delete de png-files: clean, total en share
        try
        {
            UnifiedIO.File.Delete(filename + "_clean.png");
            UnifiedIO.File.Delete(filename + "_total.png");
            UnifiedIO.File.Delete(filename + "_share.png");
        }
        catch { }

        //Delete het XML-bestand, dat houdt all informatie bij over de tekening
        UnifiedIO.File.Delete(filename + ".xml");
       
        //Delete het thumbnail uit de scrollview
        ColoringPageThumbnail.activeThumbnail.gameObject.SetActive(false);

        //Zorg er voor dat de galleryButton inactive wordt als er niets meer in gallery zit
        setStatusGalleryButton();
		scrollRect.horizontalNormalizedPosition = scrollRect.horizontalNormalizedPosition * 0.999f;
    }

    /// <summary>
    /// Deze method zorgt ervoor dat de gallery knop onnodig wordt als er verder geen afbeeldingen meer zijn.
    /// </summary>
    static void setStatusGalleryButton()
    {
        //check to see if there is no saved drawings in the gallery..
        bool visible = true;
        var info = System.IO.Directory.GetFileSystemEntries(MonkeysPath.SavingDataPath);
        foreach (string item in info)
        {
            if (item.Substring(item.Length - 3).ToLower() == "png")
            {
                visible = false;
                break;
            }
        }
        Debug.Log(MonkeysPath.SavingDataPath + "/" + Singleton<SaveLoad>.Instance.SubDirectoryClear);
        //check to see if there is a clean png file in the gallery..
        if (visible)
        {
            info = System.IO.Directory.GetFileSystemEntries(MonkeysPath.SavingDataPath + "/"+Singleton<SaveLoad>.Instance.SubDirectoryClear);
            foreach (string item in info)
            {
                if (item.Substring(item.Length - 3).ToLower() == "png")
                {
                    visible = false;
                    break;
                }
            }
        }

        //if there is no gallery..
        if (visible)
        {
            //then make gallery button inactive..
            WindowManager.instance.MakeGalleryButtonActive(false);
        }
    }
}

public class DragObject : MonoBehaviour {
	void OnMouseDown() {
		//Check if the target changed
		DrawerMain.instance.DragTarget = this.gameObject;
	}
}

public struct UndoStackObject {
	public GameObject undoObject;
	public UndoAction action;
	public Color prevColor;
    public Vector3 prevPosition;
    public UndoStackObject(GameObject undoObject, UndoAction action){
        this.undoObject = undoObject;
        this.action = action;
        this.prevColor = Color.white;
        this.prevPosition = new Vector3(0, 0, 0);

    }

    public UndoStackObject(GameObject undoObject, UndoAction action, Vector3 prevPosition){
        this.undoObject = undoObject;
        this.action = action;
        this.prevPosition = prevPosition;
        this.prevColor = Color.white;
    }
    public UndoStackObject(GameObject undoObject, UndoAction action, Color prevColor){
        this.undoObject = undoObject;
        this.action = action;
        this.prevColor = prevColor;
        this.prevPosition = new Vector3(0, 0, 0);
    }
}

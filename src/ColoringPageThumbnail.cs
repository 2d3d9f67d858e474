/*
 * Holds the per-thumbnail flags that Coloring reads to decide how to open a page, along with the
 * visual state of a thumbnail button. ShowClick and ResetClick toggle the pressed look around a
 * load. DeleteDrawing and ShareDrawing record the thumbnail in the static activeThumbnail before
 * opening their popup. The lock badge reflects IsUnlocked and can be highlighted while locked.
 */
using UnityEngine;
using UnityEngine.UI;

public class ColoringPageThumbnail : MonoBehaviour {
    /// <summary>
    /// Set just before the delete or share popup opens, so that popup can find which thumbnail it
    /// acts on.
    /// </summary>
    public static ColoringPageThumbnail activeThumbnail;

    string coloringPageName;
    public string ColoringPageName
    {
        get { return coloringPageName; }
        set { coloringPageName = value; }
    }

    [SerializeField]
    bool isColoringPage;
    public bool IsColoringPage
    {
        get { return isColoringPage; }
        set { isColoringPage = value; }
    }

    [SerializeField]
    bool isSavedDrawing;
    public bool IsSavedDrawing
    {
        get { return isSavedDrawing; }
        set { isSavedDrawing = value; }
    }

    [SerializeField]
    bool isMysteryColoringPage;
    public bool IsMysteryColoringPage
    {
        get { return isMysteryColoringPage; }
        set { isMysteryColoringPage = value; }
    }

    [SerializeField]
    bool isUnlocked;
    public bool IsUnlocked
    {
        get { return isUnlocked; }
        // Only setting true changes the badge; setting false leaves the unlocked sprite and colour
        // in place.
        set {
            isUnlocked = value;
            if (isUnlocked)
            {
                lockBadge.sprite = lockUnlocked;
                lockBadge.color = unlockedLockColor;
            }
        }
    }

    [SerializeField]
    int creditCost;
    public int CreditCost
    {
        get { return creditCost; }
    }

    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    [SerializeField] private Color InactiveBackColor;
    [SerializeField] private Color ClickedBackColor;
    [SerializeField] private Color unlockedLockColor;
    [SerializeField] private Color LockedColorNoHighlight;
    [SerializeField] private Color LocekdColorWithHighlight;
    [SerializeField] private Image lockBadge;
    [SerializeField] private Image newBadge;
    [SerializeField] private Sprite lockLocked;
    [SerializeField] private Sprite lockUnlocked;

    /// <summary>
    /// In the simple theme, child 0 must hold an Image, and children 1 and 2 are swapped to show
    /// the pressed state. Other themes tint this object's own Image, so the simple theme needs at
    /// least three children.
    /// </summary>
    public void ShowClick()
    {
        if (SettingsTheme.IsSimpleTheme)
        {
            transform.GetChild(0).GetComponent<Image>().color = ClickedBackColor;
            transform.GetChild(1).gameObject.SetActive(false);
            transform.GetChild(2).gameObject.SetActive(true);

        }
        else
        {
            GetComponent<Image>().color = ClickedBackColor;
        }
    }
    /// <summary>
    /// Reverses ShowClick for the same theme, restoring the inactive colour and child visibility.
    /// </summary>
    public void ResetClick() 
    {
        if (SettingsTheme.IsSimpleTheme)
        {
            transform.GetChild(0).GetComponent<Image>().color = InactiveBackColor;
            transform.GetChild(1).gameObject.SetActive(true);
            transform.GetChild(2).gameObject.SetActive(false);
        }
        else
        {
            GetComponent<Image>().color = InactiveBackColor;
        }
    }

    public void DeleteDrawing()
    {
        activeThumbnail = this;
        PopupManager.instance.OpenPopup(PopupType.DeleteDrawingFromGallery);
    }

    public void ShareDrawing()
    {
        activeThumbnail = this;
        PopupManager.instance.OpenPopup(PopupType.ShareFromGallery);
    }

    /// <summary>
    /// Has no effect in the simple theme, where the badge is left as it is.
    /// </summary>
    public void ShowLock(bool show)
    {
        if (!SettingsTheme.IsSimpleTheme) {
            lockBadge.gameObject.SetActive(show);
        }
    }

    public void highlightLocked(bool highlight)
    {
        // Unlocked thumbnails keep the colour set by IsUnlocked, so highlighting never overrides
        // it.
        if(isUnlocked)
        {
            return;
        }

        if (highlight)
        {
            lockBadge.color = LocekdColorWithHighlight;
        }
        else
        {
            lockBadge.color = LockedColorNoHighlight;
        }
    }
}

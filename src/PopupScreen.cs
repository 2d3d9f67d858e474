/*
 * Base for a popup panel that is shown by setting a named bool on an Animator. A static field
 * tracks which popup type is open, so PopupManager can keep one open at a time. Showing a popup
 * hides the ad banner and hiding it shows the banner again.
 */
using UnityEngine;

public class PopupScreen : MonoBehaviour
{

    public string TriggerName;
    public PopupType Type;
    private bool shown;
    /// <summary>
    /// Static, so the first screen to wake stores its Animator; every screen's Show and Hide then
    /// set its own TriggerName on that one Animator.
    /// </summary>
    static private Animator popupAnimator;
    private static PopupType currentlyOpenPopup = PopupType.none;

    public bool Shown
    {
        get { return shown; }
    }

    public static PopupType CurrentlyOpenPopup
    {
        get { return currentlyOpenPopup; }
    }
    
    protected virtual void Awake()
    {
        if (popupAnimator == null)
            popupAnimator = gameObject.GetComponent<Animator>();

    }

    public virtual void Show()
    {
        AdvertisingManager.Instance.showBanner(false);
        popupAnimator.SetBool(TriggerName, true);
        shown = true;

        currentlyOpenPopup = Type;
    }

    public void Hide()
    {
        popupAnimator.SetBool(TriggerName, false);
        shown = false;

        currentlyOpenPopup = PopupType.none;
        AdvertisingManager.Instance.showBanner(true);
    }
}

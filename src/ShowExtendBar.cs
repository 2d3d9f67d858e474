/*
 * Drives the slide-up option panel, which shows one of three selectors: stamp size, line style or
 * colour tints. A single Animator bool, Up, moves the panel. IsShown and currentMode track what is
 * showing, so a second press of the line or stamp button closes it. The class also fills the tint
 * selector with lighter and darker shades of a chosen primary colour.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShowExtendBar : Singleton<ShowExtendBar>
{
    private bool isShown;
    private ExtendBarModes currentMode;

    [SerializeField]
    private GameObject stampSizeSelector;
    [SerializeField]
    private GameObject lineStyleSelector;
    [SerializeField]
    private GameObject colorTintSelector;

    private bool IsShown
    {
        get { return isShown; }
        set { isShown = value; }
    }

    public void SetShown(bool Shown)
    {
        GetComponent<Animator>().SetBool("Up", Shown);
        IsShown = Shown;
    }

    public void ShowExtendBarLine(bool buttonActivated)
    {
        // Only presses with buttonActivated true are handled; false is ignored.
        if (buttonActivated)
        {
            // Same mode and already up closes the panel; otherwise the line selector becomes the
            // only active one and the panel goes up.
            if (currentMode == ExtendBarModes.line && IsShown)
            {
                GetComponent<Animator>().SetBool("Up", false);
                IsShown = false;
            }
            else
            {
                stampSizeSelector.SetActive(false);
                lineStyleSelector.SetActive(true);
                colorTintSelector.SetActive(false);
                GetComponent<Animator>().SetBool("Up", true);
                IsShown = true;
            }
            currentMode = ExtendBarModes.line;
        }
    }

    public void ShowExtendBarStamp(bool buttonActivated)
    {
        if (buttonActivated)
        {
            if (currentMode == ExtendBarModes.stamp && IsShown)
            {
                GetComponent<Animator>().SetBool("Up", false);
                IsShown = false;
            }
            else
            {
                stampSizeSelector.SetActive(true);
                lineStyleSelector.SetActive(false);
                colorTintSelector.SetActive(false);
                GetComponent<Animator>().SetBool("Up", true);
                IsShown = true;
            }
            currentMode = ExtendBarModes.stamp;
        }
    }

    public void ShowExtendBarColor(bool buttonActivated)
    {
        // Unlike line and stamp, colour mode never toggles closed; it always shows the tint
        // selector.
        if (buttonActivated)
        {
            stampSizeSelector.SetActive(false);
            lineStyleSelector.SetActive(false);
            colorTintSelector.SetActive(true);
            GetComponent<Animator>().SetBool("Up", true);
            IsShown = true;
            currentMode = ExtendBarModes.color;
        }
    }

    public void handleToolButton(bool buttonActivated)
    {
        if (buttonActivated){
            HideExtendbar();
        }
    }

    public void HideExtendbar()
    {
        GetComponent<Animator>().SetBool("Up", false);
        IsShown = false;
    }

    public void SetColorsOfColorTintPicker(GameObject primaryColorObject)
    {
        Color origColor = primaryColorObject.GetComponent<Image>().color;
        // Children get factors 0.1, 0.25, 0.4 and so on in sibling order, rising by 0.15. Below 1
        // the shade runs from white towards the colour, so 0.25 is a quarter of the way. Above 1
        // it darkens by the factor minus 0.95, so 1.15 mixes in 0.2 black and 1.3 mixes in 0.35. A
        // factor of exactly 1 keeps the colour.
        float multiplyFactor = 0.1f;
        foreach (Transform childTintColor in colorTintSelector.transform)
        {
            if (multiplyFactor < 1)
            {
                childTintColor.gameObject.GetComponent<Image>().color = Color.Lerp(Color.white, origColor, multiplyFactor);
            }
            else if(multiplyFactor > 1)
            {
                childTintColor.gameObject.GetComponent<Image>().color = Color.Lerp(origColor, Color.black, multiplyFactor-0.95f);
            }
            else
            {
                childTintColor.gameObject.GetComponent<Image>().color = origColor;
            }
            multiplyFactor += 0.15f;
        }
    }
}

/*
 * Swaps a button's Image between an active and an inactive sprite and colour. SetActive can arm a
 * revert, after which any change of application focus sets the button inactive again.
 */
using UnityEngine;
using System.Collections;

public class SpriteSwap : MonoBehaviour {

    private bool setInactiveOnLoseFocus;
    [SerializeField]
    private Sprite inActiveSprite;
    [SerializeField]
    private Sprite activeSprite;

    [SerializeField]
    private Color inactiveColor;
    [SerializeField]
    private Color activeColor;

    /// <summary>
    /// Runs on focus gain and loss alike; focusStatus is not consulted, and the armed flag stays
    /// set after reverting.
    /// </summary>
    void OnApplicationFocus(bool focusStatus)
    {
        if(setInactiveOnLoseFocus)
        {
            SetInActive();
        }
    }

	public void SetActive(bool setInactiveOnFocusLose)
    {
        gameObject.GetComponent<UnityEngine.UI.Image>().sprite=activeSprite;
        gameObject.GetComponent<UnityEngine.UI.Image>().color=activeColor;
        setInactiveOnLoseFocus = setInactiveOnFocusLose;
    }

    public void SetInActive()
    {
        gameObject.GetComponent<UnityEngine.UI.Image>().sprite = inActiveSprite;
        gameObject.GetComponent<UnityEngine.UI.Image>().color = inactiveColor;
    }

    public IEnumerator SetActiveSomeFrames(int noOfFrames)
    {
        // Passes true, so a focus change during the wait also reverts the button.
        SetActive(true);
        for (int i = 0; i < noOfFrames; i++)
        {
            yield return null;
        }
        SetInActive();
    }
}

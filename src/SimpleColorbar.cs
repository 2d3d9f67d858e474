/*
 * Runs the simple pencil bar: a fixed set of colour pencils in a horizontal ScrollRect plus a
 * rainbow pencil that can be shown or hidden. It raises pencils through PushDown.doPush at once,
 * without the delay the extended bar uses. The scroll offset is kept in ColorScrollPosition so
 * RebuildColorBar can restore it. Showing or hiding the rainbow resizes the content by 53 units
 * and shifts the scroll by a configured offset.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class SimpleColorbar : Singleton<SimpleColorbar>
{
    [SerializeField]
    private GameObject BaseColorPencil;
    [SerializeField]
    private GameObject RainbowPencil;
    [SerializeField]
    private GameObject ColorPanelContent;
    [SerializeField]
    private ScrollRect ColorScrollRect;
    [SerializeField]
    private LineDrawer lineDrawer;
    /// <summary>
    /// Normalized horizontal scroll position saved between visits; 0 is the left edge.
    /// </summary>
    private float ColorScrollPosition;
    public float verspringingScrollrectBijVerwijderingRainbow;
    private bool ColorScrollShown;


    /// <summary>
    /// Push the correct colorpencil up when program gets back to the colorbar.
    /// </summary>
    public void RebuildColorBar()
    {
        if (lineDrawer.UseRainbow && DrawerMain.instance.ActiveDrawingMode == DrawingModes.draw)
        {
            RainbowPencil.GetComponent<PushDown>().doPush();
            ColorScrollRect.horizontalNormalizedPosition = 0;
        }
        else
        {
            // When the rainbow is on outside draw mode, the colour check fails for every pencil,
            // so nothing is raised.
            foreach (Transform childcolor in ColorPanelContent.transform)
            {
                // Every child whose colour equals CurColor is pushed, so if two pencils share a
                // colour the one pushed last ends up raised.
                if (childcolor.gameObject.GetComponent<Image>().color == DrawerMain.instance.CurColor && !lineDrawer.UseRainbow)
                {
                    childcolor.gameObject.GetComponent<PushDown>().doPush();
                }
            }
            ColorScrollRect.horizontalNormalizedPosition = ColorScrollPosition;
        }
    }

    public void RegisterColorScrollPosition()
    {
        ColorScrollPosition = ColorScrollRect.horizontalNormalizedPosition;
    }

    /// <summary>
    /// If boolactive is false, the rainbowTool is removed from the pencil-tool-scroller. Or inserted if true.
    /// </summary>
    public void ActivateRainbowTool(bool boolActive)
    {
        // Restores the saved position first, so the shift below starts from where the user left
        // the bar.
        ColorScrollRect.horizontalNormalizedPosition = ColorScrollPosition;

        // Check if rainbow pencil needs to be removed or added
        if (boolActive && !RainbowPencil.activeSelf)
        {
            RainbowPencil.SetActive(true);
            ColorPanelContent.GetComponent<RectTransform>().sizeDelta = new Vector2(ColorPanelContent.GetComponent<RectTransform>().sizeDelta.x + 53, ColorPanelContent.GetComponent<RectTransform>().sizeDelta.y);
            // Example: at x 0.3 with an offset of 0.05 the view moves to 0.35; near the left edge
            // it stays in place.
            if (ColorScrollRect.normalizedPosition.x > 0.01f)
            {
                ColorScrollRect.normalizedPosition = new Vector2(ColorScrollRect.normalizedPosition.x + verspringingScrollrectBijVerwijderingRainbow, ColorScrollRect.normalizedPosition.y);
            }
        }
        else if (!boolActive && RainbowPencil.activeSelf)
        {
            ColorPanelContent.GetComponent<RectTransform>().sizeDelta = new Vector2(ColorPanelContent.GetComponent<RectTransform>().sizeDelta.x - 53, ColorPanelContent.GetComponent<RectTransform>().sizeDelta.y);
            RainbowPencil.SetActive(false);
            lineDrawer.ChangeColor();
            if (ColorScrollRect.normalizedPosition.x < 0.01f)
            {
                ColorScrollRect.normalizedPosition = new Vector2(0f, ColorScrollRect.normalizedPosition.y);
            }
            else
            {
                ColorScrollRect.normalizedPosition = new Vector2(ColorScrollRect.normalizedPosition.x - verspringingScrollrectBijVerwijderingRainbow, ColorScrollRect.normalizedPosition.y);
            }
        }
        // Saves the position even when neither branch ran.
        RegisterColorScrollPosition();
    }

    public void ResetColorBar()
    {
        foreach (Transform child in ColorPanelContent.transform)
        {
            // Only BaseColorPencil matches, so it becomes the current colour and is raised at
            // once.
            if (child.gameObject != ColorPanelContent && child.gameObject == BaseColorPencil)
            {
                DrawerMain.instance.ChangeCurColor(child.gameObject);
                child.gameObject.GetComponent<PushDown>().doPush();
            }
        }
        // Only the saved value is cleared; the ScrollRect itself moves to 0 on the next
        // RebuildColorBar or ActivateRainbowTool.
        ColorScrollPosition = 0;
    }

    /// <summary>
    /// Plays the same one-time scroll hint as the extended bar: it starts at 0.4, flings at 1400
    /// after 0.3 seconds with deceleration 0.7, then settles back to 0.08 two seconds later.
    /// </summary>
    public IEnumerator ShowColorScrollExample()
    {
        if (!ColorScrollShown)
        {
            ColorScrollRect.normalizedPosition = new Vector2(0.4f, 0f);
            ColorScrollRect.decelerationRate = 0.7f;
            yield return new WaitForSeconds(0.3f);
            ColorScrollRect.velocity = new Vector2(1400, 0);
            ColorScrollShown = true;
            yield return new WaitForSeconds(2f);
            ColorScrollRect.decelerationRate = 0.08f;
        }
    }
}

/*
 * Runs the extended pencil bar: a horizontal ScrollRect whose content holds fixed colour pencils,
 * an optional rainbow pencil and history pencils cloned from a template for each shade picked in
 * the tint selector. Selecting goes through DrawerMain.instance.ChangeCurColor, followed by a
 * delayed doPush on the pencil's PushDown, which raises it and lowers the others. The content is
 * widened or narrowed by 53 units for every pencil added or hidden. ColorScrollPosition carries
 * the scroll offset from leaving the bar until RebuildColorBar restores it. History pencils are
 * recognised only by the name CustomColor, which both creation and reset rely on.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class ComplexColorbar : Singleton<ComplexColorbar>
{
    [SerializeField]
    private GameObject rainbowPencil;
    [SerializeField]
    private GameObject coloringPencilsContainer;
    [SerializeField]
    private GameObject startColorPencil;
    [SerializeField]
    private GameObject motherHistoryPencil;
    [SerializeField]
    private Animator historyPrimaryColorsAnimator;
    [SerializeField]
    private LineDrawer lineDrawObject;
    [SerializeField]
    private ScrollRect pencilScrollRect;
    [SerializeField]
    private float verspringingScrollrectBijVerwijderingRainbow;
    /// <summary>
    /// Saved normalized horizontal scroll position, 0 being the left edge; written by
    /// RegisterColorScrollPosition and by the reset, read back when the bar is rebuilt.
    /// </summary>
    public float ColorScrollPosition;
    private bool ColorScrollShown;

    public void ResetColorBar()
    {
        foreach (PushDown pencil in coloringPencilsContainer.GetComponentsInChildren<PushDown>())
        {
            // Destroy takes effect at the end of the frame, so the destroyed history pencils are
            // still children while the rest of this method runs.
            if (pencil.gameObject.name == "CustomColor")
            {
                Destroy(pencil.gameObject);
                coloringPencilsContainer.GetComponent<RectTransform>().sizeDelta = new Vector2(coloringPencilsContainer.GetComponent<RectTransform>().sizeDelta.x - 53, coloringPencilsContainer.GetComponent<RectTransform>().sizeDelta.y);
            }
        }
        DrawerMain.instance.ChangeCurColor(startColorPencil);
        // The colour changes at once, while the raise is delayed through the coroutine.
        StartCoroutine(pushUpOnNextFrame(startColorPencil));
        pencilScrollRect.horizontalNormalizedPosition = 0;
        ColorScrollPosition = 0;
    }

    public void RebuildColorBar()
    {
        coloringPencilsContainer.SetActive(true);
        historyPrimaryColorsAnimator.SetBool("showPrimary", false);

        // Rainbow in draw mode raises the rainbow pencil and scrolls to the left edge; erase and
        // stamp modes raise nothing and leave the scroll where it is; any other mode raises the
        // pencil matching CurColor.
        if (lineDrawObject.UseRainbow && DrawerMain.instance.ActiveDrawingMode == DrawingModes.draw)
        {
            StartCoroutine(pushUpOnNextFrame(rainbowPencil));
            pencilScrollRect.horizontalNormalizedPosition = 0;
        }
        else if (DrawerMain.instance.ActiveDrawingMode != DrawingModes.erase && DrawerMain.instance.ActiveDrawingMode != DrawingModes.stamp)
        {
            foreach (PushDown pencil in coloringPencilsContainer.GetComponentsInChildren<PushDown>())
            {
                // Both the exact colour match and isActiveColor are required, so a history pencil
                // and a fixed pencil of the same shade are told apart by which one was pushed
                // last.
                if (pencil.gameObject.GetComponent<Image>().color == DrawerMain.instance.CurColor && pencil.isActiveColor)
                {
                    StartCoroutine(pushUpOnNextFrame(pencil.gameObject));
                }
            }
            pencilScrollRect.horizontalNormalizedPosition = ColorScrollPosition;
        }
    }

    public void ToggleHistoryPrimaryColorbar()
    {
        // Flips the showPrimary bool and closes the extend bar in the same step.
        historyPrimaryColorsAnimator.SetBool("showPrimary", !historyPrimaryColorsAnimator.GetBool("showPrimary"));
        Singleton<ShowExtendBar>.Instance.HideExtendbar();
    }

    public void RegisterColorScrollPosition()
    {
        ColorScrollPosition = pencilScrollRect.horizontalNormalizedPosition;
    }

    public void ActivateRainbowTool(bool boolActive)
    {
        if (!lineDrawObject.UseRainbow)
        {
            pencilScrollRect.horizontalNormalizedPosition = ColorScrollPosition;
        }
        // Captured before the content is resized: x below 0.01 means the content sits at its left
        // edge, and that decides the removal branch below.
        var atTheEnd = pencilScrollRect.normalizedPosition.x < 0.01f;

        // Check if rainbow pencil needs to be removed or added
        if (boolActive && !rainbowPencil.activeSelf)
        {
            rainbowPencil.SetActive(true);
            // 53 is the width one pencil takes in the content; history pencils use the same step.
            coloringPencilsContainer.GetComponent<RectTransform>().sizeDelta = new Vector2(coloringPencilsContainer.GetComponent<RectTransform>().sizeDelta.x + 53, coloringPencilsContainer.GetComponent<RectTransform>().sizeDelta.y);
            // Example: with x at 0.5 and an offset of 0.05 the view moves to 0.55 and that
            // position is saved; at or near 0 it stays put.
            if (pencilScrollRect.normalizedPosition.x > 0.02f)
            {
                pencilScrollRect.normalizedPosition = new Vector2(pencilScrollRect.normalizedPosition.x + verspringingScrollrectBijVerwijderingRainbow, pencilScrollRect.normalizedPosition.y);
                RegisterColorScrollPosition();
            }
        }
        else if (!boolActive && rainbowPencil.activeSelf)
        {
            rainbowPencil.SetActive(false);
            coloringPencilsContainer.GetComponent<RectTransform>().sizeDelta = new Vector2(coloringPencilsContainer.GetComponent<RectTransform>().sizeDelta.x - 53, coloringPencilsContainer.GetComponent<RectTransform>().sizeDelta.y);
            // At the left edge the view snaps to 0; elsewhere the offset is taken off and the new
            // position saved.
            if (atTheEnd)
            {
                pencilScrollRect.normalizedPosition = new Vector2(0f, pencilScrollRect.normalizedPosition.y);
            }
            else
            {
                pencilScrollRect.normalizedPosition = new Vector2(pencilScrollRect.normalizedPosition.x - verspringingScrollrectBijVerwijderingRainbow, pencilScrollRect.normalizedPosition.y);
                RegisterColorScrollPosition();
            }
        }
    }

    public void SelectNewColorFromTintSelector(GameObject colorButton)
    {
        bool exist = false;
        foreach (PushDown pencil in coloringPencilsContainer.GetComponentsInChildren<PushDown>())
        {
            // Matches only history pencils of exactly the same colour, so picking a shade again
            // reuses its pencil and moves it to the front instead of adding a second one.
            if (colorButton.GetComponent<Image>().color == pencil.gameObject.GetComponent<Image>().color && pencil.gameObject.name == "CustomColor")
            {
                pencil.gameObject.transform.SetAsFirstSibling();
                DrawerMain.instance.ChangeCurColor(pencil.gameObject);
                StartCoroutine(pushUpOnNextFrame(pencil.gameObject));
                exist = true;
                break;
            }
        }
        if (!exist)
        {
            GameObject historyPencil = Instantiate(motherHistoryPencil);
            historyPencil.SetActive(true);
            // This name is what ResetColorBar and the lookup above use to find history pencils.
            historyPencil.name = "CustomColor";
            historyPencil.transform.parent = coloringPencilsContainer.transform;
            historyPencil.transform.SetAsFirstSibling();
            historyPencil.GetComponent<Image>().color = colorButton.GetComponent<Image>().color;
            DrawerMain.instance.ChangeCurColor(historyPencil.gameObject);
            // Setting transform.parent keeps the world transform, so the local scale is reset to 1
            // after reparenting.
            historyPencil.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
            StartCoroutine(pushUpOnNextFrame(historyPencil));
            coloringPencilsContainer.GetComponent<RectTransform>().sizeDelta = new Vector2(coloringPencilsContainer.GetComponent<RectTransform>().sizeDelta.x + 53, coloringPencilsContainer.GetComponent<RectTransform>().sizeDelta.y);
        }
        // New and reused pencils are first siblings, so scrolling to 0 brings the chosen one into
        // view.
        pencilScrollRect.horizontalNormalizedPosition = 0;
        RegisterColorScrollPosition();
    }

    IEnumerator pushUpOnNextFrame(GameObject pencilPushed)
    {
        // Reactivates the container before waiting; after the 0.2 second wait the pencil is
        // skipped if it has been destroyed or hidden meanwhile.
        coloringPencilsContainer.SetActive(true);
        yield return new WaitForSeconds(0.2f);
        if (pencilPushed != null && pencilPushed.activeSelf)
        {
            pencilPushed.GetComponent<PushDown>().doPush();
        }
    }

    /// <summary>
    /// Plays a one-time hint that the bar scrolls: it jumps to 0.4 and flings at 1400 after 0.3
    /// seconds with loose 0.7 damping. Two seconds later it restores the stiffer 0.08 deceleration.
    /// The shown flag lives only on this instance.
    /// </summary>
    public IEnumerator ShowColorScrollExample()
    {
        if (!ColorScrollShown)
        {
            pencilScrollRect.normalizedPosition = new Vector2(0.4f, 0f);
            pencilScrollRect.decelerationRate = 0.7f;
            yield return new WaitForSeconds(0.3f);
            pencilScrollRect.velocity = new Vector2(1400, 0);
            ColorScrollShown = true;
            yield return new WaitForSeconds(2f);
            pencilScrollRect.decelerationRate = 0.08f;
        }
    }
}

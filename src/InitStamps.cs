/*
 * Builds the stamp picker at startup. It loads every asset under the theme and common stamp sheet
 * resource folders, makes a button from a template for each sprite, and parents the buttons to the
 * stamp panel. Sprites named in Stamporder.sortedStamps come first, in that list's order; the rest
 * follow in load order, theme before common. Finally it puts the default stamp into the four stamp
 * images and hands one of them to the stamp drawer.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class InitStamps : MonoBehaviour
{

    public GameObject StampsPanel;
    public GameObject StampButtonTemplate;

    public Image stamp1;
    public Image stamp2;
    public Image stamp3;
    public Image stamp4;
    public StampDrawer stampDrawer;

    public Sprite firstSelectedStamp;

    /// <summary>
    /// Names of sprites already placed by the ordered pass, so the second pass adds each remaining
    /// sprite once.
    /// </summary>
    Dictionary<string, bool> loadedStamps = new Dictionary<string, bool>();

    public Vector3 stampScale = new Vector3(0.8f, 0.8f, 0.8f);

    // Use this for initialization
    void Start()
    {
        Object[] themeStamps = Resources.LoadAll("Stampsheet/Theme");
        Object[] commonStamps = Resources.LoadAll("Stampsheet/Common");

        // Theme assets fill the first slots and common ones follow; for example 3 theme and 5
        // common assets take indices 0 to 2 and 3 to 7.
        Object[] stampsList = new Object[commonStamps.Length + themeStamps.Length];

        for (int i = 0; i <= themeStamps.Length - 1; i++)
        {
            stampsList[i] = themeStamps[i];
        }
        for (int i = 0; i <= commonStamps.Length - 1; i++)
        {
            stampsList[i + themeStamps.Length] = commonStamps[i];
        }

        // Width is the asset count times 0.8 of the panel height, so 20 assets at height 100 give
        // 1600; non-sprite assets are counted too.
        StampsPanel.GetComponent<RectTransform>().offsetMax = new Vector2(stampsList.GetLength(0) * StampsPanel.GetComponent<RectTransform>().rect.height * 0.8f, StampsPanel.GetComponent<RectTransform>().rect.height);
        for (var i = 0; i < Stamporder.sortedStamps.Length; i++)
        {
            foreach (Object stamp in stampsList)
            {

                // The exact type test skips textures and other non-sprite assets that LoadAll
                // returns alongside sprites.
                if (stamp.GetType() == typeof(Sprite) && stamp.name == Stamporder.sortedStamps[i])
                {
                    GameObject stampObj = Instantiate(StampButtonTemplate);
                    stampObj.name = stamp.name;
                    Sprite baseSprite = stamp as Sprite;
                    stampObj.GetComponent<Image>().sprite = baseSprite;
                    // Parenting through transform.parent keeps the world scale, so the local scale
                    // is set afterwards.
                    stampObj.transform.parent = StampsPanel.transform;
                    stampObj.SetActive(true);
                    stampObj.GetComponent<RectTransform>().localScale = stampScale;
                    loadedStamps[baseSprite.name] = true;
                }
            }
        }
        foreach (Object stamp in stampsList)
        {

            if (stamp.GetType() == typeof(Sprite) && !loadedStamps.ContainsKey(stamp.name))
            {
                GameObject stampObj = Instantiate(StampButtonTemplate);
                stampObj.name = stamp.name;
                Sprite baseSprite = stamp as Sprite;
                stampObj.GetComponent<Image>().sprite = baseSprite;
                stampObj.transform.parent = StampsPanel.transform;
                stampObj.SetActive(true);
                stampObj.GetComponent<RectTransform>().localScale = stampScale;
            }
        }

        stamp1.sprite = firstSelectedStamp;
        stamp2.sprite = firstSelectedStamp;
        stamp3.sprite = firstSelectedStamp;
        stamp4.sprite = firstSelectedStamp;
        // stamp2's object is what the stamp drawer uses as StampMother.
        stampDrawer.StampMother = stamp2.gameObject;

    }

    // Update is called once per frame
    void Update()
    {

    }
}

/*
 * The game's one scene, built in code: every scene component of the scripts once, on objects arranged as the
 * scripts expect, with the references they dereference set and plain values for the inspector's numbers.
 * Build it between Host.BeginLoad() and Host.EndLoad(); Awake runs in the order the objects are made here.
 */
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    // A text field's change event, as a Unity input field's: typing hands the new text to the listener.
    public class ValueChanged : MonoBehaviour
    {
        /// <summary>
        /// Only the e-mail text field gets a listener, CheckEmailAdres.handleEmailChanged.
        /// Driver.Type calls it after writing the Text, so typing there runs the address check.
        /// </summary>
        public Action<string> listener;
    }

    /// <summary>
    /// Build makes every object first and wires references in a second pass once all exist, because
    /// many fields point at objects made further down.
    /// </summary>
    public static class Scene
    {
        // bottom first: the white background, drawn lines and fills, the page's lines, stamps, the waste basket
        public static readonly string[] SortingLayers = { "Default", "Background", "ColoringPage", "Stamps", "Foreground" };

        /// <summary>
        /// Thirteen space-separated name:rrggbb pairs. Build splits each on ':' twice: once for the
        /// simple bar's pencils and once for the complex bar's primary colours, so both get the
        /// same names in the same order.
        /// </summary>
        const string Pencils = "red:e53935 orange:fb8c00 yellow:fdd835 lightgreen:9ccc65 green:43a047 lightblue:4fc3f7 " +
            "blue:1e88e5 purple:8e24aa pink:f06292 brown:795548 grey:9e9e9e black:212121 white:ffffff";

        /// <summary>
        /// The two button sprites shared by every Swap call. They are made at the top of Build,
        /// before the first Swap, which copies them into each SpriteSwap.
        /// </summary>
        static Sprite on, off;

        public static void Build()
        {
            // Clearing first keeps Host's list at exactly these five names, in this order, however
            // often Build runs.
            Host.SortingLayers.Clear();
            Host.SortingLayers.AddRange(SortingLayers);
            // The screen size is read once. The objects sized from w and h here are not resized by
            // this code when the "screen" command changes Screen later.
            float w = Screen.width, h = Screen.height;
            // Each is a 4-pixel square at 4 pixels per unit, so one world unit across.
            on = Flat("button_on", Hex("ffd54f"), 4, 4);
            off = Flat("button_off", Hex("ffffff"), 4, 4);

            // Made first, so by the creation-order rule for Awake its three settings components
            // wake before every other object.
            GameObject settings = Go("Settings", null, typeof(MonkeysPath), typeof(SettingsTheme), typeof(SettingsIni));

            // prefabs: active objects under an inactive root, so their copies start active as in Unity
            Transform prefabs = Go("Prefabs", null).transform;
            // The root is deactivated before any child is added; each child's own active flag
            // stays true.
            prefabs.gameObject.SetActive(false);
            // the simple theme's thumbnails have a background first (and a clicked image before the "new" badge)
            bool simple = SettingsTheme.IsSimpleTheme;
            // Child order depends on the theme. The simple theme gives background, image, clicked,
            // new, lock (indices 0 to 4); otherwise it is image, new, lock (0 to 2). A child index
            // in a Driver path therefore picks different objects per theme.
            GameObject pageThumb = Img("ColoringPageThumb", prefabs, Color.white, 200, 300, typeof(ColoringPageThumbnail), typeof(LayoutElement));
            if (simple)
            {
                Img("background", pageThumb.transform, Color.white, 200, 300);
            }
            Img("image", pageThumb.transform, Color.white, 180, 280);
            if (simple)
            {
                Img("clicked", pageThumb.transform, Hex("ffd54f"), 180, 280).SetActive(false);
            }
            GameObject newBadge = Img("new", pageThumb.transform, Hex("e53935"), 40, 40);
            newBadge.SetActive(false);
            // Both lock sprites go to the thumbnail script; the badge starts with the locked one
            // and hidden.
            Sprite locked = Flat("lock_locked", Hex("616161"), 4, 4), unlocked = Flat("lock_unlocked", Hex("ffffff"), 4, 4);
            GameObject lockBadge = Img("lock", pageThumb.transform, Hex("616161"), 40, 40);
            lockBadge.GetComponent<Image>().sprite = locked;
            lockBadge.SetActive(false);
            // Each name must equal the script's declared field or property name exactly as
            // written; a name Set cannot find throws MissingFieldException and stops Build. The
            // badge objects are turned into a component when the field's type is one.
            Set(pageThumb.GetComponent<ColoringPageThumbnail>(), "isColoringPage", true, "creditCost", 1, "InactiveBackColor", Color.white,
                "ClickedBackColor", Hex("ffd54f"), "unlockedLockColor", Hex("66bb6a"), "LockedColorNoHighlight", Hex("616161"),
                "LocekdColorWithHighlight", Hex("e53935"), "lockBadge", lockBadge, "newBadge", newBadge, "lockLocked", locked, "lockUnlocked", unlocked);
            // Same script as the page thumbnail, but only its two background colours are set here;
            // every other field keeps its default.
            GameObject savedThumb = Img("SavedDrawingThumb", prefabs, Color.white, 200, 300, typeof(ColoringPageThumbnail), typeof(LayoutElement));
            if (simple)
            {
                Img("background", savedThumb.transform, Color.white, 200, 300);
            }
            Img("image", savedThumb.transform, Color.white, 180, 280);
            Img("share", savedThumb.transform, Hex("1e88e5"), 40, 40);
            Img("delete", savedThumb.transform, Hex("e53935"), 40, 40);
            Set(savedThumb.GetComponent<ColoringPageThumbnail>(), "InactiveBackColor", Color.white, "ClickedBackColor", Hex("ffd54f"));
            // These templates are handed over in the wiring pass. The fill and stamp prefabs go to
            // FillDrawer and StampDrawer, the stamp button to InitStamps, and the history pencil
            // to ComplexColorbar.
            GameObject fillPrefab = Go("FillObject", prefabs, typeof(SpriteRenderer));
            GameObject stampPrefab = Go("Stamp", prefabs, typeof(SpriteRenderer), typeof(DragObject));
            GameObject stampButton = Img("StampButton", prefabs, Color.white, 100, 100);
            GameObject historyPencil = Pencil("HistoryPencil", prefabs, Color.white);

            // the UI
            Transform ui = Ui("UI", null, w, h).transform;
            // A full-screen image under UI, later given to AdvertisingManager as backGround.
            GameObject background = Img("Background", ui, Hex("eeeeee"), w, h);
            Transform gui = Ui("GUIContainer", ui, w, h).transform;

            GameObject index = Ui("IndexPage", gui, w, h);
            // Panel heights are fractions of the screen height: with h = 1920 the page picker gets
            // 864 pixels and the gallery 480.
            GameObject pagePanel = Img("ColoringPagePanel", index.transform, Hex("ffffff"), w, h * 0.45f, typeof(Animator));
            GameObject pageScroll = Ui("ColoringPageScroll", pagePanel.transform, w, h * 0.45f, typeof(ScrollRect));
            GameObject pageLayout = Ui("ColoringPages", pageScroll.transform, w, h * 0.45f);
            GameObject galleryPanel = Ui("GalleryPanel", index.transform, w, h * 0.25f);
            GameObject savedBox = Ui("SavedDrawingsScrollBox", galleryPanel.transform, w, h * 0.25f, typeof(ScrollRect));
            GameObject savedLayout = Ui("SavedDrawings", savedBox.transform, w, h * 0.25f);
            // The saved-drawings box and its slider start hidden; InitColoringpageIndex receives
            // both in the wiring pass.
            savedBox.SetActive(false);
            GameObject slider = Img("SavedDrawingsSlider", galleryPanel.transform, Hex("bdbdbd"), w, 20);
            slider.SetActive(false);
            GameObject loading = Txt("LoadingIndicator", galleryPanel.transform, "Loading");
            Transform buttons = Ui("IndexButtons", index.transform, w, 120).transform;
            GameObject galleryButton = Img("GalleryButton", buttons, Color.white, 100, 100);
            Img("BlankPageButton", buttons, Color.white, 100, 100);
            // Swap returns the button itself, so this SpriteSwap-carrying object is what Coloring
            // receives for its mystery button field.
            GameObject mysteryButton = Swap(Img("MysteryButton", buttons, Color.white, 100, 100));
            GameObject reviewButton = Img("ReviewButton", buttons, Color.white, 100, 100);
            GameObject askRateIndex = Txt("AskRateTextIndex", reviewButton.transform, "");
            GameObject iapButton = Img("NoAdsButton", buttons, Color.white, 100, 100);
            GameObject moreAppsButton = Img("MoreAppsButton", buttons, Color.white, 100, 100);
            GameObject ebookButton = Img("EbookButton", buttons, Color.white, 100, 100);
            GameObject facebookButton = Img("FacebookButton", buttons, Color.white, 100, 100);
            // These five start hidden, and WindowManager gets all of them in the wiring pass.
            foreach (GameObject b in new[] { reviewButton, iapButton, moreAppsButton, ebookButton, facebookButton })
            {
                b.SetActive(false);
            }
            GameObject coins = Img("CoinsCounter", index.transform, Hex("ffd54f"), 120, 60);
            // This one Text is the count shown for both ColoringPageStore and Creditcounter.
            GameObject coinsText = Txt("CreditCount", coins.transform, "0");
            // shown as in the scene, until the store finds all pages open; the simple theme has no store
            coins.SetActive(!simple);

            GameObject canvas = Ui("CanvasPage", gui, w, h);
            GameObject functionBar = Img("FunctionBar", canvas.transform, Hex("fafafa"), w, 120);
            // Each tool button gets a SpriteSwap. DrawerMain later looks up Line, Fill, Eraser and
            // Stamp by these names under the bar, so renaming one breaks that lookup during Build.
            foreach (string tool in new[] { "Home", "Fill", "Line", "Eraser", "Stamp", "Undo", "Clear", "Share" })
            {
                Swap(Img(tool, functionBar.transform, Color.white, 100, 100));
            }
            // Besides its own script, the select bar's Animator reaches StampWastebasket as
            // SelectbarAnimator.
            GameObject selectBar = Img("SelectBar", canvas.transform, Hex("ffffff"), w, 120, typeof(Animator), typeof(ShowSelectBar));

            GameObject simpleBar = Ui("SimpleColorBar", selectBar.transform, w, 120, typeof(SimpleColorbar));
            GameObject colorScroll = Ui("ColorScroll", simpleBar.transform, w, 120, typeof(ScrollRect));
            string[] pencils = Pencils.Split(' ');
            // The width is 53 per pencil, matching Pencil's 53-pixel width: 13 entries give 689.
            GameObject colorContent = Ui("ColorPanelContent", colorScroll.transform, 53 * pencils.Length, 120);
            GameObject basePencil = null;
            foreach (string p in pencils)
            {
                GameObject pencil = Pencil(p.Split(':')[0], colorContent.transform, Hex(p.Split(':')[1]));
                // basePencil keeps the first entry's pencil and is handed to SimpleColorbar.
                basePencil = basePencil ?? pencil;
            }
            // Made after the colour pencils, so it is the last child of the content; it starts
            // hidden.
            GameObject rainbow = Pencil("RainbowBackground", colorContent.transform, Color.white);
            rainbow.SetActive(false);

            GameObject complexBar = Img("ComplexColorBar", selectBar.transform, Hex("ffffff"), w, 120, typeof(Animator), typeof(ComplexColorbar));
            GameObject pencilScroll = Ui("PencilScroll", complexBar.transform, w, 120, typeof(ScrollRect));
            // Room for two 53-pixel pencils: the start colour and the hidden rainbow.
            GameObject pencilContainer = Ui("Pencils", pencilScroll.transform, 53 * 2, 120);
            GameObject startPencil = Pencil("StartColor", pencilContainer.transform, Hex("e53935"));
            GameObject complexRainbow = Pencil("RainbowBackground", pencilContainer.transform, Color.white);
            complexRainbow.SetActive(false);
            Transform primary = Ui("PrimaryColors", complexBar.transform, w, 120).transform;
            foreach (string p in pencils)
            {
                // One plain 53 by 100 image per Pencils entry, named like the simple bar's
                // pencils.
                Img(p.Split(':')[0], primary, Hex(p.Split(':')[1]), 53, 100);
            }

            GameObject stampBar = Ui("StampBar", selectBar.transform, w, 120);
            GameObject stampScroll = Ui("StampScroll", stampBar.transform, w, 120, typeof(ScrollRect));
            // Zero width and no children here; InitStamps receives this panel together with the
            // stamp button template.
            GameObject stampsPanel = Ui("StampsPanel", stampScroll.transform, 0, 100);

            GameObject extendBar = Img("ExtendBar", canvas.transform, Hex("fafafa"), w, 140, typeof(Animator), typeof(ShowExtendBar));
            GameObject stampSizes = Ui("StampSizeSelector", extendBar.transform, w, 140);
            GameObject[] stamps = new GameObject[4];
            string[] sizes = { "StampSmall", "StampMid", "StampLarge", "StampXL" };
            // ScaleFactor is 0.5 × (i + 1): 0.5, 1, 1.5 and 2 for small, mid, large and XL. The
            // same four objects go to both InitStamps and StampDrawer.
            for (int i = 0; i < 4; i++)
            {
                stamps[i] = Img(sizes[i], stampSizes.transform, Color.white, 100, 100, typeof(StampScale));
                stamps[i].GetComponent<StampScale>().ScaleFactor = 0.5f * (i + 1);
            }
            GameObject lineStyles = Ui("LineStyleSelector", extendBar.transform, w, 140);
            foreach (string m in new[] { "ThickLine", "spray", "glow", "stripes", "hearts", "stars", "circles", "slingers", "rainbow" })
            {
                // Each style image gets its own white sprite named after the style, so Driver's
                // listing shows that name in brackets.
                Img(m, lineStyles.transform, Color.white, 80, 80).GetComponent<Image>().sprite = Flat(m, Color.white, 4, 4);
            }
            Img("LineExample", lineStyles.transform, Hex("1e88e5"), 120, 20, typeof(SetExampleLineTexture));
            // Of the three selectors in the extend bar, only the stamp sizes start visible.
            lineStyles.SetActive(false);
            GameObject tints = Ui("ColorTintSelector", extendBar.transform, w, 140);
            // Twelve images, Tint0 to Tint11.
            for (int i = 0; i < 12; i++)
            {
                Img("Tint" + i, tints.transform, Color.white, 53, 80);
            }
            tints.SetActive(false);
            GameObject bottomBar = Img("BottomBar", canvas.transform, Hex("fafafa"), w, 60);
            GameObject bottomBarFill = Img("BottomBarFill", canvas.transform, Hex("fafafa"), w, 60);

            // popups: one Animator shared by all popups, each popup's content in a child named after its type
            GameObject popupContainer = Ui("PopupContainer", ui, w, h);
            GameObject popups = Ui("Popups", popupContainer.transform, w, h, typeof(Animator));
            // Every PopupType other than none adds one PopupScreen component to the same Popups
            // object; the six promo types get PromoPopupScreen instead. The trigger is "show" plus
            // the type's name, e.g. showReview for Review.
            foreach (PopupType type in Enum.GetValues(typeof(PopupType)))
            {
                if (type == PopupType.none)
                {
                    continue;
                }
                bool promo = type == PopupType.Review || type == PopupType.NoAdsPromo || type == PopupType.SpecificApp || type == PopupType.FacebookShareApp
                    || type == PopupType.EbookPromo || type == PopupType.OtherApps;
                PopupScreen screen = (PopupScreen)popups.AddComponent(promo ? typeof(PromoPopupScreen) : typeof(PopupScreen));
                screen.Type = type;
                screen.TriggerName = "show" + type;
            }
            // Finds a popup's content child by the type's name, or creates it at 80% by 60% of the
            // screen. Later calls for the same type (NoAds three times, GetEmail,
            // ColoringPageStore) therefore reuse one child. With w = 1080 and h = 1920 a new child
            // is 864 by 1152.
            Func<PopupType, Transform> popup = t => (popups.transform.Find(t.ToString()) ?? Ui(t.ToString(), popups.transform, w * 0.8f, h * 0.6f).transform);
            GameObject askRate = Txt("AskRateText", popup(PopupType.Review), "");
            GameObject update = Txt("UpdateText", popup(PopupType.ReviewClean), "");
            GameObject noads = Txt("NoAdsText", popup(PopupType.NoAds), "");
            GameObject restore = Txt("RestoreText", popup(PopupType.NoAds), "");
            GameObject price = Txt("PriceText", popup(PopupType.NoAds), "");
            GameObject noadsPromo = Txt("NoAdsPromoText", popup(PopupType.NoAdsPromo), "");
            GameObject pricePromo = Txt("PricePromoText", popup(PopupType.NoAdsPromo), "");
            GameObject appIcon = Img("SpecificAppIcon", popup(PopupType.SpecificApp), Color.white, 200, 200);
            GameObject appText = Txt("SpecificAppText", popup(PopupType.SpecificApp), "");
            GameObject askFacebook = Txt("AskFacebookText", popup(PopupType.FacebookShareApp), "");
            GameObject notification = Txt("NotificationText", popup(PopupType.Notification), "");
            GameObject ebookSend = Txt("EbookSendText", popup(PopupType.EbookSend), "");
            GameObject ebookPrice = Txt("EbookPrice", popup(PopupType.EbookPromo), "");
            GameObject getEmail = popup(PopupType.GetEmail).gameObject;
            // The checker sits on the GetEmail content itself, so its e-mail field, feedback text
            // and OK button are children of the object holding it.
            getEmail.AddComponent<CheckEmailAdres>();
            GameObject email = Txt("EmailText", getEmail.transform, "");
            // The listener is the checker's handler, so Driver's "type" on this field runs the
            // check with the new text.
            email.AddComponent<ValueChanged>().listener = getEmail.GetComponent<CheckEmailAdres>().handleEmailChanged;
            GameObject feedback = Txt("FeedbackText", getEmail.transform, "");
            GameObject okButton = Img("OkButton", getEmail.transform, Color.white, 100, 60);
            // The OK button starts hidden and goes to CheckEmailAdres as OkButton.
            okButton.SetActive(false);
            Transform store = popup(PopupType.ColoringPageStore);
            GameObject price10 = Txt("Price10Pages", store, "");
            GameObject priceAll = Txt("PriceUnlockAll", store, "");
            GameObject priceNoAds = Txt("PriceNoAds", store, "");
            GameObject facebookStore = Img("FacebookStoreButton", store, Color.white, 100, 60);
            GameObject noadsStore = Img("NoAdsStoreButton", store, Color.white, 100, 60);
            GameObject explain = Txt("ExplainText", popup(PopupType.ColoringPageStoreExplain), "");
            // the share buttons, from the gallery and from the canvas; the app buttons show for installed apps
            GameObject[] shareButtons = new GameObject[5], canvasShareButtons = new GameObject[5];
            string[] shareNames = { "All", "Facebook", "Mail", "Twitter", "Whatsapp" };
            // Both sets use the order All, Facebook, Mail, Twitter, Whatsapp. The test i != 1 && i
            // < 3 leaves only All (0) and Mail (2) visible at start. Only the gallery set gets
            // SpriteSwap components.
            for (int i = 0; i < 5; i++)
            {
                shareButtons[i] = Swap(Img(shareNames[i], popup(PopupType.ShareFromGallery), Color.white, 100, 100));
                canvasShareButtons[i] = Img(shareNames[i], popup(PopupType.ShareDrawing), Color.white, 100, 100);
                shareButtons[i].SetActive(i != 1 && i < 3);
                canvasShareButtons[i].SetActive(i != 1 && i < 3);
            }
            // Eight hex digits, so Hex takes the alpha from the first two.
            GameObject waitPanel = Img("WaitPanel", popupContainer.transform, Hex("80000000"), w, h);
            GameObject saving = Txt("SavingText", waitPanel.transform, "");
            GameObject loadingBack = Txt("LoadingTextBackground", waitPanel.transform, "");
            // Two small objects whose Animators PopupManager receives as its IAP wait animators.
            GameObject waitIap = Ui("WaitForIAP", popupContainer.transform, 100, 100, typeof(Animator));
            GameObject waitRestore = Ui("WaitForIAPRestore", popupContainer.transform, 100, 100, typeof(Animator));

            // services
            GameObject popupManager = Go("PopupManager", null, typeof(PopupManager));
            // Each service is a root object holding its own script (Tracking holds two). All are
            // made after the UI and before the world objects.
            GameObject windowManager = Go("WindowManager", null, typeof(WindowManager));
            GameObject iap = Go("IapStore", null, typeof(IapStore));
            GameObject ebook = Go("Ebook", null, typeof(Ebook));
            GameObject pageStore = Go("ColoringPageStore", null, typeof(ColoringPageStore));
            GameObject creditCounter = Go("Creditcounter", null, typeof(Creditcounter));
            GameObject social = Go("SocialManager", null, typeof(SocialManager));
            // Tracking later receives this same object as googleAnalytics.
            GameObject tracking = Go("Tracking", null, typeof(GoogleAnalyticsV4), typeof(Tracking));
            Go("PushNotifier", null, typeof(PushNotifier));
            Go("AppLovinEventHandler", null, typeof(appLovinEventHandler));
            GameObject ads = Go("AdvertisingManager", null, typeof(AdvertisingManager));
            GameObject locale = Go("SettingsLocale", null, typeof(SettingsLocale));
            GameObject pageIndex = Go("InitColoringpageIndex", null, typeof(InitColoringpageIndex));
            GameObject initStamps = Go("InitStamps", null, typeof(Stamporder), typeof(InitStamps));
            GameObject colorBars = Go("MainColorBarController", null, typeof(MainColorBarController));
            GameObject picker = Go("ShowColorPagePicker", null, typeof(ShowColorPagePicker));

            // the world: camera, canvas (zoom container, page, loaded drawing), drawers, waste basket
            GameObject camera = Go("Main Camera", null, typeof(Camera), typeof(CameraControl));
            // The tag lets Camera.main find it, which Driver's touch-to-collider test relies on.
            camera.tag = "MainCamera";
            GameObject white = Go("WhiteBackground", null, typeof(SpriteRenderer));
            // A 1-pixel sprite at 1 pixel per unit, one world unit square.
            white.GetComponent<SpriteRenderer>().sprite = Flat("white", Color.white, 1, 1);
            // A root for now; the end of Build moves it under the canvas background.
            GameObject zoom = Go("ZoomContainer", null, typeof(ZoomContainer));
            GameObject loaded = Go("LoadedDrawing", zoom.transform, typeof(SpriteRenderer));
            // sortingLayerName and sortingOrder are properties, which Set reaches by falling back
            // to GetProperty when a class level has no field of that name. Order -1 on the
            // Background layer.
            Set(loaded.GetComponent<SpriteRenderer>(), "sortingLayerName", "Background", "sortingOrder", -1);
            loaded.SetActive(false);
            GameObject page = Go("Coloring", zoom.transform, typeof(SpriteRenderer), typeof(Coloring));
            // A child of the page, one unit to its right, black, on the ColoringPage layer at
            // order 1, and hidden.
            GameObject offset = Go("KleurplaatOffset1", page.transform, typeof(SpriteRenderer));
            offset.transform.localPosition = new Vector3(1, 0, 0);
            Set(offset.GetComponent<SpriteRenderer>(), "color", Color.black, "sortingLayerName", "ColoringPage", "sortingOrder", 1);
            offset.SetActive(false);

            GameObject basket = Go("StampWastebasket", null, typeof(SpriteRenderer), typeof(StampWastebasket));
            // The strip and its icon both draw on the Foreground layer, with the icon at order 1
            // above the strip. The icon's 16-pixel sprite at 16 pixels per unit is one unit
            // across.
            Set(basket.GetComponent<SpriteRenderer>(), "sprite", Flat("wastebasket_strip", Hex("e0e0e0"), 4, 4), "sortingLayerName", "Foreground");
            GameObject basketIcon = Go("Basket", basket.transform, typeof(SpriteRenderer));
            Set(basketIcon.GetComponent<SpriteRenderer>(), "sprite", Flat("wastebasket", Hex("757575"), 16, 16), "sortingLayerName", "Foreground", "sortingOrder", 1);

            Transform drawers = Go("Drawers", null).transform;
            // Each drawer is its own object under Drawers, holding only its script, which the loop
            // at the end of Build relies on.
            GameObject line = Go("LineDrawer", drawers, typeof(LineDrawer));
            GameObject eraser = Go("EraserDrawer", drawers, typeof(EraserDrawer));
            GameObject fill = Go("FillDrawer", drawers, typeof(FillDrawer));
            GameObject stamp = Go("StampDrawer", drawers, typeof(StampDrawer));
            GameObject drawerMain = Go("DrawerMain", drawers, typeof(DrawerMain));
            GameObject saveLoad = Go("SaveLoad", null, typeof(SaveLoad));

            // last, since its Awake sizes the canvas through the others
            GameObject canvasBackground = Go("CanvasBackground", null);
            // The zoom container, with the page and loaded drawing under it, is moved under the
            // canvas background before CanvasBackground is added.
            zoom.transform.parent = canvasBackground.transform;
            canvasBackground.AddComponent<CanvasBackground>();

            // wiring
            Set(settings.GetComponent<SettingsIni>(), "themeSettings", settings, "windowManager", windowManager);
            // savedBox is passed twice, as SavedDrawingsScrollBox and scrollRect. Set turns it
            // into what each field's type asks for: the object itself or one of its components.
            Set(pageIndex.GetComponent<InitColoringpageIndex>(), "ClearColoringpageLayoutGroup", pageLayout, "SavedDrawingsLayoutGroup", savedLayout,
                "ClearColoringpagePrefab", pageThumb, "SavedDrawingPrefab", savedThumb, "sliderSavedDrawings", slider,
                "SavedDrawingsScrollBox", savedBox, "LoadingIndicator", loading, "scrollRect", savedBox);
            Set(initStamps.GetComponent<InitStamps>(), "StampsPanel", stampsPanel, "StampButtonTemplate", stampButton, "stamp1", stamps[0],
                "stamp2", stamps[1], "stamp3", stamps[2], "stamp4", stamps[3], "stampDrawer", stamp, "firstSelectedStamp", FirstStamp());
            Set(stamp.GetComponent<StampDrawer>(), "StampPrefab", stampPrefab, "stampWasteBasket", basket, "stamp1", stamps[0],
                "stamp2", stamps[1], "stamp3", stamps[2], "stamp4", stamps[3]);
            Set(simpleBar.GetComponent<SimpleColorbar>(), "BaseColorPencil", basePencil, "RainbowPencil", rainbow, "ColorPanelContent", colorContent,
                "ColorScrollRect", colorScroll, "lineDrawer", line, "verspringingScrollrectBijVerwijderingRainbow", 0.05f);
            Set(complexBar.GetComponent<ComplexColorbar>(), "rainbowPencil", complexRainbow, "coloringPencilsContainer", pencilContainer,
                "startColorPencil", startPencil, "motherHistoryPencil", historyPencil, "historyPrimaryColorsAnimator", complexBar,
                "lineDrawObject", line, "pencilScrollRect", pencilScroll, "verspringingScrollrectBijVerwijderingRainbow", 0.05f);
            Set(colorBars.GetComponent<MainColorBarController>(), "simpleColorBar", simpleBar, "complexColorBar", complexBar);
            Set(extendBar.GetComponent<ShowExtendBar>(), "stampSizeSelector", stampSizes, "lineStyleSelector", lineStyles, "colorTintSelector", tints);
            Set(picker.GetComponent<ShowColorPagePicker>(), "colorPagePicker", pagePanel);
            Set(popupManager.GetComponent<PopupManager>(), "waitPanel", waitPanel, "WaitForIAPRestoreAnimator", waitRestore, "WaitForIAPAnimator", waitIap,
                "SpecificAppIcon", appIcon, "SpecificAppText", appText, "NotificationText", notification, "EbookSendText", ebookSend);
            Set(windowManager.GetComponent<WindowManager>(), "indexPage", index, "canvasPage", canvas, "galleryButton", galleryButton,
                "reviewButton", reviewButton, "iapButton", iapButton, "moreAppsButton", moreAppsButton, "facebookButton", facebookButton, "ebookButton", ebookButton);
            Set(iap.GetComponent<IapStore>(), "noAdsButton", iapButton);
            Set(ebook.GetComponent<Ebook>(), "ebookPrice", ebookPrice, "emailAdresTextfield", email, "ebookPromoIndexButton", ebookButton);
            Set(getEmail.GetComponent<CheckEmailAdres>(), "emailText", email, "feedbackText", feedback, "OkButton", okButton);
            Set(pageStore.GetComponent<ColoringPageStore>(), "coloringShopExplainText", explain, "price10Pages", price10, "priceUnlockAll", priceAll,
                "priceNoAds", priceNoAds, "creditCounterText", coinsText, "coinsCounter", coins, "facebookStoreButton", facebookStore, "noAdsStoreButton", noadsStore);
            Set(creditCounter.GetComponent<Creditcounter>(), "creditCount", coinsText);
            // Canvas buttons 1, 3 and 4 fill the Facebook, Twitter and Whatsapp fields. All five
            // gallery buttons fill the swap fields in the same index order.
            Set(social.GetComponent<SocialManager>(), "facebookButton", canvasShareButtons[1], "twitterButton", canvasShareButtons[3],
                "whatsappButton", canvasShareButtons[4],
                "galleryFacebookButton", shareButtons[1], "galleryTwitterButton", shareButtons[3], "galleryWhatsappButton", shareButtons[4],
                "galleryOtherButtonSwap", shareButtons[0], "galleryFacebookButtonSwap", shareButtons[1], "galleryEmailButtonSwap", shareButtons[2],
                "galleryTwitterButtonSwap", shareButtons[3], "galleryWhatsappButtonSwap", shareButtons[4]);
            Set(tracking.GetComponent<Tracking>(), "googleAnalytics", tracking);
            Set(ads.GetComponent<AdvertisingManager>(), "GUIContainer", gui, "functionBar", functionBar, "selectBar", selectBar, "indexScreen", index,
                "popupContainer", popupContainer, "backGround", background);
            Set(locale.GetComponent<SettingsLocale>(), "AskRateText", askRate, "AskRateTextIndex", askRateIndex, "LoadingText", loading,
                "LoadingTextBackground", loadingBack, "SavingText", saving, "UpdateText", update, "noadsText", noads, "noadsPromoText", noadsPromo,
                "restoreText", restore, "priceText", price, "pricePromoText", pricePromo, "AskFacebookText", askFacebook);
            Set(page.GetComponent<Coloring>(), "loadedDrawingGameObject", loaded, "fillDrawer", fill, "saveLoad", saveLoad,
                "initColoringPageIndex", pageIndex, "kleurplaatOffset1", offset, "mysteryButtonSpriteSwap", mysteryButton);
            Set(saveLoad.GetComponent<SaveLoad>(), "loadedDrawing", loaded, "stampDrawer", stamp);
            Set(fill.GetComponent<FillDrawer>(), "canvasObject", canvasBackground, "selectBar", selectBar, "coloringPage", page, "fillObjectPrefab", fillPrefab);
            // GetComponent<MonoBehaviour>() finds the drawer script, the only MonoBehaviour on
            // each of these two objects, so both get the same six line settings.
            foreach (GameObject d in new[] { line, eraser })
            {
                Set(d.GetComponent<MonoBehaviour>(), "numberOfSegmentsBetweenPoints", 5, "numberOfSegmentsBetweenPointsOnOptimizedCorner", 3,
                    "maxWeldDistanceAsFactorOfLineThickness", 2f, "minLineSegmentLengthAsFactorOfThickness", 0.3f,
                    "minOptimizationAngle", 20, "maxOptimizationAngle", 60);
            }
            // basketIcon fills both basket and basketRenderer, and selectBar fills both selectBar
            // and SelectbarAnimator; each field gets the object or a component, by its own type.
            Set(basket.GetComponent<StampWastebasket>(), "extendedBar", extendBar, "selectBar", selectBar, "bottomBar", bottomBar,
                "bottomBarFill", bottomBarFill, "basket", basketIcon, "basketRenderer", basketIcon, "SelectbarAnimator", selectBar);
            Transform bar = functionBar.transform;
            // bar.Find returns null for a missing name, and .gameObject on that throws, so these
            // four names must match the tool buttons made above.
            Set(drawerMain.GetComponent<DrawerMain>(), "lineDrawer", line, "fillDrawer", fill, "eraserDrawer", eraser, "stampDrawer", stamp,
                "lineButton", bar.Find("Line").gameObject, "fillButton", bar.Find("Fill").gameObject, "eraserButton", bar.Find("Eraser").gameObject,
                "stampButton", bar.Find("Stamp").gameObject, "selectBar", selectBar, "loadedDrawingGameObject", loaded);
            // The camera object goes to cameraControl, which Set converts to its CameraControl
            // component when the field has that type.
            Set(canvasBackground.GetComponent<CanvasBackground>(), "whiteBackground", white, "bottomPercentageFree", 18f,
                "stampWastebasket", basket, "cameraControl", camera);
        }

        // Sets fields or properties by name, public or private, declared anywhere up the class chain: Set(c, "a", 1, "b", x).
        // A GameObject given for a component field gives that component; a component given for a GameObject field, its object.
        public static void Set(object target, params object[] pairs)
        {
            // DeclaredOnly makes each class level answer only for its own members. Walking
            // BaseType by hand then reaches private fields of base classes, which a lookup on the
            // derived type alone would miss.
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            // Pairs alternate name and value, names as strings. A null value is stored as null,
            // since neither conversion below matches it.
            for (int i = 0; i < pairs.Length; i += 2)
            {
                string name = (string)pairs[i];
                object value = pairs[i + 1];
                bool found = false;
                // For a member declared on a base class, the derived levels find nothing and the
                // walk continues up until one matches.
                for (Type t = target.GetType(); t != null; t = t.BaseType)
                {
                    FieldInfo f = t.GetField(name, flags);
                    // A property is looked up only when this level has no field of that name, so a
                    // field wins on the same level.
                    PropertyInfo p = f == null ? t.GetProperty(name, flags) : null;
                    Type type = f != null ? f.FieldType : p?.PropertyType;
                    if (type == null)
                    {
                        continue;
                    }
                    // A GameObject given for a component-typed member becomes its component of
                    // exactly that type. If the object has none, Build stops with the object's
                    // name and the type.
                    if (value is GameObject go && typeof(Component).IsAssignableFrom(type))
                    {
                        value = go.GetComponent(type) ?? throw new InvalidOperationException(go.name + " has no " + type.Name);
                    }
                    else if (value is Component c && type == typeof(GameObject))
                    {
                        // The reverse case: a component given for a GameObject member stores the
                        // object it sits on.
                        value = c.gameObject;
                    }
                    if (f != null)
                    {
                        f.SetValue(target, value);
                    }
                    else
                    {
                        p.SetValue(target, value);
                    }
                    found = true;
                    break;
                }
                // A name no level declares ends Build with MissingFieldException naming the
                // target's type and the name.
                if (!found)
                {
                    throw new MissingFieldException(target.GetType().Name, name);
                }
            }
        }

        /// <summary>
        /// Parents through transform.parent and adds the listed components in order; a null parent
        /// leaves the object at the root.
        /// </summary>
        static GameObject Go(string name, Transform parent, params Type[] types)
        {
            GameObject go = new GameObject(name);
            if (parent != null)
            {
                go.transform.parent = parent;
            }
            foreach (Type type in types)
            {
                go.AddComponent(type);
            }
            return go;
        }

        static GameObject Ui(string name, Transform parent, float width, float height, params Type[] types)
        {
            // The RectTransform is part of creation, so sizeDelta can be set at once; width and
            // height are in screen pixels.
            GameObject go = new GameObject(name, typeof(RectTransform));
            if (parent != null)
            {
                go.transform.parent = parent;
            }
            go.GetComponent<RectTransform>().sizeDelta = new Vector2(width, height);
            foreach (Type type in types)
            {
                go.AddComponent(type);
            }
            return go;
        }

        static GameObject Img(string name, Transform parent, Color color, float width, float height, params Type[] types)
        {
            // Image is added first, inside Ui, so any extra types given here join an object that
            // already has its Image and colour.
            GameObject go = Ui(name, parent, width, height, typeof(Image));
            go.GetComponent<Image>().color = color;
            foreach (Type type in types)
            {
                go.AddComponent(type);
            }
            return go;
        }

        static GameObject Txt(string name, Transform parent, string text)
        {
            // Every text object gets the same 300 by 60 size; only the text differs.
            GameObject go = Ui(name, parent, 300, 60, typeof(Text));
            go.GetComponent<Text>().text = text;
            return go;
        }

        static GameObject Pencil(string name, Transform parent, Color color)
        {
            // 53 pixels wide, the per-pencil width the colour contents above are sized by. Each
            // pencil also gets an Animator and PushDown.
            return Img(name, parent, color, 53, 100, typeof(Animator), typeof(PushDown));
        }

        static GameObject Swap(GameObject button)
        {
            // Every swapped button shares the on and off sprites with white for both colours, and
            // shows the off sprite until its script changes it.
            Set(button.AddComponent<SpriteSwap>(), "activeSprite", on, "inActiveSprite", off, "activeColor", Color.white, "inactiveColor", Color.white);
            button.GetComponent<Image>().sprite = off;
            return button;
        }

        static Sprite Flat(string name, Color color, int size, float pixelsPerUnit)
        {
            // A size × size texture of one colour with its pivot at the centre. World size is size
            // / pixelsPerUnit: 4 at 4 gives one unit, and 16 at 100 gives 0.16.
            Texture2D texture = new Texture2D(size, size, TextureFormat.RGBA32, false);
            Color[] pixels = new Color[size * size];
            for (int i = 0; i < pixels.Length; i++)
            {
                pixels[i] = color;
            }
            texture.SetPixels(pixels);
            texture.Apply();
            Sprite sprite = Sprite.Create(texture, new Rect(0, 0, size, size), new Vector2(0.5f, 0.5f), pixelsPerUnit);
            sprite.name = name;
            return sprite;
        }

        // the first stamp in Stamporder's list, as the inspector's choice
        static Sprite FirstStamp()
        {
            // Theme is searched before Common, so a theme sprite with the first stamp's name wins.
            // With no match in either folder, a flat 16-pixel sprite with that name is made
            // instead.
            foreach (string folder in new[] { "Stampsheet/Theme", "Stampsheet/Common" })
            {
                foreach (Sprite s in Resources.LoadAll<Sprite>(folder))
                {
                    if (s.name == Stamporder.sortedStamps[0])
                    {
                        return s;
                    }
                }
            }
            return Flat(Stamporder.sortedStamps[0], Hex("e53935"), 16, 100);
        }

        // "rrggbb" or "aarrggbb"
        static Color Hex(string hex)
        {
            // Parses base 16, so "ff0080" gives v = 0xff0080: r = 255/255 = 1, g = 0, b = 128/255
            // ≈ 0.502, a = 1. Eight digits put the alpha in the top byte; non-hex text throws
            // FormatException.
            uint v = Convert.ToUInt32(hex, 16);
            float a = hex.Length > 6 ? (v >> 24) / 255f : 1f;
            return new Color(((v >> 16) & 255) / 255f, ((v >> 8) & 255) / 255f, (v & 255) / 255f, a);
        }
    }
}

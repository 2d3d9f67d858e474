/*
 * Lays out the drawing canvas above the advertising banner and a free strip at the bottom, working
 * in pixels from the current screen height. setCanvasSizes stores the banner height, the canvas
 * bottom and the canvas height, then moves this object to that bottom. It then tells the
 * wastebasket and the coloring, fill, save and zoom components to adapt, and re-centres the camera
 * last. checkChangedScreenHieght reruns the layout when the height differs from the one last used
 * and the canvas page is not showing.
 */
using UnityEngine;
using UnityEngine.UI;

public class CanvasBackground : Singleton<CanvasBackground>
{

    /*
     * This script sets the ui elements on the screen releative to the banner height.
     */



    [SerializeField] GameObject whiteBackground;

    private int bannerHeightPixels;
    public int BannerHeightPixels
    {
        get
        {
            return bannerHeightPixels;
        }
    }

    private int canvasMinY;
    public int CanvasMinY
    {
        get
        {
            return canvasMinY;
        }
    }


    private int canvasHeight;
    public int CanvasHeight
    {
        get
        {
            return canvasHeight;
        }
    }

    public float bottomPercentageFree;

    public StampWastebasket stampWastebasket;
    private int lastScreenHieghtUsed;

    [SerializeField] private CameraControl cameraControl;


    void Awake()
    {
        Screen.fullScreen = false;
         
        setCanvasSizes();
    }

 
	
    public void setCanvasSizes()
	{
        Debug.Log("Screentest height: " + Screen.height);
        // This is recorded so that checkChangedScreenHieght can compare later heights against the
        // height this layout was built for.
        this.lastScreenHieghtUsed = Screen.height;
        whiteBackground.transform.localScale = new Vector3(100000.0f, 100000.0f, 0.1f);

            // The banner height is treated as thousandths of the screen height. A value of 80 on a
            // 1920-pixel screen gives round(0.08 × 1920) = 154 pixels.
            bannerHeightPixels = Mathf.RoundToInt(Singleton<AdvertisingManager>.Instance.GetBannerHeight() / 1000f * Screen.height);
            // The free bottom strip is a percentage of the height left above the banner. With 154
            // banner pixels and bottomPercentageFree at 10, (1920 − 154) × 0.1 rounds to 177, so
            // canvasMinY is 331 and canvasHeight is 1589.
            canvasMinY = bannerHeightPixels + Mathf.RoundToInt((Screen.height - bannerHeightPixels) * bottomPercentageFree / 100.0f);
            canvasHeight = Screen.height - canvasMinY;
			gameObject.transform.position = new Vector3(0f, canvasMinY, 0f);
            stampWastebasket.InitWasteBasketBackground(canvasMinY, BannerHeightPixels);
            Singleton<Coloring>.Instance.handleCanvasSizeChange();
            Singleton<FillDrawer>.Instance.handleCanvasSizeChange();
            Singleton<SaveLoad>.Instance.handleCanvasSizeChange();
            Singleton<ZoomContainer>.Instance.ResetZoom();
            this.cameraControl.setCamera();
    }

    public void checkChangedScreenHieght()
    {
        // While the canvas page is active, the change is deferred. The stored height stays old, so
        // the next call made from another page still triggers the layout.
        if (Screen.height != lastScreenHieghtUsed && WindowManager.instance.ActivePage != "canvas")
        {
            Debug.Log("Canvasheight changed");
            setCanvasSizes();
        }
    }
}

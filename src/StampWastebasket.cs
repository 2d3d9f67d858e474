/*
 * Controls the waste basket shown along the bottom of the screen. It swaps the stamp bars out for
 * the basket background, sizes that background and the basket icon to fit the strip above the
 * banner, and tints the icon when active. Start must run before SetActive, because it captures the
 * colour that SetActive restores.
 */
using UnityEngine;

public class StampWastebasket : MonoBehaviour {
	public GameObject extendedBar;
	public GameObject selectBar;
	public GameObject bottomBar;
    public GameObject bottomBarFill;
	public GameObject basket;
	public SpriteRenderer basketRenderer;
	private Color baseBasketColor;
	private Color activeColor;
	private bool isShown = false;
    
    public Animator SelectbarAnimator;

	// Use this for initialization
	void Start () {
		baseBasketColor = basketRenderer.color;
		// Used while SetActive(true) is in effect. The base colour is captured from the renderer
		// just above, so any colour set before Start becomes the base.
		activeColor = new Color(0.0976f, 0.785f, 0.2148f);
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Showing hides the four bars. Hiding brings them back only if an earlier call showed the
	/// basket, so repeated false calls leave the bars alone.
	/// </summary>
	public void ShowWasteBasket(bool doShow)
	{
		if (doShow) {
			extendedBar.SetActive (false);
			selectBar.SetActive (false);
			bottomBar.SetActive (false);
            bottomBarFill.SetActive (false);
			isShown = true;
		} else {
			if(isShown)
			{
				extendedBar.SetActive (true);
				selectBar.SetActive (true);
				bottomBar.SetActive (true);
                bottomBarFill.SetActive (true);
				isShown = false;
			}
		}
	}
	
	/// <summary>
	/// Stretches this sprite over the bottom strip, which is bottomPixelsFree pixels tall, and fits
	/// the basket into the part above the banner. Both scales are reset first so the size
	/// calculations start from known values.
	/// </summary>
	public void InitWasteBasketBackground(int bottomPixelsFree, int bannerHeight){
		// Pixels left above the banner. For example, 200 − 50 = 150, and the basket is later sized
		// to 80% of that, 120.
		int availableHeightInPixels = bottomPixelsFree - bannerHeight;
        
		transform.localPosition = new Vector3(Screen.width / 2, bottomPixelsFree / 2, 0);
		transform.localScale =  new Vector3(1,1,1);
        basket.transform.localScale =  new Vector3(1,1,1);
        
		//first scale spriterenderer to right with/height
		transform.localScale = new Vector3(Screen.width /   GetComponent<SpriteRenderer>().bounds.size.x,bottomPixelsFree / GetComponent<SpriteRenderer>().bounds.size.y, 1);
	
		//Move basket up .. half the height of the banner in world units
		basket.transform.localPosition = new Vector3(0, 0.5f * bannerHeight / transform.localScale.y, 0);
        
        //size basket
        float sizeBasket = availableHeightInPixels * 0.8f/ basket.GetComponent<SpriteRenderer>().bounds.size.y;
        // The parent's scale is usually non-uniform, so the width is corrected to keep the
        // basket's shape. With a parent scale of (4, 2) and sizeBasket 3, the width becomes 3 × 2
        // / 4 = 1.5, and both axes end at 6 in world terms.
        float sizeBasketWidth = sizeBasket * transform.localScale.y / transform.localScale.x;
        basket.transform.localScale = new Vector3(sizeBasketWidth, sizeBasket, 1);

	}

	public void SetActive(bool active){
		if (active) {
            basketRenderer.color = activeColor;
		}else{
            basketRenderer.color = baseBasketColor;
		}

	}

}

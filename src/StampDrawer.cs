/*
 * Places sprite stamps by dragging. DrawBegin creates a stamp from the selected UI image
 * (stampMother) at the touch. DrawMove moves it and toggles the wastebasket highlight. DrawEnd
 * deletes the stamp if it was dropped below the canvas and otherwise records it for undo.
 * DrawFromObject rebuilds a stamp from saved data, and the "StampObject" tag lets ClearObjects
 * find every stamp.
 */
using UnityEngine;
using UnityEngine.UI;

public class StampDrawer : MonoBehaviour, IDrawer {

    public GameObject stampMother;
    private GameObject currentStamp;


    public GameObject StampPrefab;

    public StampWastebasket stampWasteBasket;
    private Vector3 startPosition;
    private int currentSortingOrder;

    public GameObject StampMother {
        set {
            stampMother = value;
        }
    }

    public string SortingLayer { get; set; }

    public GameObject stamp1;
    public GameObject stamp2;
    public GameObject stamp3;
    public GameObject stamp4;

    public void AppStart() {

    }

    public void ActivateDrawer() {
    }

    /// <summary>
    /// The sprite is fitted inside the UI image's rect and then scaled by screen height. For
    /// example, a 200x100 rect and sprite bounds of 4x1 give min(100, 50) = 50, which stays 50 at a
    /// screen height of 1000 and a ScaleFactor of 1.
    /// </summary>
    public void InitObject() {
        GameObject go = Instantiate(StampPrefab);

        go.GetComponent<SpriteRenderer>().sprite = stampMother.GetComponent<Image>().sprite;
        go.GetComponent<SpriteRenderer>().sortingLayerName = SortingLayer;
        go.layer = 9;
        go.tag = "StampObject";

        float scaleX = stampMother.GetComponent<RectTransform>().sizeDelta.y / go.GetComponent<SpriteRenderer>().bounds.size.y;
        float scaleY = stampMother.GetComponent<RectTransform>().sizeDelta.x / go.GetComponent<SpriteRenderer>().bounds.size.x;

        float scale = Mathf.Min(scaleY, scaleX);
        scale = scale * Screen.height / 1000f;
        scale = scale * stampMother.GetComponent<StampScale>().ScaleFactor;

        go.transform.localScale = new Vector3(scale, scale, scale);

        go.AddComponent<BoxCollider2D>();

        DrawerMain.instance.DragTarget = go;

        currentStamp = go;
    }

    public void ClearObjects() {
        GameObject[] AllStampObjects = GameObject.FindGameObjectsWithTag("StampObject");
        foreach (GameObject stamp in AllStampObjects) {
            Destroy(stamp);
        }
    }

    public void ChangeColor() {
    }

    public void DrawBegin(Vector3 touchPosition, int sortingOrder) {
        if (stampMother == null) {
            // Without a selected image, falls back to the object named "StampMid".
            stampMother = GameObject.Find("StampMid");
        }
        startPosition = touchPosition;
        InitObject();

        currentSortingOrder = sortingOrder;

        // Raised to 1002 while dragging so the stamp draws above the others; DrawEnd restores the
        // real order.
        currentStamp.GetComponent<SpriteRenderer>().sortingOrder = 1002;

        // z follows the sorting order; an order of 250 gives z of -2.5.
        currentStamp.transform.position = touchPosition + new Vector3(0, 0, sortingOrder / -100f);

        currentStamp.transform.parent = Singleton<ZoomContainer>.Instance.transform;
    }

    public void DrawMove(Vector3 touchPosition) {
        
        currentStamp.transform.position = new Vector3(touchPosition.x, touchPosition.y, currentStamp.transform.position.z);
        stampWasteBasket.ShowWasteBasket(true);

        // The wastebasket is highlighted while the touch is below the canvas's lower edge.
        if (touchPosition.y < Singleton<CanvasBackground>.Instance.CanvasMinY) {
            stampWasteBasket.SetActive(true);
        }
        else {
            stampWasteBasket.SetActive(false);
        }
    }

    public void DrawEnd() {
        if (currentStamp.transform.position.y < Singleton<CanvasBackground>.Instance.CanvasMinY) {
            Destroy(currentStamp);
        }
        else {
            DrawerMain.instance.addToUndoStack(new UndoStackObject(currentStamp, UndoAction.create));
            currentStamp.GetComponent<SpriteRenderer>().sortingOrder = currentSortingOrder;
        }
        stampWasteBasket.ShowWasteBasket(false);
    }

    public void CancelCurrentDrawingAction() {
        Destroy(currentStamp);
        stampWasteBasket.ShowWasteBasket(false);
    } 

    public void DrawFromObject(StampSaveObject stamp) {
        // A saved stamp whose sprite source is not found is skipped silently.
        GameObject stampMother = GameObject.Find(stamp.spriteName);
        if (stampMother == null) {
            return;
        }

        GameObject go = Instantiate(StampPrefab);

        go.GetComponent<SpriteRenderer>().sprite = stampMother.GetComponent<Image>().sprite;
        go.GetComponent<SpriteRenderer>().sortingLayerName = SortingLayer;
        go.layer = 9;
        go.tag = "StampObject";

        // The saved width and height are applied directly as scale, with height also used for z.
        go.transform.localScale = new Vector3(stamp.width, stamp.height, stamp.height);

        go.AddComponent<BoxCollider2D>();

        go.transform.localPosition = new Vector3(stamp.posX, stamp.posY, stamp.sortingOrder / -100f);
        go.GetComponent<SpriteRenderer>().sortingOrder = stamp.sortingOrder;
        
        go.transform.parent = Singleton<ZoomContainer>.Instance.transform;

        // Raises the layer's next sorting order above the restored stamp, so later objects draw on
        // top.
        DrawerMain.instance.sortingOrder[SortingLayer] = Mathf.Max(DrawerMain.instance.sortingOrder[SortingLayer], stamp.sortingOrder + 1);
    }

    /// <summary>
    /// Shows the chosen sprite in all four preview images.
    /// </summary>
    public void stampChosen(GameObject MotherObject) {
        stamp1.GetComponent<Image>().sprite = MotherObject.GetComponent<Image>().sprite;
        stamp2.GetComponent<Image>().sprite = MotherObject.GetComponent<Image>().sprite;
        stamp3.GetComponent<Image>().sprite = MotherObject.GetComponent<Image>().sprite;
        stamp4.GetComponent<Image>().sprite = MotherObject.GetComponent<Image>().sprite;
    }

}

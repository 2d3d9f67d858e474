/*
 * Turns touch strokes into Vectrosity lines. DrawBegin stores the start point. DrawMove filters
 * each incoming point, may bend it at sharp turns, and writes straight or spline segments into the
 * current VectorLine. DrawEnd finishes the stroke and prepares the next line. Three parallel lists
 * (raw points, spline points and VectorLine objects) share the index lineCounter, which names the
 * line in use. AppStart must run before drawing, because it registers the end caps, creates the
 * first line and sets the width.
 */
using System.Collections;
using System.Collections.Generic;
using Vectrosity;
using UnityEngine;

public class LineDrawer : MonoBehaviour, IDrawer {

    Color curColor = Color.blue;
    /// <summary>
    /// Per-segment colours for rainbow mode, written by index and passed to SetColors on the
    /// current line.
    /// </summary>
    private List<Color32> rainbowColors;
	/// <summary>
	/// Point in the rainbow cycle reached so far; NextRainbowColor advances it.
	/// </summary>
	private Color rainbowColor = Color.red;
    private bool useRainbow;

    [SerializeField]
    private int numberOfSegmentsBetweenPoints;
    [SerializeField]
    private int numberOfSegmentsBetweenPointsOnOptimizedCorner;
    [SerializeField]
    private float maxWeldDistanceAsFactorOfLineThickness;
    [SerializeField]
    private Joins currentJoinType;
    [SerializeField]
    private float minLineSegmentLengthAsFactorOfThickness;

    [SerializeField]
    private int minOptimizationAngle;
    [SerializeField]
    private int maxOptimizationAngle;

    /// <summary>
    /// Sizes both the spline point list of each line and the rainbow colour list.
    /// </summary>
    private int maxNumberOffPointsPerLine = 300;
    private float lineThickness = 0.02f * UnityEngine.Screen.height;
    [SerializeField]
    private int noOfPointsForSplineCalculation = 3;

    /// <summary>
    /// linePoints holds the accepted touch points and splinePoints the smoothed points each
    /// VectorLine is built on; entries at the same index in all three lists belong to one line.
    /// </summary>
    private List<List<Vector3>> linePoints = new List<List<Vector3>>();
    private List<List<Vector3>> splinePoints = new List<List<Vector3>>();
    private List<VectorLine> vectroLines = new List<VectorLine>();

    /// <summary>
    /// pointCounter counts the accepted points of the current stroke, including its start point.
    /// </summary>
    private int pointCounter, lineCounter, performanceCounter;

    private int lineThicknessPromilOffScreenHeight = 10, lineThicknessRelativePercentage = 100;
    private Texture2D lineCap, lineCapThickLine, lineCapRainbowLine, lineCapSpray, lineCapQuilt, lineCapCircles,
        lineCapHearts, lineCapStars, lineCapGlow, lineCapStripes, lineCapSlingers;
    private Texture2D currentLineTexture, lineTextureThickline, lineTextureRainbowLine, lineTextureSpray, lineTextureQuilt, 
        lineTextureCircles, lineTextureHearts, lineTextureStars, lineTextureGlow, lineTextureStripes, lineTextureSlingers;
    private string currentEndCap;
    private bool useEndcap = true;

    /// <summary>
    /// The two most recent accepted points, used by the distance filter and by optimizeAngle.
    /// </summary>
    private Vector3 prevPoint, prevPrevPoint;

    private float timeStartTouch;
    private Vector3 pointStartTouch;
    private int sortingOrderStartTouch;
    /// <summary>
    /// Index in splinePoints where the next MakeSpline call starts writing.
    /// </summary>
    private int splineStartIndex;
    private bool busyWithDrawing, startLineDrawn, currentLineOrderSet;
    /// <summary>
    /// Set by optimizeAngle when it moved the newest point. A spline call spans both the new point
    /// and the one before, so either flag selects the corner segment count.
    /// </summary>
    private bool cornerIncreasedOnThisPoint, cornerIncreasedOnPreviousPoint;
    private bool VectroPerformanceInitDone;

    private GameObject currentLineGameObject;

    public bool UseRainbow {
        get { return useRainbow; }
    }
    public int LineThicknessPromilOffScreenHeight { set { lineThicknessPromilOffScreenHeight = value; SetThickness(); } }
    public int LineThicknessRelativePercentage { set { lineThicknessRelativePercentage = value; SetThickness(); } }

    public string SortingLayer { get;  set; }

    public void AppStart() {
        // 299 entries, one fewer than the per-line point limit, so there is one colour for each
        // segment between points.
        rainbowColors = new List<Color32>(new Color32[maxNumberOffPointsPerLine - 1]);

        lineTextureThickline = Resources.Load("LineTextures/thickline") as Texture2D;
        lineCapThickLine = Resources.Load("LinecapTextures/thickLine") as Texture2D;
        // Each material registers a named end cap style, which SetMaterial later assigns to
        // VectorLine.endCap.
        VectorLine.SetEndCap("RoundedEnd_Thick", EndCap.Both, lineTextureThickline, lineCapThickLine);

        lineTextureSpray = Resources.Load("LineTextures/spray") as Texture2D;
        lineCapSpray = Resources.Load("LinecapTextures/spray") as Texture2D;
        VectorLine.SetEndCap("RoundedEnd_spray", EndCap.Both, lineTextureSpray, lineCapSpray);

        lineTextureGlow = Resources.Load("LineTextures/glow") as Texture2D;
        lineCapGlow = Resources.Load("LinecapTextures/glow") as Texture2D;
        VectorLine.SetEndCap("RoundedEnd_glow", EndCap.Both, lineTextureGlow, lineCapGlow);

        lineTextureStripes = Resources.Load("LineTextures/stripes") as Texture2D;
        lineCapStripes = Resources.Load("LinecapTextures/stripes") as Texture2D;
        VectorLine.SetEndCap("RoundedEnd_stripes", EndCap.Both, lineTextureStripes, lineCapStripes);

        lineTextureHearts = Resources.Load("LineTextures/hearts") as Texture2D;
        lineCapHearts = Resources.Load("LinecapTextures/hearts") as Texture2D;
        VectorLine.SetEndCap("RoundedEnd_hearts", EndCap.Both, lineTextureHearts, lineCapHearts);

        lineTextureStars = Resources.Load("LineTextures/stars") as Texture2D;
        lineCapStars = Resources.Load("LinecapTextures/stars") as Texture2D;
        VectorLine.SetEndCap("RoundedEnd_stars", EndCap.Both, lineTextureStars, lineCapStars);

        lineTextureCircles = Resources.Load("LineTextures/circles") as Texture2D;
        lineCapCircles = Resources.Load("LinecapTextures/circles") as Texture2D;
        VectorLine.SetEndCap("RoundedEnd_circles", EndCap.Both, lineTextureCircles, lineCapCircles);

        lineTextureSlingers = Resources.Load("LineTextures/slingers") as Texture2D;
        lineCapSlingers = Resources.Load("LinecapTextures/slingers") as Texture2D;
        VectorLine.SetEndCap("RoundedEnd_slingers", EndCap.Both, lineTextureSlingers, lineCapSlingers);

        useEndcap = true;        
        currentEndCap = "RoundedEnd_glow";
        currentLineTexture = lineTextureGlow;
        currentJoinType = Joins.Weld;

        InitDrawer();
        SetThickness();
    }

    public void ActivateDrawer() {
        // The shared colour is only re-applied when it differs; ChangeColor also turns rainbow
        // mode off.
        if (curColor != DrawerMain.instance.CurColor) {
            ChangeColor();
        }
    }

    private void InitDrawer() {
        VectorLine.Destroy(vectroLines);
        splinePoints.Clear();
        linePoints.Clear();
        vectroLines.Clear();

        pointCounter = 0;
        // Set to -1 so that the increment in InitObject gives index 0, matching the cleared lists.
        lineCounter = -1;

        // The warm-up runs once. Its own closing InitDrawer call sees the flag set and does not
        // start it again.
        if (!VectroPerformanceInitDone) {
            StartCoroutine(VectroPerformanceInit());
        }
        InitObject();
    }

    /// <summary>
    /// Waits a frame, then draws five throwaway three-point strokes through the normal
    /// DrawBegin/DrawMove/DrawEnd path. InitDrawer afterwards destroys them all.
    /// </summary>
    private IEnumerator VectroPerformanceInit() {
        yield return 1;        
        InitObject();

        for (int i = 0; i < 5; i++) {
            DrawBegin(new Vector3(10, Screen.width / 2, 0), 10);

            DrawMove(new Vector3(Screen.height / 2f, Screen.width / 2, 0));
            DrawMove(new Vector3(Screen.height / 2f, 10, 0));

            DrawEnd();
        }
        VectroPerformanceInitDone = true;

        yield return 2;
        InitDrawer();                
    }

    public void InitObject() {
        // A stroke in progress is ended first. Then one entry is appended to each list, keeping
        // all three aligned with lineCounter.
        if (busyWithDrawing) {
            DrawEnd();
        }
        lineCounter++;
        linePoints.Add(new List<Vector3>());
        splinePoints.Add(new List<Vector3>(maxNumberOffPointsPerLine));
        vectroLines.Add(new VectorLine("MyLine-" + lineCounter, splinePoints[lineCounter], lineThickness, LineType.Continuous, currentJoinType));
        
        SetPropertiesOffCurrentLine(false);        
    }

    public void SetPropertiesOffCurrentLine(bool recreate) {
        // With recreate, a new line is appended and the previous VectorLine destroyed, so new
        // settings apply to a fresh line. The destroyed entry stays in the lists.
        if (recreate) {
            lineCounter++;
            linePoints.Add(new List<Vector3>());
            splinePoints.Add(new List<Vector3>(maxNumberOffPointsPerLine));
            vectroLines.Add(new VectorLine("MyLine-" + lineCounter, splinePoints[lineCounter], lineThickness, LineType.Continuous, currentJoinType));

            VectorLine line = vectroLines[lineCounter - 1];
            VectorLine.Destroy(ref line);
        }

        // Only textures with useEndcap get their end cap here; the others receive it only for a
        // single-point line in DrawEnd.
        if (useEndcap) {
            vectroLines[lineCounter].texture = currentLineTexture;
            vectroLines[lineCounter]. endCap = currentEndCap;
        }
        else {
            vectroLines[lineCounter].texture = currentLineTexture;
        }

        vectroLines[lineCounter].textureScale = 1;

        if (UseRainbow) {
            vectroLines[lineCounter].SetColors(rainbowColors);
            vectroLines[lineCounter].smoothColor = true;
        }
        else {
            vectroLines[lineCounter].color = curColor;
        }

        vectroLines[lineCounter].lineWidth = lineThickness;
        // For example, 10 segments and 3 spline points give 40.
        vectroLines[lineCounter].endPointsUpdate = numberOfSegmentsBetweenPoints * (noOfPointsForSplineCalculation + 1);
        // For example, thickness 20 and factor 0.5 allow welds across a distance of 10.
        vectroLines[lineCounter].maxWeldDistance = lineThickness * maxWeldDistanceAsFactorOfLineThickness;
    }

    public void ClearObjects() {
        // A lineCounter of 0 means only the first, unused line exists.
        if (lineCounter == 0) {
            return;
        }

        VectorLine.Destroy(vectroLines);

        InitDrawer();
    }

    private void SetThickness() {
        // For example, 10 per mille of a 1000-high canvas at 100 percent gives 10; the rounding
        // keeps a whole number.
        lineThickness = Mathf.Round(lineThicknessPromilOffScreenHeight / 1000f * Singleton<CanvasBackground>.Instance.CanvasHeight * lineThicknessRelativePercentage / 100f);

        // The existing current line takes the new width and weld distance.
        if (lineCounter > -1) {
            SetPropertiesOffCurrentLine(false);
        }
    }

    public void ChangeColor() {
        curColor = DrawerMain.instance.CurColor;
        if (lineCounter > -1) {
            vectroLines[lineCounter].color = curColor;
        }
        useRainbow = false;
    }

    public void ActivateRainbow() {
        useRainbow = true;                      
        // The join type only reaches lines created later, because only the VectorLine constructor
        // receives it; the current line just gets the rainbow colours.
        currentJoinType = Joins.Weld;         

        SetPropertiesOffCurrentLine(false);
    }

    public void SetMaterial(string materialName) {
        
        // A name that matches none of these keeps the previous settings, but the line is still
        // recreated below.
        if (materialName == "ThickLine") {
            useEndcap = true;            
            currentEndCap = "RoundedEnd_Thick";
            currentJoinType = Joins.Fill;
            currentLineTexture = lineTextureThickline;
        }
        if (materialName == "spray") {
            useEndcap = true;            
            currentEndCap = "RoundedEnd_spray";
            currentJoinType = Joins.Weld;
            currentLineTexture = lineTextureSpray;
        }

        if (materialName == "glow") {
            useEndcap = true;            
            currentEndCap = "RoundedEnd_glow";
            currentJoinType = Joins.Weld;
            currentLineTexture = lineTextureGlow;
        }

        if (materialName == "stripes") {
            useEndcap = true;           
            currentEndCap = "RoundedEnd_stripes";
            currentJoinType = Joins.Weld;
            currentLineTexture = lineTextureStripes;
        }

        if (materialName == "hearts") {
            // The four patterned textures skip end caps on strokes. currentEndCap is still set so
            // DrawEnd can cap a single-point line.
            useEndcap = false;           
            currentEndCap = "RoundedEnd_hearts";
            currentJoinType = Joins.Weld;
            currentLineTexture = lineTextureHearts;
        }

        if (materialName == "stars") {
            useEndcap = false;            
            currentEndCap = "RoundedEnd_stars";
            currentJoinType = Joins.Weld;
            currentLineTexture = lineTextureStars;
        }

        if (materialName == "circles") {
            useEndcap = false;            
            currentEndCap = "RoundedEnd_circles";
            currentJoinType = Joins.Weld;
            currentLineTexture = lineTextureCircles;
        }

        if (materialName == "slingers") {
            useEndcap = false;            
            currentEndCap = "RoundedEnd_slingers";
            currentJoinType = Joins.Weld;
            currentLineTexture = lineTextureSlingers;
        }


        // Recreating the line is what applies the new join type, since the constructor is the only
        // place it is used.
        SetPropertiesOffCurrentLine(true);
    }

    /// <summary>
    /// Only records the start. The line itself begins in DrawStartLine on the first DrawMove or
    /// DrawEnd.
    /// </summary>
    public void DrawBegin(Vector3 touchPosition, int sortingOrder) {
        pointStartTouch = touchPosition;
        sortingOrderStartTouch = sortingOrder;
    }

    public void DrawMove(Vector3 touchPosition) {
        performanceCounter++;

        // When the written segments near the end of splinePoints, the stroke is closed and
        // continued on a new line from the last point. With a Count of 300 and 10 segments, the
        // condition 290 > 280 first holds at pointCounter 29.
        if (pointCounter * numberOfSegmentsBetweenPoints > splinePoints[lineCounter].Count - 2 * numberOfSegmentsBetweenPoints) {
            DrawEnd();
            // DrawEnd cleared startLineDrawn, so the check below starts the new line at prevPoint.
            DrawBegin(prevPoint, sortingOrderStartTouch);
        }  

        int cornerOptimize;

        if (!startLineDrawn) {
            DrawStartLine();
        }

        // do not draw on same point.
        Vector2 distanceFromPrevPoint = prevPoint - touchPosition;

        // Converting to Vector2 drops z, so only on-screen distance counts. With thickness 20 and
        // factor 0.5, moves of 10 or less are ignored.
        if (distanceFromPrevPoint.magnitude > lineThickness * minLineSegmentLengthAsFactorOfThickness) {

            Vector3 newPoint = touchPosition;

            // Measuring a turn needs two earlier accepted points.
            if (pointCounter > 2) {
                newPoint = optimizeAngle(prevPrevPoint, prevPoint, touchPosition);
            }
            linePoints[lineCounter].Add(newPoint);
            
            prevPrevPoint = prevPoint;
            prevPoint = newPoint;         

            pointCounter++;

            // With N spline points, the first N-1 points are drawn as straight segments between
            // raw points; with N of 3, that is the first two.
            if (pointCounter < noOfPointsForSplineCalculation) {
                for (int i = 0; i < pointCounter; i++) {
                    splinePoints[lineCounter][i] = linePoints[lineCounter][i];
                }
                if (useRainbow) {
                    rainbowColors[pointCounter - 1] = rainbowColor;
                    vectroLines[lineCounter].SetColors(rainbowColors);
                }
                vectroLines[lineCounter].drawEnd = pointCounter - 1;
                vectroLines[lineCounter].Draw3D();
            }
            else if (pointCounter >= noOfPointsForSplineCalculation) {
                Vector3[] finalToDrawPoints = getPointsForSplineCalculation(lineCounter);
                if (cornerIncreasedOnThisPoint || cornerIncreasedOnPreviousPoint) {
                    cornerOptimize = (finalToDrawPoints.Length - 1) * numberOfSegmentsBetweenPointsOnOptimizedCorner;
                }
                else {
                    cornerOptimize = (finalToDrawPoints.Length - 1) * numberOfSegmentsBetweenPoints;
                }

                vectroLines[lineCounter].MakeSpline(finalToDrawPoints, cornerOptimize, splineStartIndex, false);
                vectroLines[lineCounter].drawEnd = splineStartIndex + cornerOptimize;
                if (useRainbow) {
                    if (cornerIncreasedOnThisPoint || cornerIncreasedOnPreviousPoint) {
                        setNextRainbowColor(splineStartIndex, numberOfSegmentsBetweenPointsOnOptimizedCorner, cornerOptimize);
                    }
                    else {
                        setNextRainbowColor(splineStartIndex, numberOfSegmentsBetweenPoints, cornerOptimize);
                    }
                    vectroLines[lineCounter].SetColors(rainbowColors);
                }
                vectroLines[lineCounter].Draw3D();

                if (cornerIncreasedOnThisPoint || cornerIncreasedOnPreviousPoint) {
                    splineStartIndex += numberOfSegmentsBetweenPointsOnOptimizedCorner;
                }
                else {
                    splineStartIndex += numberOfSegmentsBetweenPoints;
                }
                // The current flag becomes the previous one for the next spline call.
                cornerIncreasedOnPreviousPoint = cornerIncreasedOnThisPoint;
                cornerIncreasedOnThisPoint = false;
            }

            // Sorting layer and order are applied once per line, on its first accepted point after
            // the start.
            if (!currentLineOrderSet) {
                currentLineGameObject.GetComponent<MeshRenderer>().sortingLayerName = "Background";
                currentLineGameObject.GetComponent<MeshRenderer>().sortingOrder = sortingOrderStartTouch;
                currentLineOrderSet = true;
            }
        }

    }

    public void DrawEnd() {
        // A tap with no DrawMove still starts its line here.
        if (!startLineDrawn) {
            DrawStartLine();
        }

        //draw single point line
        if (pointCounter <= 1) {
            // Two points 0.001 apart in x give the line a drawable segment, so a tap shows as a
            // dot.
            splinePoints[lineCounter][0] = pointStartTouch + new Vector3(-.001f, 0, 0);
            splinePoints[lineCounter][1] = pointStartTouch;
            vectroLines[lineCounter].drawEnd = 1;
            // Patterned textures without stroke end caps get one here, so the dot takes the cap's
            // shape.
            if(!useEndcap) {
                vectroLines[lineCounter].endCap = currentEndCap;
            }
            if (UseRainbow) {
                rainbowColors[0] = NextRainbowColor();
                rainbowColors[1] = rainbowColors[0];
            }
            vectroLines[lineCounter].Draw3D();
            currentLineGameObject.GetComponent<MeshRenderer>().sortingLayerName = "Background";
            currentLineGameObject.GetComponent<MeshRenderer>().sortingOrder = sortingOrderStartTouch;
        }


        // Reparents the finished line and resets the per-stroke state. InitObject then leaves a
        // fresh line ready.
        currentLineGameObject.transform.parent = Singleton<ZoomContainer>.Instance.transform;

        pointCounter = 0;
        splineStartIndex = 0;
        startLineDrawn = false;
        currentLineOrderSet = false;
        busyWithDrawing = false;

        InitObject();
    }

    /// <summary>
    /// A stroke still marked busy is ended first. The GameObject is found by the name given in
    /// InitObject. The start point becomes the first raw point, and the new line is pushed onto the
    /// undo stack.
    /// </summary>
    private void DrawStartLine() {
        if (busyWithDrawing) {
            DrawEnd();
        }
        busyWithDrawing = true;

        currentLineGameObject = GameObject.Find("MyLine-" + lineCounter);
        linePoints[lineCounter].Add(pointStartTouch);

        pointCounter++;
        prevPoint = pointStartTouch;                        

        DrawerMain.instance.addToUndoStack(new UndoStackObject(currentLineGameObject, UndoAction.create));

        startLineDrawn = true;

        if (UseRainbow) {
            rainbowColors[0] = NextRainbowColor();
        }        
    }

    private Vector3[] getPointsForSplineCalculation(int lineCounter) {
        // Returns the last min(N, count) points in order; with 7 points and N of 3, that is
        // indices 4, 5 and 6.
        int amount = Mathf.Min(noOfPointsForSplineCalculation, linePoints[lineCounter].Count);

        Vector3[] pointsForSplineCalculation = new Vector3[amount];

        for (int i =0; i < amount; i++) {
            pointsForSplineCalculation[i] = linePoints[lineCounter][linePoints[lineCounter].Count - amount + i];
        }

        return pointsForSplineCalculation;
    }

    /// <summary>
    /// Measures the turn from the previous step v to the new step u as a z rotation, where 180 is a
    /// full reversal. Turns that lie between minOptimizationAngle and maxOptimizationAngle away
    /// from 180 are opened out to exactly maxOptimizationAngle away from it. The new step is
    /// shortened to 0.8 line thickness and the point is moved along it.
    /// </summary>
    private Vector3 optimizeAngle(Vector3 prevPrevPoint, Vector3 prevPoint, Vector3 point) {
        Vector3 u = point - prevPoint;
        Vector3 v = prevPoint - prevPrevPoint;
        float magnitudeU = u.magnitude;                

        Quaternion rotQ = Quaternion.FromToRotation(v, u);
        Vector3 newPoint = point;

        // For example, with min 10 and max 30, a z of 200 rotates u by 10 degrees to reach 210,
        // and a thickness of 20 shortens the step to 16.
        if (rotQ.eulerAngles.z > 180 + minOptimizationAngle && rotQ.eulerAngles.z < 180 + maxOptimizationAngle) {
            cornerIncreasedOnThisPoint = true;

            u = Quaternion.Euler(new Vector3(0, 0, (180 + maxOptimizationAngle) - rotQ.eulerAngles.z)) * u;
            u *= lineThickness * 0.8f / magnitudeU;
            newPoint = prevPoint + u;
        }
        else if (rotQ.eulerAngles.z < 180 - minOptimizationAngle && rotQ.eulerAngles.z > 180 - maxOptimizationAngle) {
            cornerIncreasedOnThisPoint = true;
            u = Quaternion.Euler(new Vector3(0, 0, (180 - maxOptimizationAngle) - rotQ.eulerAngles.z)) * u;
            u *= lineThickness * 0.8f / magnitudeU;
            newPoint = prevPoint + u;
        }

        return newPoint;
    }

    /// <summary>
    /// Drops the current stroke: resets the stroke state, destroys its VectorLine and appends a
    /// fresh line. Earlier list entries stay in place.
    /// </summary>
    public void CancelCurrentDrawingAction() {
        pointCounter = 0;
        splineStartIndex = 0;
        startLineDrawn = false;
        currentLineOrderSet = false;
        busyWithDrawing = false;

        VectorLine line = vectroLines[lineCounter];
        VectorLine.Destroy(ref line);
        InitObject();
    }

    /// <summary>
    /// Fills a gradient from the current colour to the next one over the first
    /// noOfSegmentsTillNextPoint entries, then the next colour up to startID+noOfSegmentsTotal. For
    /// example, start 20, 10 and 20 give steps of 0.1 to 1.0 at indices 20–29 and the plain colour
    /// at 30–40.
    /// </summary>
    private void setNextRainbowColor(int startID, int noOfSegmentsTillNextPoint, int noOfSegmentsTotal) {
        Color32 rainbowColor = this.rainbowColor;
        Color32 nextRainbowColor = NextRainbowColor();

        float c;
        for (int i = 1; i <= noOfSegmentsTillNextPoint; i++) {
            c = (float)i / noOfSegmentsTillNextPoint;
            rainbowColors[startID + i - 1] = Color32.Lerp(rainbowColor, nextRainbowColor, c);
        }

        for (int i = noOfSegmentsTillNextPoint; i <= noOfSegmentsTotal; i++) {
            rainbowColors[startID + i] = nextRainbowColor;
        }

    }

    /// <summary>
    /// Cycles red, yellow, green, blue, magenta; any other value returns to red.
    /// </summary>
    private Color NextRainbowColor() {
        if (rainbowColor == Color.red) {
            rainbowColor = Color.yellow;
            return rainbowColor;
        }
        if (rainbowColor == Color.yellow) {
            rainbowColor = Color.green;
            return rainbowColor;
        }
        if (rainbowColor == Color.green) {
            rainbowColor = Color.blue;
            return rainbowColor;
        }
        if (rainbowColor == Color.blue) {
            rainbowColor = Color.magenta;
            return rainbowColor;
        }
        rainbowColor = Color.red;
        return rainbowColor;
    }
}

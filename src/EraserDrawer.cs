/*
 * Draws eraser strokes as Vectrosity lines, or hides a stamp when a short tap lands on one. Each
 * stroke owns one slot in three parallel lists, all indexed by lineCounter: the raw touch points,
 * a spline buffer the VectorLine renders from, and the VectorLine itself. DrawBegin records the
 * touch. DrawMove filters points, widens hairpin corners and appends spline segments. DrawEnd
 * either removes the stamp or finishes the stroke, parents it to the zoom container and calls
 * InitObject to prepare the next slot. A stroke starts once no stamp is under the touch or the
 * touch outlasts the click threshold.
 */
using UnityEngine;
using System.Collections.Generic;
using Vectrosity;

public class EraserDrawer : MonoBehaviour, IDrawer
{
    public string SortingLayer { get; set; }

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

    private Color curColor = Color.white;
	/// <summary>
	/// Accepted touch points of each stroke, after the minimum-distance filter and corner
	/// adjustment; splines are built from the tail of the current list.
	/// </summary>
	private List<List<Vector3>> linePoints = new List<List<Vector3>>();
	/// <summary>
	/// Per-stroke point buffer handed to the VectorLine constructor; MakeSpline writes into it and
	/// drawEnd limits how much of it is rendered.
	/// </summary>
	private List<List<Vector3>> splinePoints = new List<List<Vector3>>();
	private List<VectorLine> vectroLines = new List<VectorLine>();
    /// <summary>
    /// pointCounter counts points accepted into the current stroke; lineCounter indexes the current
    /// stroke in all three lists.
    /// </summary>
    private int pointCounter = 0;
    private int lineCounter = 0;

    private Texture2D lineCap;
    private Texture2D lineTexture;
    private string currentEndCap;
	/// <summary>
	/// The thickness is 2% of the screen height when the component is created, e.g. 21.6 on a
	/// 1080-pixel-high screen.
	/// </summary>
	private float lineThickness = 0.02f * Screen.height;
    
    private Vector3 prevPoint;
    private Vector3 prevPrevPoint;

    [SerializeField]
    private float timeTresholdClickOrDrag = 0.2f;
    private float timeStartTouch;
    private Vector3 pointStartTouch;
    private int sortingOrderStartTouch;
	[SerializeField]
	private int noOfPointsForSplineCalculation = 3;
	/// <summary>
	/// Buffer index where the next MakeSpline call starts writing; it trails the end so that each
	/// call rewrites the last point's segments.
	/// </summary>
	private int splineStartIndex = 0;
	private bool eraseLine = false;
	private bool startLineDrawn = false;
	private bool currentLineOrderSet = false;
	/// <summary>
	/// Set by optimizeAngle for the point just added, then shifted into the previous-point flag
	/// after each spline, so both spans touching a corner use the corner segment count.
	/// </summary>
	private bool cornerIncreasedOnThisPoint = false;
	private bool cornerIncreasedOnPreviousPoint = false;
	private GameObject currentLineGameObject;

    public void AppStart()
    {
		lineTexture = Resources.Load ("LineTextures/Thickline") as Texture2D;
		lineCap = Resources.Load ("LinecapTextures/Thickline") as Texture2D;
        VectorLine.SetEndCap("RoundedEnd_Eraser", EndCap.Mirror, lineTexture, lineCap);
        currentEndCap = "RoundedEnd_Eraser";
        currentJoinType = Joins.Weld;

        InitDrawer();
    }

    public void ActivateDrawer()
    {

    }

    /// <summary>
    /// Destroys every line, empties all lists and sets lineCounter to -1 so that InitObject brings
    /// it to 0 for the first stroke.
    /// </summary>
    private void InitDrawer()
    {
        VectorLine.Destroy(vectroLines);
        splinePoints.Clear();
        linePoints.Clear();
        vectroLines.Clear();
        pointCounter = 0;
        lineCounter = -1;

        InitObject();
    }

    public void InitObject()
    {
        lineCounter++;
        linePoints.Add(new List<Vector3>());
        splinePoints.Add(new List<Vector3>(1000));
        // The VectorLine is given splinePoints[lineCounter] as its point list, so later writes
        // into that list are what Draw3D renders.
        vectroLines.Add(new VectorLine("MyLineEraser-" + lineCounter, splinePoints[lineCounter], lineThickness, LineType.Continuous, currentJoinType));

        SetPropertiesOffCurrentLine();
    }

    public void SetPropertiesOffCurrentLine()
    {
        vectroLines[lineCounter].maxWeldDistance = lineThickness * maxWeldDistanceAsFactorOfLineThickness;
        vectroLines[lineCounter].endCap = currentEndCap;
        vectroLines[lineCounter].textureScale = 1;
        vectroLines[lineCounter].color = curColor;
		// Sized to the segments of one more point than a spline uses, e.g. 5 segments per point
		// and 3 spline points give 20, which covers the 10 segments each MakeSpline call rewrites.
		vectroLines[lineCounter].endPointsUpdate = numberOfSegmentsBetweenPoints * (noOfPointsForSplineCalculation + 1);
    }

    public void ClearObjects()
    {
        // lineCounter is 0 when only the initial empty stroke exists.
        if (lineCounter == 0)
            return;

        VectorLine.Destroy(vectroLines);
        InitDrawer();
    }

    public void DrawBegin(Vector3 touchPosition, int sortingOrder)
    {
        timeStartTouch = Time.realtimeSinceStartup;
        pointStartTouch = touchPosition;
        sortingOrderStartTouch = sortingOrder;
        // With no dragged stamp under the touch the stroke erases at once; otherwise it waits
        // until DrawMove sees the threshold pass.
        if (DrawerMain.instance.DragTarget == null)
            eraseLine = true;
    }

    public void DrawMove(Vector3 touchPosition)
    {
        // When the accepted points near the end of the buffer's Count, the stroke is closed and a
        // new one begins at the last point, so a long drag continues as several lines.
        if (pointCounter * numberOfSegmentsBetweenPoints > splinePoints[lineCounter].Count - 2 * numberOfSegmentsBetweenPoints)
        {
			DrawEnd();
			DrawBegin(prevPoint, sortingOrderStartTouch);
        }

        int numSeg;

        // A touch held past the threshold becomes an erase stroke even over a stamp; the start
        // point follows the touch until the start line is drawn.
        if (Time.realtimeSinceStartup - timeStartTouch > timeTresholdClickOrDrag)
        {
            eraseLine = true;
            pointStartTouch = touchPosition;
        }

		if (eraseLine && !startLineDrawn)
		{
			DrawStartLine();
		}

        if (!eraseLine)
        {
			return;
        }				

		// Distance uses x and y only; points closer than the minimum segment length to the
		// previous point are dropped.
		Vector2 diff = prevPoint - touchPosition;
		if (diff.magnitude > lineThickness * minLineSegmentLengthAsFactorOfThickness) {

			Vector3 pointToDraw = touchPosition;

			if (pointCounter > 2) { // we need three points to start the optimalization process			
				pointToDraw = optimizeAngle (prevPrevPoint, prevPoint, touchPosition);
			} 

			linePoints [lineCounter].Add (pointToDraw);

			prevPrevPoint = prevPoint;
			prevPoint = pointToDraw;
			pointCounter++;

			// Until there are enough points for a spline, the raw points are copied straight into
			// the buffer and drawn as they are.
			if (pointCounter < noOfPointsForSplineCalculation) {
				for (int c = 0; c < pointCounter; c++) {
					splinePoints [lineCounter] [c] = linePoints [lineCounter] [c];
				}
				vectroLines [lineCounter].drawEnd = pointCounter - 1;
				vectroLines [lineCounter].Draw3D ();
			} else if (pointCounter >= noOfPointsForSplineCalculation) {
				Vector3[] pointsForSplineCalculation = getPointsForSplineCalculation (lineCounter);

				if (cornerIncreasedOnThisPoint || cornerIncreasedOnPreviousPoint) {
					// e.g. 3 spline points and 5 segments per point give numSeg 10, drawn from
					// splineStartIndex to splineStartIndex + 10.
					numSeg = (pointsForSplineCalculation.Length - 1) * numberOfSegmentsBetweenPointsOnOptimizedCorner;
				} else {
					numSeg = (pointsForSplineCalculation.Length - 1) * numberOfSegmentsBetweenPoints;
				}

				vectroLines [lineCounter].MakeSpline (pointsForSplineCalculation, numSeg, splineStartIndex, false);
				vectroLines [lineCounter].drawEnd = splineStartIndex + numSeg;

				vectroLines [lineCounter].Draw3D ();

				// Advancing by one point's segments makes the next call rewrite the last span
				// along with the new one, which smooths the join.
				if (cornerIncreasedOnThisPoint || cornerIncreasedOnPreviousPoint) {
					splineStartIndex += numberOfSegmentsBetweenPointsOnOptimizedCorner;
				} else {
					splineStartIndex += numberOfSegmentsBetweenPoints;
				}

				cornerIncreasedOnPreviousPoint = cornerIncreasedOnThisPoint;
				cornerIncreasedOnThisPoint = false;
			}

			// The renderer's layer and order are set once per stroke, after its first drawn point.
			if (!currentLineOrderSet) {
				currentLineGameObject.GetComponent<MeshRenderer> ().sortingLayerName = "Background";
				currentLineGameObject.GetComponent<MeshRenderer> ().sortingOrder = sortingOrderStartTouch;
				currentLineOrderSet = true;
			}
		}	
    }

    public void DrawEnd()
    {
        // if the touch was short and a stamp was touched, remove that stamp
        if (!eraseLine 
            && Time.realtimeSinceStartup - timeStartTouch < timeTresholdClickOrDrag)
        {
            DrawerMain.instance.DragTarget.SetActive(false);
            DrawerMain.instance.addToUndoStack(new UndoStackObject(DrawerMain.instance.DragTarget, UndoAction.removestamp, DrawerMain.instance.DragTarget.transform.localPosition));
        }
        else
        {
			if (!startLineDrawn) {
				DrawStartLine ();
			}
			// A stroke of at most one point is drawn as one segment one unit long at the start
			// position, so a tap still leaves an end-capped mark.
			if (pointCounter <= 1){
				splinePoints [lineCounter] [0] = pointStartTouch + new Vector3 (1, 0, 0);
				splinePoints [lineCounter] [1] = pointStartTouch;
				vectroLines [lineCounter].drawEnd = 1;
				vectroLines [lineCounter].Draw3D ();

				currentLineGameObject.GetComponent<MeshRenderer> ().sortingLayerName = "Background";
				currentLineGameObject.GetComponent<MeshRenderer> ().sortingOrder = sortingOrderStartTouch;
			}

            // Parenting keeps the finished stroke with the zoomed canvas; counters are reset and a
            // fresh line is prepared for the next touch.
            currentLineGameObject.transform.parent = ZoomContainer.Instance.transform;
            pointCounter = 0;
            splineStartIndex = 0;
			InitObject();

		}
		
        eraseLine = false;
        startLineDrawn = false;
        currentLineOrderSet = false;
    }

    /// <summary>
    /// Returns the last noOfPointsForSplineCalculation points in order, or all of them if there are
    /// fewer; e.g. 7 points and 3 give indices 4, 5 and 6.
    /// </summary>
    private Vector3[] getPointsForSplineCalculation(int lineCounter)
    {
        int pointsToTake = Mathf.Min(noOfPointsForSplineCalculation, linePoints[lineCounter].Count);
        Vector3[] pointsForSplineCalculation = new Vector3[pointsToTake];

        for (int c = 0; c < pointsToTake; c++)
        {
            pointsForSplineCalculation[c] = linePoints[lineCounter][linePoints[lineCounter].Count - pointsToTake + c];
        }

        return pointsForSplineCalculation;
    }

    private Vector3 optimizeAngle(Vector3 prevPrevPoint, Vector3 prevPoint, Vector3 point)
    {
        Vector3 newPoint = point;
        Vector3 directionVector = point - prevPoint;
        Vector3 prevDirectionVector = prevPoint - prevPrevPoint;
        float magnitudeDV = directionVector.magnitude;
        // The z angle of q is the turn from the previous direction to the new one, from 0 to 360
        // degrees, with 180 a full reversal.
        Quaternion q = Quaternion.FromToRotation(prevDirectionVector, directionVector);

        // A hairpin turn in the band just past 180 is rotated so that the turn becomes exactly 180
        // + maxOptimizationAngle, e.g. with max 60 a turn of 200 is rotated by 40 to 240.
        if (q.eulerAngles.z > 180 + minOptimizationAngle && q.eulerAngles.z < 180 + maxOptimizationAngle)
        {
            cornerIncreasedOnThisPoint = true;

            directionVector = Quaternion.Euler(new Vector3(0, 0, 180 + maxOptimizationAngle - q.eulerAngles.z)) * directionVector;

            // The new segment is set to 0.8 times the line thickness and starts at the previous
            // point, replacing the touch position.
            directionVector *= (lineThickness * 0.8f) / magnitudeDV;

            newPoint = prevPoint + directionVector;            
        }
        else if (q.eulerAngles.z < 180 - minOptimizationAngle && q.eulerAngles.z > 180 - maxOptimizationAngle)
        {
            cornerIncreasedOnThisPoint = true;

            directionVector = Quaternion.Euler(new Vector3(0, 0, 180 - maxOptimizationAngle - q.eulerAngles.z)) * directionVector;

            directionVector *= (lineThickness * 0.8f) / magnitudeDV;

            newPoint = prevPoint + directionVector;
        }


        return newPoint;
    }

    public void CancelCurrentDrawingAction()
    {
        // Only the current stroke's line is destroyed; InitObject then moves to the next index, so
        // the new line gets a new name.
        VectorLine lijn = vectroLines[lineCounter];
        VectorLine.Destroy(ref lijn);
        pointCounter = 0;
        splineStartIndex = 0;
        startLineDrawn = false;
        currentLineOrderSet = false;
        InitObject();
        return;
    }

    private void DrawStartLine()
    {
        // Finds the line's GameObject by the name given in InitObject, makes the touch start the
        // first point and puts the line's creation on the undo stack.
        currentLineGameObject = GameObject.Find("MyLineEraser-" + lineCounter);
        linePoints[lineCounter].Add(pointStartTouch);
		pointCounter++;
		prevPoint = pointStartTouch;

        DrawerMain.instance.addToUndoStack(new UndoStackObject(currentLineGameObject, UndoAction.create));

        startLineDrawn = true;
    }

    public void ChangeColor()
    {
        // no action needed when changing color
    }
}

/*
 * Contract through which DrawerMain drives each drawing tool: set up once at start, then fed one
 * touch stroke at a time.
 */
using UnityEngine;

public interface IDrawer
{
    string SortingLayer { get; set; }
    void AppStart();
    void ActivateDrawer();
    void InitObject();
    void ClearObjects();
    void ChangeColor();
    void DrawBegin(Vector3 touchPosition, int sortingOrder);
    void DrawMove(Vector3 touchPosition);
    void DrawEnd();
    void CancelCurrentDrawingAction();
}

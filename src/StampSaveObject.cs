/*
 * Stores one placed stamp for a saved drawing: its position, size, sprite name and sorting order,
 * as public fields a serializer can write and read back.
 */
using UnityEngine;

[System.Serializable]
public class StampSaveObject
{
    public float posX;
    public float posY;

    public float width;
    public float height;

    public string spriteName;
    
    public int sortingOrder; 

    // Saving and Loading drawings
    public StampSaveObject(float posX, float posY, float width, float height, string spriteName, int sortingOrder)
    {
        this.posX = posX;
        this.width = width;
        this.posY = posY;
        this.height = height;

        this.spriteName = spriteName;
        
        this.sortingOrder = sortingOrder;
    }

    /// <summary>
    /// Leaves every field at its default so it can be created empty and filled afterwards.
    /// </summary>
    public StampSaveObject()
    {

    }
}

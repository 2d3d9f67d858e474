/*
 * Holds one public scale factor for a stamp; its methods are empty.
 */
using UnityEngine;

public class StampScale : MonoBehaviour
{

    public float ScaleFactor;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}

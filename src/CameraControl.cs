/*
 * Sizes and centres an orthographic camera so one world unit equals one screen pixel, with the
 * world origin at the screen's bottom-left corner.
 */
using UnityEngine;

public class CameraControl : MonoBehaviour
{

    void Awake()
    {
        setCamera();
    }

    

    public void setCamera()
    {
        if (Screen.height % 2 == 0)
        {
            this.gameObject.GetComponent<Camera>().orthographicSize = Screen.height / 2;
            this.transform.position = new Vector3(Screen.width / 2, Screen.height / 2, -10);
        }
        else
        {
            // Integer division drops the half for odd heights: 1001 / 2 gives 500, and adding .5
            // restores the exact 500.5.
            this.gameObject.GetComponent<Camera>().orthographicSize = Screen.height / 2 + .5f;
            this.transform.position = new Vector3(Screen.width / 2, Screen.height / 2 + .5f, -10);
        }
    }


}

/*
 * Updates a preview of the current line: setLineWidth sets its height and setTexture copies the
 * chosen brush sprite. A source named rainbow forces a white tint so the sprite shows its own
 * colours. The earlier tint is kept in prevColor and restored when a non-rainbow source is chosen.
 */
using UnityEngine;
using UnityEngine.UI;

public class SetExampleLineTexture : MonoBehaviour
{

    private Color prevColor = Color.white;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
    public void setLineWidth(float width)
    {
        gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(gameObject.GetComponent<RectTransform>().sizeDelta.x, width);
    }

    public void setTexture(GameObject srcObject)
    {
        gameObject.GetComponent<Image>().sprite = srcObject.GetComponent<Image>().sprite;

        // A white tint is taken as the rainbow state, so it is neither saved here nor kept below.
        if (srcObject.name == "rainbow")
        {
            if (gameObject.GetComponent<Image>().color != Color.white)
            {
                prevColor = gameObject.GetComponent<Image>().color;
            }

            gameObject.GetComponent<Image>().color = Color.white;
        }
        else if (gameObject.GetComponent<Image>().color == Color.white)
        {
            gameObject.GetComponent<Image>().color = prevColor;
        }
    }
}

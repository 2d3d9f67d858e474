/*
 * Slides the colour bar and stamp bar through two Animator bools: colorbar and stampbar each raise
 * one bar and lower the other, alldown lowers both, and any other string changes nothing.
 */
using UnityEngine;

public class ShowSelectBar : MonoBehaviour
{
    public void DoShowBar(string bar)
    {
        if (bar == "colorbar")
        {
            gameObject.GetComponent<Animator>().SetBool("ColorBarUp", true);
            gameObject.GetComponent<Animator>().SetBool("StampBarUp", false);
        }
        if (bar == "stampbar")
        {
            gameObject.GetComponent<Animator>().SetBool("StampBarUp", true);
            gameObject.GetComponent<Animator>().SetBool("ColorBarUp", false);
        }
        if (bar == "alldown")
        {
            gameObject.GetComponent<Animator>().SetBool("ColorBarUp", false);
            gameObject.GetComponent<Animator>().SetBool("StampBarUp", false);
        }
    }
}

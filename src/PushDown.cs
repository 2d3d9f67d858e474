/*
 * Raises one pencil in a row of siblings and lowers the previously raised ones by setting the up
 * bool on each Animator found under the shared parent. The isActiveColor flag marks the last
 * raised colour pencil; the rainbow background is exempt from that flag.
 */
using UnityEngine;
using System.Collections;

public class PushDown : MonoBehaviour
{
    public bool isActiveColor;

    public void doPush()
    {
        // Every other Animator found here must carry a PushDown, since its flag is read.
        foreach (Animator anim in transform.parent.gameObject.GetComponentsInChildren<Animator>())
        {
            if (anim.gameObject == transform.gameObject)
            {
                anim.enabled = true;
                anim.SetBool("up", true);
                if (transform.gameObject.name != "RainbowBackground")
                {
                    isActiveColor = true;
                }
            }
            else if (anim.gameObject.GetComponent<PushDown>().isActiveColor || anim.gameObject.name == "RainbowBackground")
            {
                // Pushing the rainbow background lowers the others without clearing their flags,
                // so the last colour pencil stays marked.
                anim.enabled = true;
                anim.SetBool("up", false);
                StartCoroutine(disableAnimation(anim));
                if (transform.gameObject.name != "RainbowBackground")
                {
                    anim.gameObject.GetComponent<PushDown>().isActiveColor = false;
                }
            }
        }
    }

    /// <summary>
    /// Stops the lowered pencil's Animator two seconds after its down transition starts, unless the
    /// pencil has been raised again meanwhile.
    /// </summary>
    private IEnumerator disableAnimation(Animator anim)
    {
        yield return new WaitForSeconds(2);
        if (!anim.GetBool("up"))
        {
            anim.gameObject.GetComponent<Animator>().enabled = false;
        }
    }
}

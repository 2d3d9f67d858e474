/*
 * Animates a credit label from the value it currently shows to a new total, stepping by one over
 * about 0.6 seconds after an optional start delay.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;


public class Creditcounter : Singleton<Creditcounter>
{
    [SerializeField]
    private Text creditCount;


    public void SetCreditsAfterDelay(float startDelay, int noOfCredits)
    {
        StartCoroutine(delay(startDelay, noOfCredits));
    }

    public void SetCreditsDirect(int noOfCredits)
    {
        creditCount.text = noOfCredits + "";
    }

    IEnumerator delay(float delay, int credits)
    {
        yield return new WaitForSeconds(delay);
        StartCoroutine(setCreditsCoroutine(credits));
    }

    IEnumerator setCreditsCoroutine(int noOfCredits)
    {
        // The old value is read back from the label, so the label must hold an integer.
        int NoOfCreditsOld = int.Parse(creditCount.text);

        if (noOfCredits > NoOfCreditsOld)
        {
            // Going from 3 to 6 waits 0.2 s before each of four updates (3, 4, 5, 6), so the
            // starting value is shown again first.
            for (int i = NoOfCreditsOld; i <= noOfCredits; i++)
            {
                yield return new WaitForSeconds(0.6f / Mathf.Abs(noOfCredits - NoOfCreditsOld));
                creditCount.text = i + "";
            }
        }
        else
        {
            for (int i = NoOfCreditsOld; i >= noOfCredits; i--)
            {
                yield return new WaitForSeconds(0.6f / (NoOfCreditsOld - noOfCredits));
                creditCount.text = i + "";
            }
        }
    }
}

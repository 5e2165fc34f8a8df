/*
 * Each time the object is enabled, it counts down from count to zero, one step per second, showing
 * the value on both labels, then cross-fades the animator to its closing state; Disable turns the
 * object off so the next enable restarts the countdown.
 */
using UnityEngine;
using UnityEngine.UI;

public class NotEnoughMoney : MonoBehaviour
{
    public Text leftCount, rightCount;
    public Animator anim;

    private int counter;

    public int count = 5;

    private void OnEnable()
    {
        counter = count;
        StartCoroutine(Counter());
    }

    System.Collections.IEnumerator Counter()
    {
        // The counter drops before it is shown, so with count 5 the labels read 4, 3, 2, 1, 0, one
        // second apart.
        while (counter > 0)
        {
            counter--;
            leftCount.text = counter.ToString();
            rightCount.text = counter.ToString();
            yield return new WaitForSeconds(1);

            if (counter == 0)
            {
                anim.CrossFade("CloseNotEnoughMoney", 0);
                StopAllCoroutines();
            }
        }
    }

    public void Disable()
    {
        gameObject.SetActive(false);
    }
}

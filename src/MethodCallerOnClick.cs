/*
 * When the UI sends OnClick, calls a method by name on the chosen script, either by starting it as
 * a coroutine or through Invoke with no delay.
 */
using UnityEngine;

public class MethodCallerOnClick : MonoBehaviour {

    public MonoBehaviour scriptWithMetod;
    public string mehodToInvoke;
    public bool startingCourotine = false;

    private void OnClick()
    {
        if (startingCourotine)
        {
            scriptWithMetod.StartCoroutine(mehodToInvoke);
        } else
        {
            scriptWithMetod.Invoke(mehodToInvoke, 0f);
        }


    }
}

/*
 * Counts whole seconds from Start in a coroutine and writes them as mm:ss to a UI text. StopTimer
 * ends the counting and hides the text, leaving minutes and seconds for TileMover to read.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Timer : MonoBehaviour
{
    [SerializeField] Text timeText;
    public int seconds;
    public int minutes;

    Coroutine timerRoutine;

    void Start()
    {
        timerRoutine = StartCoroutine(AddToSecond());
    }


    // Update timer every second
    IEnumerator AddToSecond()
    {
        while (true)
        {
            // The increment happens before the first wait, so the display starts at 00:01.
            seconds += 1;

            if (seconds > 59)
            {
                minutes += 1;
                seconds = 0;
            }
            
            TimeOutput();

            yield return new WaitForSeconds(1);
        }
    }

    void TimeOutput()
    {
        timeText.text = (minutes < 10 ? "0" : "") + minutes.ToString() + ":" + (seconds < 10 ? "0" : "") + seconds.ToString();
    }

    public void StopTimer()
    {
        // The null check lets StopTimer run more than once, for example through repeated R
        // presses.
        if (timerRoutine != null)
        {
            StopCoroutine(timerRoutine);
            timerRoutine = null;
        }
        timeText.gameObject.SetActive(false);
    }
}

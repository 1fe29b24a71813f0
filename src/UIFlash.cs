using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIFlash : MonoBehaviour {

    public CanvasGroup canvasGroup; //Canvas group to toggle alpha on
    public float flashTime; //How long to show and hide for
    private bool on = true; //Is it currently on?

    void Start () {
        StartCoroutine(FlashRoutine()); //Start the flashing animation
	}

    //Flashes by switching the alpha between 1 and 0
    IEnumerator FlashRoutine()
    {
        while (true)
        {
            // The first toggle comes after flashTime, so the flash starts visible. Each phase
            // lasts flashTime of scaled time.
            yield return new WaitForSeconds(flashTime);
            canvasGroup.alpha = on ? 0 : 1;
            on = !on;
        }
    }

}

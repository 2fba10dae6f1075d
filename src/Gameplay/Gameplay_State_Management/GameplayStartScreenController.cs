/*
 * Plays the start screen's "Hide" animation, then deactivates it after 0.5 s of real time, a wait
 * that still runs when Time.timeScale is zero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameplayStartScreenController : MonoBehaviour
{
    public Animator animator;

    public void HideScreen()
    {
        this.animator.Play("Hide");
        StartCoroutine(HideDelayed());
    }

    public IEnumerator HideDelayed()
    {
        yield return new WaitForSecondsRealtime(0.5f);
        this.gameObject.SetActive(false);
    }
}

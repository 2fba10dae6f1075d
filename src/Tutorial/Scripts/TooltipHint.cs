/*
 * Pops a tooltip up on demand and hides it after three seconds of real time.
 */
using System.Collections;
using UnityEngine;

public class TooltipHint : MonoBehaviour {

    Animator animator;
    bool isShowing;
    Coroutine coroutine;
    readonly float hideDelay = 3.0f;

    void Start() {
        animator = GetComponent<Animator>();
    }

    public void Show() {
        AudioController.instance.PlayButtonClick();
        AudioController.instance.PlayToolTipSound();
        // Pressing again while visible only restarts the hide timer, so the tooltip stays up three
        // seconds after the last press.
        if(isShowing) {
            StopCoroutine(coroutine);
            coroutine = StartCoroutine(HideDelay());
        }
        else {
            if(coroutine != null) StopCoroutine(coroutine);
            animator.enabled = true;
            animator.Play("Show");
            coroutine = StartCoroutine(HideDelay());
            isShowing = true;
        }
    }

    IEnumerator HideDelay() {
        // Real-time wait, so the tooltip still hides while the time scale is zero.
        yield return new WaitForSecondsRealtime(hideDelay);
        Hide();
    }

    public void Hide() {
        if(isShowing) {
            isShowing = false;
            animator.Play("Hide");
        }
    }

    public void Reset() {
        if(isShowing) {
            // The animator is fetched here as well so Reset works even before Start has run, and
            // alpha 0 hides the tooltip at once.
            animator = GetComponent<Animator>();
            isShowing = false;
            animator.Play("Hide");
            GetComponent<CanvasGroup>().alpha = 0;
        }
        StopAllCoroutines();
    }
}

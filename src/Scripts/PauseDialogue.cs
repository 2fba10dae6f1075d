/*
 * Pause menu that freezes game time while shown and restores it on resume. Hiding plays an
 * animation and locks the menu for one real-time second before the object is disabled. Restart and
 * exit reset time before handing control to the game state manager or controller.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PauseDialogue : MonoBehaviour
{
    private Animator animator;
    private bool isAnimating;

    public GameplayStateController stateController;

	public float timePauseDuration = 0.3f;

    public void OnShowDialogue()
    {
        AudioController.instance.PlayButtonClick();

        // isAnimating is set only during the hide lock, so a show during that second is ignored
        // after the click.
        if (isAnimating)
        {
            return;
        }
        AudioController.instance.OnPause();
        this.GetComponent<CanvasGroup>().blocksRaycasts = true;
        this.GetComponent<CanvasGroup>().interactable = true;

        // The animator is fetched only here, so a hide needs an earlier show.
        animator = GetComponent<Animator>();
        gameObject.SetActive(true);
        animator.Play("Show");
        SlowdownTime();
    }

    public void OnHideDialogue()
    {
        AudioController.instance.OnResume();
        AudioController.instance.PlayButtonClick();

        if (isAnimating)
        {
            return;
        }
        animator.Play("Hide");
        StartCoroutine(ReleaseAnimationLock());
		ResumeTime();
    }

    private IEnumerator ReleaseAnimationLock()
    {
        GetComponent<CanvasGroup>().blocksRaycasts = false;
        GetComponent<CanvasGroup>().interactable = false;
        isAnimating = true;
        // Uses real time because timeScale may still be 0 when this starts, and a scaled wait
        // would never finish.
        yield return new WaitForSecondsRealtime(1);
        isAnimating = false;
        gameObject.SetActive(false);
    }

    public void OnResumePressed()
    {
        OnHideDialogue();
        ResumeTime();
    }

    public void OnRestartPressed()
    {
        AudioController.instance.PlayButtonClick();
        // Resets both values before the level reloads; 0.02 is Unity's default fixed step.
        Time.timeScale = 1;
        Time.fixedDeltaTime = 0.02f;

        GameStateManager.Instance.RestartLevel();
    }

    public void OnExitPressed()
    {
        AudioController.instance.PlayButtonClick();
        // Resuming first restores timeScale to 1 before the exit handler runs.
        OnResumePressed();
        stateController.OnPauseExit();
    }

    private void SlowdownTime()
    {
        Time.timeScale = 0;
    }

    private void ResumeTime()
    {
        Time.timeScale = 1;
    }
}

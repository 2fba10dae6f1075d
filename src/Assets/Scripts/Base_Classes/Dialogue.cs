/*
 * Base class for animated dialog panels. Show activates the object, plays the "Show" animation,
 * waits one fixed step plus 0.25 s of real time and then calls OnDialogueShown. Hide plays "Hide",
 * waits the same time, deactivates the object and then calls OnDialogueHidden. isAnimating is true
 * only during either wait.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(CanvasGroup))]
[RequireComponent(typeof(Animator))]
public abstract class Dialogue : MonoBehaviour
{
    protected Animator animator;

    public bool isAnimating;
    public bool isBlockingWay;

    protected abstract void OnDialogueShown();
    protected abstract void OnDialogueHidden();

    private void Awake()
    {
        animator = GetComponent<Animator>();
    }

    public virtual void Show()
    {
        isBlockingWay = true;
        // The object is activated before the coroutine starts because Unity cannot start a
        // coroutine on an inactive GameObject.
        gameObject.SetActive(true);
        StartCoroutine(ShowDialogueAnimation());
    }

    public virtual void Hide()
    {
        isBlockingWay = false;
        AudioController.instance.PlayDialogueClosed();
        StartCoroutine(HideDialogueAnimation());
    }

    private IEnumerator ShowDialogueAnimation()
    {
        animator.Play("Show");
        isAnimating = true;
        yield return new WaitForFixedUpdate();
        yield return new WaitForSecondsRealtime(0.25f);

        isAnimating = false;

        OnDialogueShown();
    }

    private IEnumerator HideDialogueAnimation()
    {
        animator.Play("Hide");
        isAnimating = true;
        yield return new WaitForFixedUpdate();
        yield return new WaitForSecondsRealtime(0.25f);

        isAnimating = false;
        gameObject.SetActive(false);

        OnDialogueHidden();
    }
}

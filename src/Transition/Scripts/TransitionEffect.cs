/*
 * Full-screen fade used between screens, kept as a single static instance. On Start it plays Show,
 * stops blocking input and deactivates itself after a short delay. HideScreen reactivates it,
 * blocks input, plays Hide and, after the same delay, calls the listener's OnScreenHidden.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class TransitionEffect : MonoBehaviour {

    public static TransitionEffect instance;

    public interface TransitionListener {
        void OnScreenHidden();
    }

    public TransitionListener callback;

    private void Awake() {
        // Only the first instance registers; later ones leave the static reference alone.
        if(instance == null) {
            instance = this;
        }
    }

    private void OnDestroy() {
        instance = null;
    }

    void Start() {
        ShowScreen();
    }

    public void HideScreen(TransitionListener callback) {
        this.callback = callback;
        GetComponent<CanvasGroup>().blocksRaycasts = true;
        GetComponent<CanvasGroup>().interactable = true;
        // The object must be active before StartCoroutine, which fails on inactive objects.
        gameObject.SetActive(true);
        GetComponent<Animator>().Play("Hide");
        StartCoroutine(HideAnimation());
    }

    IEnumerator RevealAnimation() {
        yield return new WaitForFixedUpdate();
        yield return new WaitForSeconds(0.2f);
        gameObject.SetActive(false);
    }

    IEnumerator HideAnimation() {
        yield return new WaitForFixedUpdate();
        yield return new WaitForSeconds(0.2f);
        callback.OnScreenHidden();
    }

    private void ShowScreen() {
        GetComponent<CanvasGroup>().blocksRaycasts = false;
        GetComponent<CanvasGroup>().interactable = false;
        GetComponent<Animator>().Play("Show");
        StartCoroutine(RevealAnimation());
    }
}

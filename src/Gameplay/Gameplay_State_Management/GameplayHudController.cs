/*
 * Drives the gameplay HUD through its Animator and CanvasGroup. A demo level hides it as soon as
 * it starts, while other levels leave it as authored until OnGameStarted shows the pause button.
 * OnGameOver stops it taking input before hiding it.
 */
using UnityEngine;

public class GameplayHudController : MonoBehaviour
{
    [SerializeField]
    private bool isDemoLevel;

    private Animator animator;
    private CanvasGroup cg;

    public GameObject pauseButton;

    private void Start()
    {
        this.animator = this.GetComponent<Animator>();
        this.cg = this.GetComponent<CanvasGroup>();

        if (isDemoLevel)
        {
            this.animator.Play("Hide");
        }
        else
        {
            // With the Animator off, the HUD keeps its authored pose until OnGameStarted or
            // OnGameOver turns the Animator back on.
            this.animator.enabled = false;
        }

    }

    public void HideUI()
    {
        this.animator.Play("Hide");
    }

    public void OnGameStarted()
    {
        pauseButton.SetActive(true);
        this.animator.enabled = true;
        this.animator.Play("PauseButtonAnimation");
    }

    public void OnGameOver()
    {
        this.cg.blocksRaycasts = false;
        this.cg.interactable = false;
        this.animator.enabled = true;
        this.animator.Play("Hide");
    }
}

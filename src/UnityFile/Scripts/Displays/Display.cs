/*
 * Base for animated UI panels that show a data type chosen by each subclass. Open cancels any
 * pending hide, activates the GameObject, plays the Show state, then plays the open sound and
 * fires the open event. Close plays the button click and close sound, then starts a coroutine that
 * plays Hide and deactivates the object a quarter second later, and fires the close event. The
 * animator and canvasGroup fields are filled in Awake, so subclasses that override Awake must call
 * the base version before they use them.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

[RequireComponent(typeof(Animator)), RequireComponent(typeof(CanvasGroup))]
public abstract class Display<TDisplayData> : MonoBehaviour
{
    protected Animator animator;
    protected CanvasGroup canvasGroup;

    [Header("Most elegant way would be to remove the _onOpenSound/_onCloseSound and call the sound from Unity Event whenever necessary if AudioController interface provides that kind of functionality.")]
    [SerializeField] private AudioClip _onOpenSound;
    [SerializeField] private UnityEvent _onOpen;
    [SerializeField] private AudioClip _onCloseSound;
    [SerializeField] private UnityEvent _onClose;
    private Coroutine _hideDialogueAnimation;

    #region Display

    public abstract void DisplayData(TDisplayData displayData);

    public virtual void Open()
    {
        // Without this, a Close followed quickly by an Open would let the old coroutine deactivate
        // the panel that was just shown.
        if (_hideDialogueAnimation != null)
        {
            StopCoroutine(_hideDialogueAnimation);
        }
        this.ActivateGameObject();
        animator.Play("Show");

        if (_onOpenSound != null)
        {
            AudioController.instance.PlaySound(_onOpenSound);
        }
        _onOpen.Invoke();
    }

    public virtual void Close()
    {
        AudioController.instance.PlayButtonClick();

        if (_onCloseSound != null)
        {
            AudioController.instance.PlaySound(_onCloseSound);
        }

        _hideDialogueAnimation = StartCoroutine(HideDialogueAnimation());
        _onClose.Invoke();
    }

    IEnumerator HideDialogueAnimation()
    {
        animator.Play("Hide");
        // A realtime wait lets the hide finish even while Time.timeScale is 0.
        yield return new WaitForSecondsRealtime(.25f);
        this.gameObject.SetActive(false);        
    }

    public virtual void Toggle(bool state)
    {
        if (state)
        {
            Open();
        }
        else
        {
            Close();
        }
    }

    protected virtual void Awake()
    {
        animator = GetComponent<Animator>();
        canvasGroup = GetComponent<CanvasGroup>();
    }

    #endregion // Display
}

/*
 * Shows one of three game-ending panels: driver down, head flip or out of fuel. When the object
 * first becomes active, Start shows the HUD, waits delay seconds of real time, hides it and calls
 * OnGameOver on the tagged gameplay controller. Skipping stops that wait and ends the game at
 * once.
 */
using UnityEngine;

public class DriverDownHUDController : MonoBehaviour
{
    public GameObject driverDownState;
    public GameObject headFlipState;
    public GameObject outOfFuelState;
    public float delay = 5f;

    void Start()
    {
        StartCoroutine(ContinueDelay());
    }

    private System.Collections.IEnumerator ContinueDelay()
    {
        GetComponent<Animator>().Play("Show");
        // delay is read here when the coroutine begins. Start runs later in the frame than
        // SetActive, so the 10 s set by OnPauseExit after activation still applies on first
        // activation.
        yield return new WaitForSecondsRealtime(delay);
        GetComponent<Animator>().Play("Hide");
        GameObject.FindGameObjectWithTag("GameplayController").GetComponent<GameplayStateController>().OnGameOver();
    }

    public void OnDriverDown()
    {
        headFlipState.SetActive(false);
        outOfFuelState.SetActive(false);
        gameObject.SetActive(true);
        driverDownState.SetActive(true);
    }

    public void OnHeadFlip()
    {
        driverDownState.SetActive(false);
        outOfFuelState.SetActive(false);
        gameObject.SetActive(true);
        headFlipState.SetActive(true);
    }

    public void OnOutOfFuel()
    {
        headFlipState.SetActive(false);
        driverDownState.SetActive(false);
        gameObject.SetActive(true);
        outOfFuelState.SetActive(true);
    }

    public void OnPauseExit()
    {
        headFlipState.SetActive(false);
        driverDownState.SetActive(false);
        outOfFuelState.SetActive(false);
        GameObject.FindGameObjectWithTag("Vehicle").GetComponentInChildren<PlayerController>().OnPauseExit();
        gameObject.SetActive(true);
        delay = 10f;
    }

    public void OnSkippedPressed()
    {
        // Stopping the countdown first keeps OnGameOver from being called a second time when the
        // wait would have ended.
        StopAllCoroutines();
        GetComponent<Animator>().Play("Hide");
        GameObject.FindGameObjectWithTag("GameplayController").GetComponent<GameplayStateController>().OnGameOver();
    }
}

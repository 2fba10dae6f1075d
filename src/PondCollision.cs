/*
 * Only in the LevelDownhill scene, any collider entering this trigger sets the gameplay state to
 * IN_POND, sets the current vehicle's fuel capacity to zero and logs a Pond Reached event.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PondCollision : MonoBehaviour
{
	private bool _isDemo;

	void Start()
	{
		// we only want to trigger this in our demo scene
		if(SceneManager.GetActiveScene().name == "LevelDownhill")
		{
			_isDemo = true;
		}
		else
		{
			_isDemo = false;
		}
	}

    private void OnTriggerEnter2D(Collider2D other)
    {
		if(!_isDemo)
		{
			return;
		}

        GameplayStateController.Instance.gameState = GameplayStateController.GameState.IN_POND;
		GameStateManager.Instance.CurrentVehicleController.fuelController.fuelCapacity = 0.0f;
        FacebookManager.instance.LogFacebookEvent("Pond Reached", null);
    }
}

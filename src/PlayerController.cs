/*
 * Turns the rider from a vehicle-mounted figure into a free ragdoll. Start finds the vehicle by
 * its Vehicle tag, notes whether the garage screen is showing, and dresses the rider from the
 * equipped costume, using the first costume when nothing is equipped. A ground hit through
 * PlayerHitGround or a pause exit through OnPauseExit ends the run and tells the camera scripts.
 * Both paths then reach DismountAndLaunch, which destroys the mount joints, wakes the listed
 * bodies, re-sorts sprites and pushes the body one physics step later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerController : MonoBehaviour
{
	[System.Serializable]
	public class SpriteMod
	{
		public SpriteRenderer sr;
		public string sortingLayer;
		public int sortingLayerNumber;
	}

	/// <summary>
	/// Latch set on the first dismount. Once it is true, later ground hits do nothing, and
	/// OnPauseExit sets it so that no second dismount follows.
	/// </summary>
	public bool isTouchedGround;

	public LayerMask groundCollisionMask;
    /// <summary>
    /// Extra impulse added to the vehicle velocity, used only when leaving through the pause menu.
    /// </summary>
    public Vector2 dismountOnExitForce;

    public Rigidbody2D playerBody;
    public Rigidbody2D playerHead;
    public Joint2D[] vehicleMountJoints;
    /// <summary>
    /// At dismount each of these bodies starts simulating and is activated, and its SpriteRenderer,
    /// if it has one, is shown.
    /// </summary>
    public Rigidbody2D[] simulateOnDismount;
	public SpriteMod[] changeSpritesOnDismount;

	public float dismountForceMultiplier = 1.0f;
	private GameObject vehicle;

    private bool isGarage;

	public CustomizationPlayerController customizations;

    private void Start()
	{
        // The vehicle must exist with the Vehicle tag by the time Start runs, because both
        // dismount paths read its VehicleController and Rigidbody2D.
        vehicle = GameObject.FindGameObjectWithTag("Vehicle");
		isGarage = GameStateManager.Instance.IsGarageScreen();

        ChangeCostume();
    }

	private void ChangeCostume()
    {
		// This is true only if all eleven pieces resolve to no sprite, for example when every slot
		// tag is empty or names no costume in the array.
		bool noCostume = PlayerCustomizations.Instance.GetEquipedPiece(PlayerCostumePiece.Piece.HAT) == null &&
			PlayerCustomizations.Instance.GetEquipedPiece(PlayerCostumePiece.Piece.HEAD) == null &&
			PlayerCustomizations.Instance.GetEquipedPiece(PlayerCostumePiece.Piece.TORSO) == null &&
			PlayerCustomizations.Instance.GetEquipedPiece(PlayerCostumePiece.Piece.SHOULDER) == null &&
			PlayerCustomizations.Instance.GetEquipedPiece(PlayerCostumePiece.Piece.FOREARM_FRONT) == null &&
			PlayerCustomizations.Instance.GetEquipedPiece(PlayerCostumePiece.Piece.FOREARM_BACK) == null &&
			PlayerCustomizations.Instance.GetEquipedPiece(PlayerCostumePiece.Piece.BOTTOM) == null &&
			PlayerCustomizations.Instance.GetEquipedPiece(PlayerCostumePiece.Piece.THIGH) == null &&
			PlayerCustomizations.Instance.GetEquipedPiece(PlayerCostumePiece.Piece.SHIN) == null &&
			PlayerCustomizations.Instance.GetEquipedPiece(PlayerCostumePiece.Piece.FOOT) == null &&
			PlayerCustomizations.Instance.GetEquipedPiece(PlayerCostumePiece.Piece.PROP) == null;

		if (noCostume)
        {
            // The fallback dresses the rider fully from costumes[0], so that array must hold at
            // least one entry. The skirt and hand-cover flags come from the same entry.
            customizations.UpdateCostumeHat(PlayerCustomizations.Instance.costumes[0]._Hat, true);
            customizations.UpdateCostumeHead(PlayerCustomizations.Instance.costumes[0]._Head, true);
            customizations.UpdateCostumeTop(PlayerCustomizations.Instance.costumes[0]._Torso,
                PlayerCustomizations.Instance.costumes[0]._Shoulder,
                PlayerCustomizations.Instance.costumes[0]._ForearmFront,
                PlayerCustomizations.Instance.costumes[0]._ForearmBack, true);
            customizations.UpdateCostumeBottom(PlayerCustomizations.Instance.costumes[0]._Bottom,
                PlayerCustomizations.Instance.costumes[0]._Thigh, PlayerCustomizations.Instance.costumes[0]._Shin,
                PlayerCustomizations.Instance.costumes[0]._Foot, true, PlayerCustomizations.Instance.costumes[0]._IsBottomSkirt);
            customizations.UpdateCostumeProp(PlayerCustomizations.Instance.costumes[0]._Prop, true, PlayerCustomizations.Instance.costumes[0]._ShouldPropCoverHand);
            return;
        }

        customizations.UpdateCostumeHat(PlayerCustomizations.Instance.GetEquipedPiece(PlayerCostumePiece.Piece.HAT), true);
        customizations.UpdateCostumeHead(PlayerCustomizations.Instance.GetEquipedPiece(PlayerCostumePiece.Piece.HEAD), true);
        customizations.UpdateCostumeTop(PlayerCustomizations.Instance.GetEquipedPiece(PlayerCostumePiece.Piece.TORSO),
            PlayerCustomizations.Instance.GetEquipedPiece(PlayerCostumePiece.Piece.SHOULDER),
            PlayerCustomizations.Instance.GetEquipedPiece(PlayerCostumePiece.Piece.FOREARM_FRONT),
			PlayerCustomizations.Instance.GetEquipedPiece(PlayerCostumePiece.Piece.FOREARM_BACK), true);
        customizations.UpdateCostumeBottom(PlayerCustomizations.Instance.GetEquipedPiece(PlayerCostumePiece.Piece.BOTTOM),
        PlayerCustomizations.Instance.GetEquipedPiece(PlayerCostumePiece.Piece.THIGH),
        PlayerCustomizations.Instance.GetEquipedPiece(PlayerCostumePiece.Piece.SHIN),
        PlayerCustomizations.Instance.GetEquipedPiece(PlayerCostumePiece.Piece.FOOT), true, PlayerCustomizations.Instance.GetEquipedBottomIsSkirt());
        customizations.UpdateCostumeProp(PlayerCustomizations.Instance.GetEquipedPiece(PlayerCostumePiece.Piece.PROP), true, PlayerCustomizations.Instance.GetEquipedPropShouldCoverHand());
    }

    /// <summary>
    /// isHead is true for a head contact. The call is ignored on the garage screen so the displayed
    /// rider never dismounts.
    /// </summary>
    public void PlayerHitGround(bool isHead)
    {
        if(isGarage)
        {
            return;
        }

        if (!isTouchedGround)
		{
			isTouchedGround = true;

            DismountPlayerFromVehicle(isHead);

            // end the following
            GameObject camera = GameObject.FindGameObjectWithTag("MainCamera");
            camera.GetComponent<CameraFollower>().OnPlayerDismount();

			camera.GetComponent<CameraZoom>().PlayerDismounted();
		}
    }

    private void DismountPlayerFromVehicle(bool isHead)
    {
		vehicle.GetComponent<VehicleController>().SetGameOver();

		if (isHead)
        {
            GameObject.FindGameObjectWithTag("GameplayController").GetComponent<GameplayStateController>().OnHeadFlip();
        }
        else
        {
            GameObject.FindGameObjectWithTag("GameplayController").GetComponent<GameplayStateController>().OnDriverDown();
        }

        Vector2 currentVelocity = vehicle.GetComponent<Rigidbody2D>().velocity;
		DismountAndLaunch(currentVelocity);
    }

    public void OnPauseExit()
    {
		// The latch is set first so that a ground hit after this exit cannot trigger a second
		// dismount.
		isTouchedGround = true;

		// end the following
		GameObject camera = GameObject.FindGameObjectWithTag("MainCamera");
		camera.GetComponent<CameraFollower>().OnPlayerExitDismount();

		camera.GetComponent<CameraZoom>().PlayerDismounted();

		Vector2 currentVelocity = vehicle.GetComponent<Rigidbody2D>().velocity;
		// The launch is the vehicle velocity plus the exit force. For example, (6, 0) + (0, 4)
		// gives an impulse of (6, 4).
		DismountAndLaunch(currentVelocity + this.dismountOnExitForce);
	}

	private void DismountAndLaunch(Vector2 dismountForce)
	{
		// This runs on both paths, so leaving from pause also ends the run even though that path
		// skips DismountPlayerFromVehicle.
		vehicle.GetComponent<VehicleController>().SetGameOver();

		// drop the player
		foreach (Joint2D joint in vehicleMountJoints)
		{
			Destroy(joint);
		}

		foreach (Rigidbody2D rb in simulateOnDismount)
		{
            rb.simulated = true;
            rb.gameObject.SetActive(true);
            SpriteRenderer sr = rb.GetComponent<SpriteRenderer>();
            if (sr != null)
            {
                sr.enabled = true;
            }
		}

		foreach (SpriteMod s in changeSpritesOnDismount)
		{
			s.sr.sortingLayerName = s.sortingLayer;
			s.sr.sortingOrder = s.sortingLayerNumber;
		}

        StartCoroutine(AddForceDelayed(dismountForce));
	}

	private IEnumerator AddForceDelayed(Vector2 force)
	{
		// Waiting for the next physics step lets the deferred joint destruction and the newly
		// simulated bodies take effect before the impulse is applied to the body.
		yield return new WaitForFixedUpdate();

		playerBody.AddForce(force, ForceMode2D.Impulse);
	}
}

using UnityEngine;

/// <summary>
/// Drives one wheel's dirt particles from its ground contact and the vehicle state. Nothing is
/// emitted until Initialize has spawned the emitter.
/// </summary>
public class WheelDirtEmitter : MonoBehaviour {
    //attach this script to the wheel object

    public DirtEmitionController emitionController;
    private VehicleController controller;
    private bool hasSlipped;
    public float slipThreshold = 0.1f; //threshold for the relative slip velocity that counts as the wheel slipping

    private void Start() {
        // Expects exactly one object tagged "Vehicle". The controller is used unchecked in
        // OnCollisionStay2D.
        controller = GameObject.FindGameObjectWithTag("Vehicle").GetComponent<VehicleController>();
    }

    public void Initialize(GameObject particleEmitterPrefab) {
        //spawn emition controller here (make sure to attach your vfx to emition controller)
        //and set emition controller class variables in here if it's needed

        emitionController = Instantiate(particleEmitterPrefab, transform.parent).GetComponent<DirtEmitionController>();
        emitionController.Initialize(transform, GetComponent<CircleCollider2D>());
    }

    private void OnCollisionStay2D(Collision2D col) {
        if (emitionController == null) return;

        if (col.contacts.Length > 0) {
            //if it collides with ground layer, it emites the particles based in the condition of current velocity and slipping velocity
            if (col.contacts[0].rigidbody != null && col.contacts[0].rigidbody.gameObject.layer == LayerMask.NameToLayer("Ground")) {
                //while driving or reversing, it emits dirts once the wheel has slipped or the vehicle is fast enough
                if (controller.state == VehicleController.VehicleState.ACCELERATING || controller.state == VehicleController.VehicleState.REVERSING) {
                    // hasSlipped latches. Once set while accelerating or reversing, dirt keeps
                    // emitting even after the slip drops, until the state changes and it is reset
                    // below.
                    if (Mathf.Abs(col.relativeVelocity.x) > slipThreshold) {
                        hasSlipped = true;
                    }
                    else if (Mathf.Abs(controller.vehicleBody.velocity.x) > 5) {
                        hasSlipped = true;
                    }

                    if (hasSlipped)
                        emitionController.Emit();
                    else
                        emitionController.Stop();
                }
                //in any other state, it will only emit dirts if slipping
                else {
                    if (Mathf.Abs(col.relativeVelocity.x) > slipThreshold)
                        emitionController.Emit();
                    else
                        emitionController.Stop();

                    hasSlipped = false; //reset the bool, in case the vehicle switch over state
                }
            }
            else {
                // Contact with anything other than a Ground-layer rigidbody stops the dirt.
                emitionController.Stop();
            }
        }
        else {
            emitionController.Stop();
        }
    }

    private void OnCollisionExit2D(Collision2D col) {
        if (emitionController != null) {
            emitionController.Stop();
        }
    }
}

/*
 * Sets the attached Rigidbody2D's centre of mass to a marker's local position at start.
 */
using UnityEngine;

public class CenterOfMassController : MonoBehaviour
{
    public Transform position;

    void Start()
    {
        GetComponent<Rigidbody2D>().centerOfMass = position.localPosition;        
    }
}

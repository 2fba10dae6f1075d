/*
 * Every frame this object copies the followed transform's x and y while keeping its own z.
 */
using UnityEngine;

public class PositionAdjuster : MonoBehaviour
{
    public Transform followTransform;
    void Update()
    {
        this.transform.position = new Vector3(followTransform.position.x, followTransform.position.y, this.transform.position.z);
    }
}

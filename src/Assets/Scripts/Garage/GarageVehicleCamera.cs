/*
 * Moves the garage camera along x between fixed vehicle positions in response to UI pointer
 * events. During a drag, Update shifts the camera by deltaX every frame. On release, Update eases
 * the camera to the nearest position, or one step past the start index on a flick. Taps on the
 * next or previous zones step one vehicle through an eased coroutine. Whenever the selection
 * changes, currentVehicleIndex, the static selectedVehiclePrefab, the saved preference and the
 * enabled vehicle spot are updated together, and VehicleChanged is raised.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class GarageVehicleCamera : MonoBehaviour
{
    /// <summary>
    /// Release delta in x, in pixels, beyond which a drag counts as a flick and moves one vehicle
    /// from the start index.
    /// </summary>
    public float flickThreshold;
    public VehicleAspectAdapter aspectAdapter;
    public event GarageVehicleCamera.OnVehicleChanged VehicleChanged;
    public float transitionDuration;
    public Transform[] vehiclePositions;
    public int currentVehicleIndex = 0;
    public static GameObject selectedVehiclePrefab;
    public float snapSpeed;
    /// <summary>
    /// The camera moves deltaModifier world units for a pointer movement of one full screen width,
    /// in the direction opposite to the finger.
    /// </summary>
    public float deltaModifier;
    /// <summary>
    /// isDragging follows the finger and dragEndLerp is the snap after release; when both are
    /// false, only a tap coroutine can move the camera.
    /// </summary>
    public bool isDragging, dragEndLerp;
    int dragStartIndex, dragEndIndex;
    /// <summary>
    /// Set by OnDrag; Update keeps adding it every frame until the next drag event replaces it or
    /// the drag ends.
    /// </summary>
    float deltaX;
    Vector3 dragEndTarget;
    public delegate void OnVehicleChanged();
    public GameObject previousZone,nextZone;
    public GraphicRaycaster raycaster;
    /// <summary>
    /// Pointer travel in the current drag; OnClick ignores taps while this is 1 or more.
    /// </summary>
    float totalDragDistance;

    void Start()
    {
        currentVehicleIndex = GamePreferences.Instance.GetSelectedVehicleIndex();
        // Clamps the saved index into the array range, so a saved 7 with 5 positions becomes 4.
        currentVehicleIndex = Mathf.Clamp(currentVehicleIndex, 0, vehiclePositions.Length - 1);
        transform.position = vehiclePositions[currentVehicleIndex].position.CopyXtoTarget(transform.position);

        selectedVehiclePrefab = VehicleManager.instance.vehicleSpots[currentVehicleIndex].vehiclePrefab;
        VehicleManager.instance.vehicleSpots[currentVehicleIndex].EnableVehicle();
    }
    private void Update()
    {
        if (isDragging)
        {
            transform.position = new Vector3(transform.position.x + deltaX, transform.position.y, transform.position.z);
        }
        else if (dragEndLerp)
        {
            // Lerping by snapSpeed * deltaTime closes a fraction of the remaining gap each frame,
            // so the motion eases out. The 0.01 tolerance on x ends the snap, because the lerp by
            // itself never lands exactly.
            transform.position = Vector3.Lerp(transform.position, dragEndTarget, snapSpeed * Time.deltaTime);
            if (Mathf.Abs(dragEndTarget.x - transform.position.x) <= 0.01f)
            {
                dragEndLerp = false;
            }
        }
    }

    public void OnClick(BaseEventData baseEventData){
        PointerEventData pointerEventData = baseEventData as PointerEventData;

        // A press with at least one unit of pointer travel is treated as a drag, not a tap.
        if ( Mathf.FloorToInt(totalDragDistance) != 0 )
        return;

        List<RaycastResult> results = new List<RaycastResult>();
        raycaster.Raycast(pointerEventData,results);
        if (results.Capacity > 0){
            // Every hit is checked, so the camera steps once for each hit on nextZone or
            // previousZone.
            foreach (RaycastResult result in results) {
                if ( result.gameObject == nextZone ) {
                    ShowNextVehicle();
                } else if ( result.gameObject == previousZone ) {
                    ShowPreviousVehicle();
                }
            }
        }

    }

    public void OnDragBegin(BaseEventData baseEventData)
    {
        PointerEventData pointerEventData = baseEventData as PointerEventData;
        // StopAllCoroutines cancels a running LerpToVehicle so the finger takes over from wherever
        // the camera is.
        totalDragDistance = Mathf.Abs(pointerEventData.delta.magnitude);
        StopAllCoroutines();
        // The position nearest the camera when the drag starts is the base a flick steps from.
        dragStartIndex = FindNearestIndex();
        isDragging = true;
    }
    public void OnDrag(BaseEventData baseEventData)
    {
        PointerEventData pointerEventData = baseEventData as PointerEventData;
        totalDragDistance += Mathf.Abs(pointerEventData.delta.magnitude);
        // Dividing by Screen.width makes the drag independent of resolution: with deltaModifier
        // 10, a 108 pixel move on a 1080 pixel screen gives deltaX -1.
        deltaX = -(pointerEventData.delta.x / Screen.width) * deltaModifier;
    }
    public void OnDragEnd(BaseEventData baseEventData)
    {
        PointerEventData pointerEventData = baseEventData as PointerEventData;
        totalDragDistance = 0;
        dragEndLerp = true;
        isDragging = false;
        // Without a flick, the camera snaps to the position nearest it on release.
        dragEndIndex = FindNearestIndex();
        dragEndTarget = vehiclePositions[dragEndIndex].position.CopyXtoTarget(transform.position);

        int previousIndex = currentVehicleIndex;
        
        print ("Drag END: scroll delta - " + pointerEventData.scrollDelta.ToString() + " delta - " + pointerEventData.delta.ToString());
        // Only the release event's delta is used. A leftward move past -flickThreshold gives
        // dragStartIndex + 1, and a rightward one gives dragStartIndex - 1, each within the array
        // ends; a flick overrides the nearest index.
        if ( ( pointerEventData.delta.x < -flickThreshold) ){
            if ( dragStartIndex < vehiclePositions.Length - 1 )
            {
                dragEndIndex = dragStartIndex + 1;
                dragEndTarget = vehiclePositions[dragEndIndex].position.CopyXtoTarget(transform.position);
            }
        } 
        else if ( pointerEventData.delta.x > flickThreshold && dragStartIndex > 0 ){
            dragEndIndex = dragStartIndex - 1;
            dragEndTarget = vehiclePositions[dragEndIndex].position.CopyXtoTarget(transform.position);
        }
        // The selection changes only when the resolved index differs from the previous one. Both
        // branches then play the swoosh, save the index, raise VehicleChanged and swap which
        // vehicle spot is enabled.
        currentVehicleIndex = dragEndIndex;
        if (previousIndex > dragEndIndex) {
            AudioController.instance.PlayPageSwoosh();
            GamePreferences.Instance.SetSelectedVehicleIndex(currentVehicleIndex);
            VehicleChanged();

            selectedVehiclePrefab = VehicleManager.instance.vehicleSpots[dragEndIndex].vehiclePrefab;
            VehicleManager.instance.vehicleSpots[previousIndex].DisableVehicle();
            VehicleManager.instance.vehicleSpots[dragEndIndex].EnableVehicle();
        } 
        else if (previousIndex < dragEndIndex) {
            AudioController.instance.PlayPageSwoosh();
             GamePreferences.Instance.SetSelectedVehicleIndex(currentVehicleIndex);
            VehicleChanged();
            selectedVehiclePrefab = VehicleManager.instance.vehicleSpots[dragEndIndex].vehiclePrefab;
            VehicleManager.instance.vehicleSpots[previousIndex].DisableVehicle();
            VehicleManager.instance.vehicleSpots[dragEndIndex].EnableVehicle();
        } 
    }

    /// <summary>
    /// Linear scan for the position whose x is closest to the camera's x. Because the comparison is
    /// strict, ties keep the lower index, and an empty array returns 0.
    /// </summary>
    int FindNearestIndex()
    {
        float currentPos = transform.position.x;
        float distance = Mathf.Infinity;
        int nearestIndex = 0;

        for (int i = 0; i < vehiclePositions.Length; i++)
        {
            if (Mathf.Abs(vehiclePositions[i].position.x - currentPos) < distance) {
                distance = Mathf.Abs(vehiclePositions[i].position.x - currentPos);
                nearestIndex = i;
            }
        }
        return nearestIndex;
    }
    public void ShowPreviousVehicle()
    {
        if ( currentVehicleIndex == 0 )
            return;

        // Clears the drag and snap state so that Update stops moving the camera while the
        // coroutine runs.
        totalDragDistance = 0;
        isDragging = false;
        dragEndLerp = false;

        // The index is re-derived from the camera's position, so a tap during an unfinished move
        // steps from where the camera actually is.
        currentVehicleIndex = FindNearestIndex();
        AudioController.instance.PlayPageSwoosh();
        currentVehicleIndex--;
        VehicleChanged();
        selectedVehiclePrefab = VehicleManager.instance.vehicleSpots[currentVehicleIndex].vehiclePrefab;
        VehicleManager.instance.vehicleSpots[currentVehicleIndex+1].DisableVehicle();
        VehicleManager.instance.vehicleSpots[currentVehicleIndex].EnableVehicle();
        
        GamePreferences.Instance.SetSelectedVehicleIndex(currentVehicleIndex);
        

        StopAllCoroutines();
        // Stops any earlier move first so two coroutines never drive the transform at the same
        // time.
        StartCoroutine(LerpToVehicle(vehiclePositions[currentVehicleIndex].position.CopyXtoTarget(transform.position), transform.position));
    }

    public void ShowNextVehicle()
    {
        if ( currentVehicleIndex == vehiclePositions.Length - 1 )
            return;

        totalDragDistance = 0;
        isDragging = false;
        dragEndLerp = false;

        // Same re-derivation as in ShowPreviousVehicle before stepping forward.
        currentVehicleIndex = FindNearestIndex();
        AudioController.instance.PlayPageSwoosh();
        currentVehicleIndex++;
        VehicleChanged();
        selectedVehiclePrefab = VehicleManager.instance.vehicleSpots[currentVehicleIndex].vehiclePrefab;
        VehicleManager.instance.vehicleSpots[currentVehicleIndex-1].DisableVehicle();
        VehicleManager.instance.vehicleSpots[currentVehicleIndex].EnableVehicle();

        GamePreferences.Instance.SetSelectedVehicleIndex(currentVehicleIndex);

        StopAllCoroutines();
        StartCoroutine(LerpToVehicle(vehiclePositions[currentVehicleIndex].position.CopyXtoTarget(transform.position), transform.position));
    }

    IEnumerator LerpToVehicle(Vector3 destination, Vector3 initialPosition)
    {
        float elapsedTime = 0;
        float t = 0;
        float x = 0;

        // Ease the camera in and out
        while (elapsedTime <= transitionDuration)
        {
            elapsedTime += Time.deltaTime;
            x = elapsedTime / transitionDuration;
            // Smootherstep 6x^5 - 15x^4 + 10x^3 takes 0 to 0 and 1 to 1 with zero slope at both
            // ends. For example, x = 0.5 gives 0.5 and x = 0.25 gives about 0.104.
            t = x = (x * x * x) * (x * (6f * x - 15f) + 10f);
            transform.position = Vector3.Lerp(initialPosition, destination, t);
            yield return null;
        }
        // Vector3.Lerp clamps t, and this line then sets the exact destination once time runs out.
        transform.position = destination;
    }

    public Transform GetCurrentSelectedVehicle()
    {
        return vehiclePositions[currentVehicleIndex];
    }

    /// <summary>
    /// True while the finger drags or the release snap runs; a tap-started coroutine move does not
    /// count.
    /// </summary>
    public bool IsDragInProress()
    {
        return isDragging || dragEndLerp;
    }
}

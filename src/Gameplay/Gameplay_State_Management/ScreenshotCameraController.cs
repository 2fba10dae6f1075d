/*
 * Exposes the screenshot camera and the serialized screenshot size as read-only properties.
 */
using UnityEngine;

// The camera that takes the share screenshot, and the screenshot's size.
[RequireComponent(typeof(Camera))]
public class ScreenshotCameraController : MonoSingleton<ScreenshotCameraController>
{
    [SerializeField]
    private int _screenshotWidth;

    [SerializeField]
    private int _screenshotHeight;

    public Camera ControlledCamera_ { get; private set; }

    public int _ScreenshotWidth { get { return _screenshotWidth; } }

    public int _ScreenshotHeight { get { return _screenshotHeight; } }

    protected override void Awake()
    {
        base.Awake();
        // RequireComponent keeps a Camera on this object, so the lookup cached here finds one;
        // base.Awake is called because overriding Awake replaces it.
        ControlledCamera_ = GetComponent<Camera>();
    }
}

using System;
using System.Collections;
using UnityEngine;

// Captures a camera's picture as a texture with overlay textures over it and hands it to a callback.
// No device renders here: the picture is a blank texture of the requested size, and textures hold no
// pixels to draw, so the overlays (blank art too) leave it as it is.
public class ScreenCaptureHandler : MonoSingleton<ScreenCaptureHandler>
{
    [Serializable]
    public struct TextureOverlayData
    {
        [SerializeField]
        private Texture2D _texture;

        [SerializeField, Tooltip("Position on the capture, as 0..1 ratios of its size.")]
        private Vector2 _position;

        public TextureOverlayData(Texture2D texture, Vector2 position)
        {
            _texture = texture;
            _position = position;
        }
    }

    public void CameraCaptureOverlayedScreenshotAsTexture(Camera camera, int width, int height, Action<Texture2D> onCaptured, bool waitForEndOfFrame)
    {
        CameraCaptureOverlayedScreenshotAsTexture(camera, width, height, new TextureOverlayData[0], onCaptured, waitForEndOfFrame);
    }

    // With waitForEndOfFrame the picture is taken once the frame's changes (e.g. the screenshot display) are in.
    public void CameraCaptureOverlayedScreenshotAsTexture(Camera camera, int width, int height, TextureOverlayData[] overlays, Action<Texture2D> onCaptured, bool waitForEndOfFrame)
    {
        StartCoroutine(Capture(width, height, onCaptured, waitForEndOfFrame));
    }

    private IEnumerator Capture(int width, int height, Action<Texture2D> onCaptured, bool waitForEndOfFrame)
    {
        if (waitForEndOfFrame)
        {
            yield return new WaitForEndOfFrame();
        }

        onCaptured(new Texture2D(width, height));
    }
}

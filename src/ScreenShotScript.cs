/*
 * Captures square images from a dedicated camera into a reusable texture of screenRes size.
 * TakeScreenShot captures and returns PNG bytes in one call; OnlyTakeScreenShot captures without
 * encoding, and EncodedScreenShot later encodes whatever was last captured.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ScreenShotScript : MonoBehaviour
{
    [SerializeField] private Camera gCamera;
    [SerializeField] private Vector2 screenRes = new Vector2(448, 448);
    private RenderTexture rt;
    private Texture2D screenShot;
    private void Awake()
    {
        gCamera.rect = new Rect(Vector2.zero, new Vector2(1, 1));
        // Render target with a 24-bit depth buffer, reused for every capture.
        rt = new RenderTexture((int)screenRes.x, (int)screenRes.y, 24);
        screenShot = new Texture2D((int)screenRes.x, (int)screenRes.y, TextureFormat.RGB24, false);
    }
    public byte[] TakeScreenShot()
    {
        // Field of view is narrowed for the capture and afterwards set to 60, not to its earlier
        // value.
        gCamera.fieldOfView = 40;
        gCamera.targetTexture = rt;
        gCamera.Render();
        // ReadPixels copies from the active render texture, so it is set before the read and
        // cleared after.
        RenderTexture.active = rt;
        screenShot.ReadPixels(new Rect(0, 0, (int)screenRes.x, (int)screenRes.y), 0, 0);
        gCamera.targetTexture = null;
        RenderTexture.active = null;
        gCamera.fieldOfView = 60;
        return screenShot.EncodeToPNG();
    }
    public void OnlyTakeScreenShot()
    {
        gCamera.fieldOfView = 40;
        gCamera.targetTexture = rt;
        gCamera.Render();
        RenderTexture.active = rt;
        screenShot.ReadPixels(new Rect(0, 0, (int)screenRes.x, (int)screenRes.y), 0, 0);
        gCamera.targetTexture = null;
        RenderTexture.active = null;
        gCamera.fieldOfView = 60;
    }
    /// <summary>
    /// Call after OnlyTakeScreenShot; otherwise it encodes an earlier capture or an unfilled
    /// texture.
    /// </summary>
    public byte[] EncodedScreenShot()
    {
        return screenShot.EncodeToPNG();
    }
}

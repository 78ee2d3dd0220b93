/*
 * Renders a camera into a render texture and copies the frame into one reusable RGB texture. The
 * frame is then encoded as PNG, kept for later encoding, or handed to DataManager for sharing.
 */
using UnityEngine;

public class ShopScreenShot : MonoBehaviour
{

    [SerializeField] private Camera gCamera;
    [SerializeField] private RenderTexture rt;

    private Texture2D screenShot;

    private void Awake()
    {
        // Allocated once at rt's size, so rt must be assigned before Awake runs.
        screenShot = new Texture2D(rt.width, rt.height, TextureFormat.RGB24, false);
    }

    public byte[] TakeScreenShot()
    {
        gCamera.Render();

        // ReadPixels copies from whichever render texture is active, so rt is made active for the
        // read and released right after.
        RenderTexture.active = rt;

        screenShot.ReadPixels(new Rect(0, 0, rt.width, rt.height), 0, 0);
        RenderTexture.active = null;

        return screenShot.EncodeToPNG();
    }

    public void OnlyTakeScreenShot()
    {
        gCamera.Render();

        RenderTexture.active = rt;

        screenShot.ReadPixels(new Rect(0, 0, rt.width, rt.height), 0, 0);
        RenderTexture.active = null;
    }

    public byte[] EncodedScreenShot()
    {
        return screenShot.EncodeToPNG();
    }

    public void SaveScreenShot()
    {
        gCamera.Render();

        RenderTexture.active = rt;

        screenShot.ReadPixels(new Rect(0, 0, rt.width, rt.height), 0, 0);
        RenderTexture.active = null;

        DataManager.instance.ShareWithImage(screenShot);
    }
}

/*
 * Chooses between two saved anchored positions for each listed UI element, and can switch the
 * canvas scalers' width/height match, depending on whether the main camera's aspect ratio is below
 * 0.5. Awake applies the choice once, and the inspector buttons let an editor save the current
 * layout as either variant and preview it.
 */
using UnityEngine;
using UnityEngine.UI;

public class iPhoneXFix : MonoBehaviour
{
    bool isPhoneX;

    [SerializeField] iPhoneXFixObjects[] objects;
    [SerializeField] CanvasScaler[] canvasScalers;

    [SerializeField] bool scaleCanvas;

    private void Awake()
    {
        // Aspect is width over height: a 9:16 portrait screen gives 0.5625 and keeps the normal
        // layout, while 9:19.5 gives about 0.46 and takes the tall layout.
        if (Camera.main.aspect < 0.5f) {
            isPhoneX = true;
        }

        if (isPhoneX) {
            for (int i = 0; i < objects.Length; i++)
            {
                objects[i].rt.anchoredPosition = objects[i].fixPos;
            }

            if (scaleCanvas) {
                for (int i = 0; i < canvasScalers.Length; i++)
                {
                    // 0 makes the scaler match width, 1 makes it match height.
                    canvasScalers[i].matchWidthOrHeight = 0;
                }
            }
        }
        else
        {
            for (int i = 0; i < objects.Length; i++)
            {
                objects[i].rt.anchoredPosition = objects[i].normalPos;
            }

            if (scaleCanvas) {
                for (int i = 0; i < canvasScalers.Length; i++)
                {
                    canvasScalers[i].matchWidthOrHeight = 1;
                }
            }
        }        
    }

    #region Edit Tools

    [EasyButtons.Button (EasyButtons.ButtonMode.AlwaysEnabled)]
    public void ClearData()
    {
        // Awake and the other buttons index these arrays, so they must be reassigned before use.
        objects = null;
        canvasScalers = null;
    }

    [EasyButtons.Button (EasyButtons.ButtonMode.AlwaysEnabled)]
    public void SaveForNormal()
    {
        for (int i = 0; i < objects.Length; i++)
        {
            // Captures the layout currently arranged in the editor; SaveForIphoneX does the same
            // into fixPos.
            objects[i].normalPos = objects[i].rt.anchoredPosition;
        }
    }

    [EasyButtons.Button (EasyButtons.ButtonMode.AlwaysEnabled)]
    public void SaveForIphoneX()
    {
        for (int i = 0; i < objects.Length; i++)
        {
            objects[i].fixPos = objects[i].rt.anchoredPosition;
        }
    }

    [EasyButtons.Button (EasyButtons.ButtonMode.AlwaysEnabled)]
    public void ShowForNormal()
    {
        for (int i = 0; i < objects.Length; i++)
        {
            objects[i].rt.anchoredPosition = objects[i].normalPos;
        }

        if (scaleCanvas) {
            for (int i = 0; i < canvasScalers.Length; i++)
            {
                canvasScalers[i].matchWidthOrHeight = 1;
            }
        }
    }

    [EasyButtons.Button (EasyButtons.ButtonMode.AlwaysEnabled)]
    public void ShowForIphoneX()
    {
        for (int i = 0; i < objects.Length; i++)
        {
            objects[i].rt.anchoredPosition = objects[i].fixPos;
        }

        if (scaleCanvas) {
            for (int i = 0; i < canvasScalers.Length; i++)
            {
                canvasScalers[i].matchWidthOrHeight = 0;
            }
        }
    }
    #endregion
}

[System.Serializable]
class iPhoneXFixObjects
{
    public RectTransform rt;
    /// <summary>
    /// Hidden but still serialized, and set only through the save buttons.
    /// </summary>
    [HideInInspector] public Vector2 normalPos;
    [HideInInspector] public Vector2 fixPos;
}

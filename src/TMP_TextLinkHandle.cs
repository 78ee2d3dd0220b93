/*
 * Reports clicks on TextMesh Pro link tags. Each frame it checks for a left-button press over the
 * text, and if a link is under the pointer it raises onLinkClick with the link's ID, text and
 * index. The camera used for the hit tests is chosen once in Awake, based on how the text is
 * rendered.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;

public class TMP_TextLinkHandle : MonoBehaviour
{
    /// <summary>
    /// A concrete subclass of the generic UnityEvent, so it can be serialized and wired up in the
    /// Inspector.
    /// </summary>
    [System.Serializable]
    public class LinkClickEvent : UnityEvent<string, string, int> { }

    [SerializeField]
    LinkClickEvent _mOnLinkClick = new LinkClickEvent();

    public LinkClickEvent onLinkClick
    {
        get { return _mOnLinkClick; }
        set { _mOnLinkClick = value; }
    }

    private TMP_Text m_TextComponent;
    private Camera m_Camera;
    private Canvas m_Canvas;

    void Awake()
    {
        m_TextComponent = gameObject.GetComponent<TMP_Text>();

        if (m_TextComponent.GetType() == typeof(TextMeshProUGUI))
        {

            m_Canvas = gameObject.GetComponentInParent<Canvas>();

            if (m_Canvas != null)
            {
                // Overlay canvases take screen coordinates directly, so the hit tests need a null
                // camera.
                if (m_Canvas.renderMode == RenderMode.ScreenSpaceOverlay)
                    m_Camera = null;
                else
                    m_Camera = m_Canvas.worldCamera;
            }
        }
        else
        {
            m_Camera = Camera.main;
        }
    }

    void LateUpdate()
    {
        if (Input.GetMouseButtonDown(0))
        {
            if (TMP_TextUtilities.IsIntersectingRectTransform(m_TextComponent.rectTransform, Input.mousePosition, m_Camera))
            {
                int linkIndex = TMP_TextUtilities.FindIntersectingLink(m_TextComponent, Input.mousePosition, m_Camera);
                // FindIntersectingLink returns -1 when the pointer is over the text but not over
                // any link.
                if (linkIndex != -1)
                {
                    TMP_LinkInfo linkInfo = m_TextComponent.textInfo.linkInfo[linkIndex];

                    SendOnLinkSelection(linkInfo.GetLinkID(), linkInfo.GetLinkText(), linkIndex);
                }
            }
        }
    }

    private void SendOnLinkSelection(string linkID, string linkText, int linkIndex)
    {
        if (onLinkClick != null)
        {
            onLinkClick.Invoke(linkID, linkText, linkIndex);
        }
    }
}

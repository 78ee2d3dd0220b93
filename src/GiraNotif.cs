using DG.Tweening;
using UnityEngine;

/// <summary>
/// The warning at the top of the screen before a stone falls: a marker over the place the stone
/// will drop.
/// </summary>
public class GiraNotif : MonoBehaviour
{
    /// <summary>
    /// The canvas the marker lies across; a root canvas's sizeDelta is its size.
    /// </summary>
    [SerializeField] private RectTransform canvasRT;
    /// <summary>
    /// Anchored at the middle of the top edge, so x 0 is the screen's centre.
    /// </summary>
    [SerializeField] private RectTransform marker;

    private Vector2 markerPos;

    private void Awake()
    {
        markerPos = marker.anchoredPosition;
        marker.gameObject.SetActive(false);
    }

    /// <summary>
    /// x runs from 0 at the left edge to 1 at the right edge, as the stone's place does.
    /// </summary>
    public void Appear(float x)
    {
        markerPos.x = (x - 0.5f) * canvasRT.sizeDelta.x;
        marker.anchoredPosition = markerPos;
        marker.gameObject.SetActive(true);
        marker.DOKill();
        marker.localScale = Vector3.zero;
        marker.DOScale(1f, 0.3f).SetEase(Ease.OutBack);
    }

    public void Disappear()
    {
        marker.DOKill();
        marker.gameObject.SetActive(false);
    }
}

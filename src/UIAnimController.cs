/*
 * Plays DOTween anchored-position animations on groups of UI rect transforms set up in the
 * inspector. Groups flagged autoPlay play once in Start. PlayTag plays every group whose tag
 * matches, so one group can play both ways and several groups can share a tag. Each node moves
 * according to its AnimType. Its speed is the tween duration and its delay the start delay. Both
 * entry points share one scratch vector for target positions.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

[System.Serializable]
public class AnimNode {
    public UINode[] nodes;
    public bool autoPlay;
    public UIAnimController.AnimNodeTag tag;
}

[System.Serializable]
public class UINode {
    public RectTransform node;
    public Vector2 offsetPos = Vector2.zero;
    /// <summary>
    /// Passed to DOAnchorPos as the duration in seconds, so larger values are slower.
    /// </summary>
    public float speed;
    public float delay;
    public Ease ease;
    public UIAnimController.AnimType type;
}

public class UIAnimController : MonoBehaviour {
    public AnimNode[] AnimNodes;
    /// <summary>
    /// Scratch target reused for each node. It is copied into each tween call, so reusing it does
    /// not affect tweens already started.
    /// </summary>
    Vector2 nodeNewPos = Vector2.zero;
    public enum AnimType {
        AddOffset,
        ToOffset,
        FromOffset
    }

    public enum AnimNodeTag {
        Udefined,
        Start,
        Store,
        ToGame,
    }

    void Start () {
        for (int i = 0; i < AnimNodes.Length; i++) {
            if (AnimNodes[i].autoPlay) {
                for (int j = 0; j < AnimNodes[i].nodes.Length; j++) {
                    // FromOffset captures the current position as the target, jumps by offsetPos,
                    // then tweens back. E.g. at (0,0) with offset (0,-200), the node starts at
                    // (0,-200) and returns to (0,0).
                    if (AnimNodes[i].nodes[j].type == AnimType.FromOffset) {
                        nodeNewPos.x = AnimNodes[i].nodes[j].node.anchoredPosition.x;
                        nodeNewPos.y = AnimNodes[i].nodes[j].node.anchoredPosition.y;

                        AnimNodes[i].nodes[j].node.anchoredPosition += AnimNodes[i].nodes[j].offsetPos;
                        AnimNodes[i].nodes[j].node.DOAnchorPos(nodeNewPos, AnimNodes[i].nodes[j].speed).SetEase(AnimNodes[i].nodes[j].ease).SetDelay(AnimNodes[i].nodes[j].delay);
                    } else if (AnimNodes[i].nodes[j].type == AnimType.AddOffset) {

                        // AddOffset tweens from the current position by offsetPos, so each replay
                        // moves the node further.
                        nodeNewPos.x = AnimNodes[i].nodes[j].node.anchoredPosition.x + AnimNodes[i].nodes[j].offsetPos.x;
                        nodeNewPos.y = AnimNodes[i].nodes[j].node.anchoredPosition.y + AnimNodes[i].nodes[j].offsetPos.y;
                        AnimNodes[i].nodes[j].node.DOAnchorPos(nodeNewPos, AnimNodes[i].nodes[j].speed).SetEase(AnimNodes[i].nodes[j].ease).SetDelay(AnimNodes[i].nodes[j].delay);
                    } else if (AnimNodes[i].nodes[j].type == AnimType.ToOffset) {
                        
                        // ToOffset treats offsetPos as the absolute anchored target.
                        nodeNewPos.x = AnimNodes[i].nodes[j].offsetPos.x;
                        nodeNewPos.y = AnimNodes[i].nodes[j].offsetPos.y;
                        AnimNodes[i].nodes[j].node.DOAnchorPos(nodeNewPos, AnimNodes[i].nodes[j].speed).SetEase(AnimNodes[i].nodes[j].ease).SetDelay(AnimNodes[i].nodes[j].delay);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Repeats Start's per-node logic for every group whose tag equals the argument. Replaying a
    /// FromOffset group mid-tween captures the node's mid-tween position as its new target.
    /// </summary>
    public void PlayTag(AnimNodeTag tag) {
        for (int i = 0; i < AnimNodes.Length; i++) {
            if (AnimNodes[i].tag == tag) {
                for (int j = 0; j < AnimNodes[i].nodes.Length; j++) {
                    if (AnimNodes[i].nodes[j].type == AnimType.FromOffset) {
                        nodeNewPos.x = AnimNodes[i].nodes[j].node.anchoredPosition.x;
                        nodeNewPos.y = AnimNodes[i].nodes[j].node.anchoredPosition.y;

                        AnimNodes[i].nodes[j].node.anchoredPosition += AnimNodes[i].nodes[j].offsetPos;
                        AnimNodes[i].nodes[j].node.DOAnchorPos(nodeNewPos, AnimNodes[i].nodes[j].speed).SetEase(AnimNodes[i].nodes[j].ease).SetDelay(AnimNodes[i].nodes[j].delay);
                    } else if (AnimNodes[i].nodes[j].type == AnimType.AddOffset) {

                        nodeNewPos.x = AnimNodes[i].nodes[j].node.anchoredPosition.x + AnimNodes[i].nodes[j].offsetPos.x;
                        nodeNewPos.y = AnimNodes[i].nodes[j].node.anchoredPosition.y + AnimNodes[i].nodes[j].offsetPos.y;
                        AnimNodes[i].nodes[j].node.DOAnchorPos(nodeNewPos, AnimNodes[i].nodes[j].speed).SetEase(AnimNodes[i].nodes[j].ease).SetDelay(AnimNodes[i].nodes[j].delay);
                    } else if (AnimNodes[i].nodes[j].type == AnimType.ToOffset) {
                        
                        nodeNewPos.x = AnimNodes[i].nodes[j].offsetPos.x;
                        nodeNewPos.y = AnimNodes[i].nodes[j].offsetPos.y;
                        AnimNodes[i].nodes[j].node.DOAnchorPos(nodeNewPos, AnimNodes[i].nodes[j].speed).SetEase(AnimNodes[i].nodes[j].ease).SetDelay(AnimNodes[i].nodes[j].delay);
                    }
                }
            }
        }
    }
}

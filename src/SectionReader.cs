/*
 * Logs the assigned TextAsset's text when Start runs or its editor button is pressed.
 */
using UnityEngine;

public class SectionReader : MonoBehaviour {
    [SerializeField] private TextAsset section;

    [EasyButtons.Button]
    void Start () {
        Debug.Log(section.text);
    }
}

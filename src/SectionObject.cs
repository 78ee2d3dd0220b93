using UnityEngine;

/// <summary>
/// Start and Update are empty and do nothing.
/// </summary>
public class SectionObject : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}

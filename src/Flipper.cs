/*
 * ResetObj stops the Rigidbody and puts its world rotation back to 180 degrees around Y.
 */
using UnityEngine;
public class Flipper : ObjectController 
{
    [SerializeField] private Rigidbody rb;
    private void Start()
    {
    }

    public void ResetObj()
    {
        rb.velocity = Vector3.zero;
        rb.transform.eulerAngles = new Vector3(0f, 180f, 0f);
    }
}

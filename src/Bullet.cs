/*
 * Spins its model around local Y every frame, tilted 23 degrees on X, starting from the Y angle
 * given to SetRot.
 */
using UnityEngine;
public class Bullet : ObjectController 
{
    [SerializeField] private Transform tr;
    [SerializeField] private float speed=1f;
    private Vector3 newRotationVec = Vector3.zero; 
    private void Start()
    {
        newRotationVec.x = 23f;
    }

    public void SetRot(float r)
    {
        newRotationVec.y = r;
    }
    private void Update()
    {
        // Adds speed degrees each frame, so the spin rate depends on frame rate.
        newRotationVec.y += speed;
        tr.localEulerAngles = newRotationVec;
    }
}

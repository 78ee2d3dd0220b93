/*
 * Spins the star around local Y by speed degrees per frame, starting from the angle given to
 * SetRot.
 */
using DG.Tweening;
using UnityEngine;
public class Star : ObjectController
{
    [SerializeField] private Transform tr;
    [SerializeField] private float speed=1f;
    private Vector3 newRotationVec = Vector3.zero; 
    private void Start()
    {
    }

    public void SetRot(int r)
    {
        newRotationVec.y = r;
    }
    private void Update()
    {
        newRotationVec.y += speed;
        tr.localEulerAngles = newRotationVec;
    }
}

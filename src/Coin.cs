/*
 * Coin pickup whose Y angle is set by SetRot and applied at once; nothing here makes it spin.
 */
using UnityEngine;
public class Coin : ObjectController
{
    [HideInInspector] public int coinIndex=0;
    [HideInInspector] public bool coinCached=false;
    [SerializeField] private Transform tr;
    private Vector3 newRotationVec = Vector3.zero; 
    private void Start()
    {

    }

    public void SetRot(float r)
    {
        newRotationVec.y = r;
        tr.localEulerAngles = newRotationVec;
    }
}

/*
 * Spins the assigned transform about its local X axis by speed degrees every frame.
 */
using UnityEngine;

public class JumperRotator : MonoBehaviour
{
    [SerializeField]
    private Transform tr;
    [SerializeField]
    private float speed = 1;
    
    Vector3 newRotationVec = Vector3.zero;

    void Start()
    {
        
    }
    void Update()
    {
        newRotationVec.x += speed;

        tr.localEulerAngles = newRotationVec;
    }
}

/*
 * Rotates its own transform by rotationVec times speed degrees each frame, starting either from
 * random angles or from its current orientation.
 */
using UnityEngine;
public class ObjRotator : MonoBehaviour
{
    private Transform tr;
    [SerializeField] 
    private bool randomize;
    [SerializeField]
    private Vector3 rotationVec = new Vector3(0f, 0f, 0f);
    public float speed=1f;
 
    private Vector3 newRotationVec = Vector3.zero;
 
    void Start()
    {

        tr = transform;
        if(randomize)
        {
            // Only axes with a positive rate get a random start from 0 to 359; other axes start at
            // 0.
            if (rotationVec.x > 0f)
                newRotationVec.x = UnityEngine.Random.Range(0, 360);
            if (rotationVec.y > 0f)
                newRotationVec.y = UnityEngine.Random.Range(0, 360);
            if (rotationVec.z > 0f)
                newRotationVec.z = UnityEngine.Random.Range(0, 360);
        }
        else
        {
            // Without randomize, the current world angles are the starting point.
            newRotationVec.x = tr.eulerAngles.x;
            newRotationVec.y = tr.eulerAngles.y;
            newRotationVec.z = tr.eulerAngles.z;
        }
  
        tr.eulerAngles = newRotationVec;
 
    }
    void Update()
    {
        newRotationVec.x += rotationVec.x * speed;
        newRotationVec.y += rotationVec.y * speed;
        newRotationVec.z += rotationVec.z * speed;
 
        newRotationVec.z = 0f;
        tr.localEulerAngles = newRotationVec;
    }
}

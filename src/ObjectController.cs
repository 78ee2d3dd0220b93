/*
 * Base class for pooled level objects: busy marks an instance in use, objTR caches its transform
 * in Awake, and TurnOff frees the instance by clearing busy and deactivating it.
 */
using UnityEngine;

public class ObjectController : MonoBehaviour 
{

    /// <summary>
    /// Section stores these values as ints, so their numeric order matters; Undefind is 0.
    /// </summary>
    public enum ObjectType
    {
        Undefind,
        Coin,
        Bullet,
        Balk,
        Mover_2,
        Mover_3,
        Mover_4,
        Rotator_2,
        Rotator_3,
        Rotator_4,
        Rotator_2_2,
        Rotator_2_3,
        Rotator_2_4,
        Jumper,
        Flipper,
        Star,
        Rotator_5,
        Rotator_6,
        Rotator_2_5,
        Rotator_2_6
    };
    public bool busy=false;
    public Transform objTR;
    public ObjectType objType = ObjectType.Undefind;
    void Awake()
    {
        objTR = transform;
    }
    void Start()
    {
    }
    public void TurnOff()
    {
        busy = false;
        gameObject.SetActive(false);
    }

        
}

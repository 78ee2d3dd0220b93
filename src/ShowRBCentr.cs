/*
 * Runs in edit mode to read or set a gun's rigidbody centre of mass, taking this object's offset
 * from the gun as the new value and drawing the result as a yellow sphere.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ShowRBCentr : MonoBehaviour {
    [SerializeField] private Gun gun;
    [SerializeField] private Vector3 cm = Vector3.zero;

    void Start () {
        
    }

    [EasyButtons.Button]
    public void ShowCenterMass() {
        cm = gun.rb.centerOfMass;
    }

    [EasyButtons.Button]
    public void SetCenterMass() {
        // World-space offset from gun to this object, e.g. this at (1,2,0) and gun at (1,1,0)
        // gives (0,1,0).
        cm = this.transform.position - gun.transform.position;
        // The value is written to both the gun's own field and its rigidbody.
        gun.centerOfMass = cm;
        gun.rb.centerOfMass = cm;
    }

    private void OnDrawGizmos() {
        if (gun != null) {
            Gizmos.color = Color.yellow;
            Gizmos.DrawSphere(gun.transform.position + gun.rb.centerOfMass, 0.1f);
        }
    }
}

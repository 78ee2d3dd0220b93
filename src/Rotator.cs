/*
 * Spins the object around world Z by speed degrees per frame, using the transform cached by the
 * base class.
 */
using UnityEngine;

public class Rotator : ObjectController 
{
	private Vector3 newRotationVec = Vector3.zero; 
	public float speed=1f;
    private void Start()
    {
	}

	private void Update()
	{
		newRotationVec.z += speed;
		objTR.eulerAngles = newRotationVec;
	}
}

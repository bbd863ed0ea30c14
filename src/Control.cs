/*
 * Adds an upward force of 200 to the rigidbody when the left mouse button is released, and turns
 * gravity back on every frame.
 */
using UnityEngine;

public class Control : MonoBehaviour
{
	void Start()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(Input.GetMouseButtonUp(0))
		{
			GetComponent<Rigidbody>().useGravity = false;
			GetComponent<Rigidbody>().AddForce(Vector3.up * 200, ForceMode.Force);
		}
		GetComponent<Rigidbody>().useGravity = true;
	}
}

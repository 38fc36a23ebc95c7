/*
 * Forces this object's world rotation back to identity once every rendered frame.
 */
using UnityEngine;

public class NoRotation : MonoBehaviour 
{
	private void Update()
	{
		this.transform.rotation = Quaternion.identity;
	}
}

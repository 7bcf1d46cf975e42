/*
 * Starts the owning trap door's sequence when a collider tagged Player enters this trigger,
 * passing in its transform.
 */
using UnityEngine;

public class TrapDoorTrigger : MonoBehaviour {
	public TrapDoorController itsOwner;
	
	public void OnTriggerEnter (Collider theTarget) {
		if (theTarget.tag == "Player")
			itsOwner.TriggerAction(theTarget.transform);
	}
}

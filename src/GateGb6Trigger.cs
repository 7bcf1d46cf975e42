using UnityEngine;

public class GateGb6Trigger : MonoBehaviour {
	public GateGb6Controller itsOwner;

	public void OnTriggerEnter(Collider theTarget) {
		if(theTarget.tag == "Player") {
			// Only objects tagged Player open the door.
			this.itsOwner.TriggerAction(theTarget.transform);
		}
	}
}

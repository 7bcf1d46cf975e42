/*
 * Passes a Player-tagged collider that enters this trigger to the fence controller.
 */
using UnityEngine;

public class FenceGb6Trigger : MonoBehaviour {
	public FenceGb6Controller itsOwner;

	public void OnTriggerEnter(Collider theTarget) {
		if(theTarget.tag == "Player") {
			this.itsOwner.TriggerAction(theTarget.transform);
		}
	}
}

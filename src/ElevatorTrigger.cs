/*
 * Forwards each physics-step contact with a Player-tagged collider to its owning
 * ElevatorController. It passes its index and the player's distance from this trigger's centre.
 */
using UnityEngine;

// SubComponent-Class
public class ElevatorTrigger : MonoBehaviour {
	private Transform itsTransform;
	private Collider itsCollider;
	private ElevatorController itsOwner;
	private int itsIndex;
	private bool isActive; // collider enable/disable switch

	public void Awake() {
		this.itsTransform = this.transform;
		this.itsCollider = this.collider;
	}
	
	public void OnTriggerStay(Collider theTarget) {
		if(theTarget.tag == "Player") {
			// Nothing is sent until SetOwner has been called.
			if(this.itsOwner) {
				this.itsOwner.TriggerAction(
					this.itsIndex,
					(theTarget.transform.position - this.itsTransform.position).magnitude
				);
			}
		}
	}

	// setting
	public void SetOwner(ElevatorController theOwner, int theIndex) {
		this.itsOwner = theOwner;
		this.itsIndex = theIndex;
	}
	
	/// <summary>
	/// A disabled collider produces no contact calls.
	/// </summary>
	public void SetActive(bool theValue) {
		this.isActive = theValue;
		this.itsCollider.enabled = this.isActive;
	}
}

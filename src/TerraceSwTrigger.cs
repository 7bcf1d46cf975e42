/*
 * Forwards a click on this collider to the owning panel as a toggle of knob itsIndex.
 */
using UnityEngine;

public class TerraceSwTrigger : MonoBehaviour {
	
	public TerraceSwController itsOwner;
	public int itsIndex;
	
	public void OnMouseDown () {
		itsOwner.ToggleKnob(itsIndex);
	}
}

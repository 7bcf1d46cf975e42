/*
 * Trigger volume that asks the gondola for a quick ride to stop itsId when a Player-tagged
 * collider enters; it is armed by PlayerMoved and disarmed by FieldDeadend.
 */
using UnityEngine;

[System.Serializable]
public class GondolaTrigger : MonoBehaviour {

	public	GondolaController	itsGondola;
	public	int	itsId;
	
	private	bool	isActive;

	// Use this for initialization
	public virtual void Awake () {
		
		isActive = false;
	}
	
	public virtual void OnTriggerEnter ( Collider  theTarget )
	{
		if ((  isActive  )  &&  (  theTarget.tag == "Player"  ))
			// Call TriggerAction function in GondolaController script.
			itsGondola.TriggerAction( itsId );
	}

	public virtual void PlayerMoved (){ isActive = true; }
	
	public virtual void FieldDeadend (){ isActive = false; }
}

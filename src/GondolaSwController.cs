/*
 * Switch panel that owns three buttons and passes presses on to the gondola. A press is accepted
 * only while the gondola has the panel enabled, no earlier press is still in progress, and the
 * camera view point is within 0.4 units. The previously active button then pops up, and when the
 * new one bottoms out, ButtonStop passes its id to GondolaMove.
 */
using UnityEngine;

[System.Serializable]
public class GondolaSwController : MonoBehaviour {

	public	GondolaSwButtonController[]	itsButtons;
	public	GondolaController	itsGondola;
	
	private	Transform	itsTransform;
	private	int	itsActiveButton;
	/// <summary>
	/// Switched by the gondola; false for the whole of a ride.
	/// </summary>
	private	bool	itsActiveFlag;
	/// <summary>
	/// True from an accepted press until ButtonStop, blocking a second press.
	/// </summary>
	private	bool	itsBusyFlag;

	// Use this for initialization
	public virtual void Awake () {
		itsTransform = transform;
		itsActiveButton = -1;
		itsActiveFlag = false;
		itsBusyFlag = false;
	}
	
	// Use this for initialization
	public virtual void Start () {
		
		itsButtons[0].SetOwner( this, 0 );
		itsButtons[1].SetOwner( this, 1 );
		itsButtons[2].SetOwner( this, 2 );
		
		itsGondola.SetSwitchController( this );
	}

	public virtual bool ButtonAction ( int  theId )
	{
		float theDistance = 0;
		bool theResult = false;
		
		if (  itsActiveFlag  &&  !itsBusyFlag  )
		{
			theDistance = (  CameraViewController.itsViewPoint - itsTransform.position  ).magnitude;
			
			if (  theDistance < 0.4f  )	
			{
				itsBusyFlag = true;
				itsButtons[itsActiveButton].ButtonReset();
				itsActiveButton = theId;
				theResult = true;
			}
		}
		
		return theResult;
	}

	public virtual void ButtonStop ()
	{
		itsGondola.GondolaMove( itsActiveButton );
		itsBusyFlag = false;
	}
	
	public virtual void SetActiveButton ( int  theButton )
	{
		itsActiveButton = theButton;
		
		// Exactly one button shows pressed (phase 2); SetActiveButton(1) gives phases 0, 2, 0.
		itsButtons[0].SetPhase( (  theButton != 0  )? 0 : 2 );
		itsButtons[1].SetPhase( (  theButton != 1  )? 0 : 2 );
		itsButtons[2].SetPhase( (  theButton != 2  )? 0 : 2 );
	}

	public virtual void SetActiveFlag ( bool  theValue ){ itsActiveFlag = theValue; }
}

/*
 * One button of the gondola switch panel, sliding on its local Z between 0 (up) and 0.03
 * (pressed). itsPhase is 0 up, 1 going down, 2 down and 3 going up. A click starts the press only
 * if the owner accepts it, and reaching the bottom calls the owner's ButtonStop, which starts the
 * ride.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class GondolaSwButtonController : MonoBehaviour {

	private	Transform	itsTransform;

	private	GondolaSwController	itsOwner;
	private	int	itsButtonId;
	private	int	itsPhase;

	// Use this for initialization
	public virtual void Awake () {
		
		itsTransform = transform;
		itsPhase = 0;
	}

	public virtual void OnMouseDown ()
	{
		// Because of the && ordering, the owner is asked only while the button is up.
		if ((  itsPhase == 0  ) 
		    &&  (  itsOwner.ButtonAction( itsButtonId )  ))
		{
			itsPhase = 1;
			StartCoroutine( ButtonDownSequence() );
		}
	}

	public virtual void SetOwner ( GondolaSwController  theOwner, int  theId )
	{
		itsOwner = theOwner;
		itsButtonId = theId;
	}
	
	public virtual void ButtonReset ()
	{
		if (  itsPhase == 2  )
		{
			itsPhase = 3;
			StartCoroutine( ButtonUpSequence() );
		}
	}

	private IEnumerator ButtonDownSequence ()
	{
		float	theButtonPosition = 0;
		
		while (  itsPhase == 1  )
		{
			// Covers 0.03 at 0.3 per second, about 0.1 seconds. If SetPhase changes the phase, the
			// loop also ends, and ButtonStop is still called.
			theButtonPosition += 0.3f * Time.deltaTime;
			if (  0.03f < theButtonPosition  )
			{
				theButtonPosition = 0.03f;
				itsPhase = 2;
			}
			itsTransform.localPosition = new Vector3( 
				itsTransform.localPosition.x, 
				itsTransform.localPosition.y, 
				theButtonPosition 
			);
			
			yield return null;
		}
		
		itsOwner.ButtonStop();
	}

	private IEnumerator ButtonUpSequence ()
	{
		float	theButtonPosition = 0.03f;
		
		while (  itsPhase == 3  )
		{
			// Rises at 0.5 per second, taking about 0.06 seconds to return to 0.
			theButtonPosition -= 0.5f * Time.deltaTime;
			if (  0 > theButtonPosition  )
			{
				theButtonPosition = 0;
				itsPhase = 0;
			}
			itsTransform.localPosition = new Vector3( 
				itsTransform.localPosition.x, 
				itsTransform.localPosition.y, 
				theButtonPosition 
			);
			
			yield return null;
		}
	}

	public virtual void SetPhase ( int  theValue )
	{
		// Snaps to pressed for phase 2 and to up otherwise; since the coroutines loop only while
		// their phase holds, this also ends any running animation.
		if (  theValue != itsPhase  )
		{
			itsPhase = theValue;
			itsTransform.localPosition = new Vector3( 
				itsTransform.localPosition.x, 
				itsTransform.localPosition.y, 
				((  itsPhase == 2  )? 0.03f : 0)
			);
		}
	}
}

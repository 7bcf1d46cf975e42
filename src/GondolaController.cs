/*
 * Moves a gondola between three stops by sliding a guide transform up and down and turning a shaft
 * around its Y axis. There are two kinds of ride. The switch panel starts a slow ride through
 * GondolaMove, which carries the player. Trigger volumes start a quick ride through TriggerAction.
 * Both accept a request only while itsPhase holds a stop index below 5; each ride disables the
 * panel, runs nested close, travel and open coroutines, then stores the destination as the new
 * stop and re-enables the panel. The panel must register through SetSwitchController before any
 * ride, and PlayerMoved resets everything to stop 1.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class GondolaController : MonoBehaviour {

	public	Transform	itsPlayerTransform;
	
	private	GamePlayerController	itsPlayerController;
	private	Transform	itsTransform;
	private	Transform	itsGuide;
	private	Transform	itsShaft;
	private	GondolaSwController	itsSwitchController;
	/// <summary>
	/// Current local Y of the guide, kept here so each frame can add to it and clamp it instead of
	/// reading the transform back.
	/// </summary>
	private	float	itsGuidePosition;
	/// <summary>
	/// Current shaft Y angle in degrees; the open and close coroutines snap it to 0 (open) or 180
	/// (closed).
	/// </summary>
	private	float	itsShaftAngle;
	/// <summary>
	/// Values 0 to 2 mean the gondola rests at that stop and double as an index into
	/// itsGuidePositionTable; 5 and 6 mark a quick ride and 7 and 8 a slow one, so any value of 5
	/// or more makes both entry points ignore new requests.
	/// </summary>
	private	int	itsPhase;
	/// <summary>
	/// Guide heights of the three stops, indexed by destination, so destinations must be 0 to 2.
	/// </summary>
	private	float[]	itsGuidePositionTable;

	// Use this for initialization
	public virtual void Awake () {
		
		itsTransform = transform;
		itsGuidePosition = 0;
		itsShaftAngle = 0;
		itsPhase = 0;
		itsGuidePositionTable = new float[3];
		itsGuidePositionTable[0] = 0;
		itsGuidePositionTable[1] = 14;
		itsGuidePositionTable[2] = 20;
	}
	
	// Use this for initialization
	public virtual void Start () {
		
		// Needs itsTransform from Awake; the shaft is found under the guide, so moving the guide
		// also carries the shaft.
		itsPlayerController = itsPlayerTransform.GetComponent<GamePlayerController>();
		itsGuide = itsTransform.Find("GondolaGuide");
		itsShaft = itsGuide.Find("GondolaShaft");
	}

	/*----------------------------------------------------------------------*/
	public virtual void GondolaMove (  int  theDestination  )
	{
		// Call MoveDownSequence or MoveUpSequence coroutine.
		if ((  itsPhase < 5  ) 
		    &&  (  theDestination != itsPhase  ))
			StartCoroutine( GondolaMoveSequence( theDestination ) );
	}
	
	/// <summary>
	/// Slow ride: the player is held and parented to the shaft, so it follows both the guide travel
	/// and the shaft turn, then is unparented and released once the gondola has opened again.
	/// </summary>
	private IEnumerator GondolaMoveSequence ( int  theDestination )
	{
		// itsPhase is 5: QuickDownSequence, 6: QuickUpSequence
		itsSwitchController.SetActiveFlag( false );
		itsPlayerController.HoldMove( false );
		itsPlayerTransform.parent = itsShaft;
		
		// itsPhase still holds the current stop here, so comparing indexes picks the direction;
		// from stop 2 to stop 0 it takes the down path.
		if (  theDestination < itsPhase  )
		{
			// itsPhase = 7: MoveDownSequence
			itsPhase = 7;
			yield return StartCoroutine( MoveDownSequence( theDestination ) );
		}
		else
		{
			// itsPhase = 8: MoveUpSequence
			itsPhase = 8;
			yield return StartCoroutine( MoveUpSequence( theDestination ) );
		}
		
		itsPlayerTransform.parent = null;
		itsPlayerController.ReleaseMove( false );
		// The destination is stored only after the whole chain ends, which keeps itsPhase at 7 or
		// 8 for the ride so both entry points reject calls meanwhile.
		itsPhase = theDestination;
		itsSwitchController.SetActiveFlag( true );
	}
	
	/// <summary>
	/// Closes the shaft, pauses 0.2 seconds, raises the guide at 2 units per second, pauses again
	/// and opens; from stop 1 (14) to stop 2 (20) the travel takes 6 / 2 = 3 seconds.
	/// </summary>
	private IEnumerator MoveUpSequence ( int  theDestination )
	{
		yield return StartCoroutine( GondolaCloseSequence() );
		yield return new WaitForSeconds( 0.2f );
		
		// Repeat...
		while (  true  )
		{
			itsGuidePosition += 2 * Time.deltaTime;
			// ...until guidePosition >= guideDestination
			if (  itsGuidePosition >= itsGuidePositionTable[theDestination]  )
			{
				// Clamping to the table value drops the overshoot of the last frame, so the guide
				// ends exactly at the stop height.
				itsGuidePosition = itsGuidePositionTable[theDestination];
				itsGuide.localPosition = new Vector3(itsGuide.localPosition.x, itsGuidePosition, itsGuide.localPosition.z);
				break;
			}
			else	itsGuide.localPosition = new Vector3(itsGuide.localPosition.x, itsGuidePosition, itsGuide.localPosition.z);
			
			yield return null;
		}
		
		yield return new WaitForSeconds( 0.2f );
		yield return StartCoroutine( GondolaOpenSequence() );
	}
	
	/// <summary>
	/// Mirror of MoveUpSequence, lowering the guide at 2 units per second until it reaches or
	/// passes the destination height.
	/// </summary>
	private IEnumerator MoveDownSequence ( int  theDestination )
	{
		yield return StartCoroutine( GondolaCloseSequence() );
		yield return new WaitForSeconds( 0.2f );
		
		// Repeat...
		while (  true  )
		{
			itsGuidePosition -= 2 * Time.deltaTime;
			if (  itsGuidePositionTable[theDestination] >= itsGuidePosition  )
			{
				itsGuidePosition = itsGuidePositionTable[theDestination];
				itsGuide.localPosition = new Vector3(itsGuide.localPosition.x, itsGuidePosition, itsGuide.localPosition.z);
				break;
			}
			else	itsGuide.localPosition = new Vector3(itsGuide.localPosition.x, itsGuidePosition, itsGuide.localPosition.z);
			
			yield return null;
		}
		
		yield return new WaitForSeconds( 0.2f );
		yield return StartCoroutine( GondolaOpenSequence() );
	}

	/*----------------------------------------------------------------------*/
	public virtual void TriggerAction ( int  theId )
	{
		// Call QuickDownSequence or QuickUpSequence coroutine.
		if ((  itsPhase < 5  ) 
		    &&  (  theId != itsPhase  ))
			StartCoroutine( GondolaQuickSequence( theId ) );
	}
	
	/// <summary>
	/// Quick ride: the player is neither held nor reparented, and the destination button is lit at
	/// once so the panel shows where the gondola will stop.
	/// </summary>
	private IEnumerator GondolaQuickSequence ( int  theDestination )
	{
		// itsPhase is 7: MoveDownSequence, 8: MoveUpSequence
		itsSwitchController.SetActiveFlag( false );
		itsSwitchController.SetActiveButton( theDestination );
		
		if (  theDestination < itsPhase  )
		{
			// itsPhase = 5: QuickDownSequence
			itsPhase = 5;
			yield return StartCoroutine( QuickDownSequence( theDestination ) );
		}
		else
		{
			// itsPhase = 6: QuickUpSequence
			itsPhase = 6;
			yield return StartCoroutine( QuickUpSequence( theDestination ) );
		}
		
		itsPhase = theDestination;
		itsSwitchController.SetActiveFlag( true );
	}
	
	/// <summary>
	/// Snaps the shaft closed to 180 degrees instead of turning it, travels at 5 units per second
	/// (stop 1 to 2 takes 6 / 5 = 1.2 seconds), then opens the same way as the slow ride.
	/// </summary>
	private IEnumerator QuickUpSequence ( int  theDestination )
	{
		itsShaftAngle = 180;
		itsShaft.localEulerAngles = new Vector3(
			itsShaft.localEulerAngles.x, 
			itsShaftAngle, 
			itsShaft.localEulerAngles.z
		);
		
		// Repeat...
		while (  true  )
		{
			itsGuidePosition += 5 * Time.deltaTime;
			// ...until guidePosition >= guideDestination
			if (  itsGuidePosition >= itsGuidePositionTable[theDestination]  )
			{
				itsGuidePosition = itsGuidePositionTable[theDestination];
				itsGuide.localPosition = new Vector3(itsGuide.localPosition.x, itsGuidePosition, itsGuide.localPosition.z);
				break;
			}
			else	itsGuide.localPosition = new Vector3(itsGuide.localPosition.x, itsGuidePosition, itsGuide.localPosition.z);
			
			yield return null;
		}
		
		yield return new WaitForSeconds( 0.2f );
		yield return StartCoroutine( GondolaOpenSequence() );
	}
	
	/// <summary>
	/// Same as QuickUpSequence but downward, stopping once the guide height is at or below the
	/// destination.
	/// </summary>
	private IEnumerator QuickDownSequence ( int  theDestination )
	{
		itsShaftAngle = 180;
		itsShaft.localEulerAngles = new Vector3(
			itsShaft.localEulerAngles.x, 
			itsShaftAngle, 
			itsShaft.localEulerAngles.z
		);
		
		// Repeat...
		while (  true  )
		{
			itsGuidePosition -= 5 * Time.deltaTime;
			// ...until guideDestination >= guidePosition
			if (  itsGuidePositionTable[theDestination] >= itsGuidePosition  )
			{
				itsGuidePosition = itsGuidePositionTable[theDestination];
				itsGuide.localPosition = new Vector3(itsGuide.localPosition.x, itsGuidePosition, itsGuide.localPosition.z);
				break;
			}
			else	itsGuide.localPosition = new Vector3(itsGuide.localPosition.x, itsGuidePosition, itsGuide.localPosition.z);
			
			yield return null;
		}
		
		yield return new WaitForSeconds( 0.2f );
		yield return StartCoroutine( GondolaOpenSequence() );
	}
	
	/*----------------------------------------------------------------------*/
	private IEnumerator GondolaCloseSequence ()
	{
		// Repeat...
		while (  true  )
		{
			// Turns the shaft at 60 degrees per second. Adding 450 and taking the remainder by 360
			// shifts the angle by 90, so the test passes once the angle reaches 180: from 0 the
			// value starts at 90 and reaches 270 about 3 seconds later, and the angle is then
			// snapped to exactly 180.
			itsShaftAngle += 60 * Time.deltaTime;
			// ...until shaftDestination <= shaftAngle
			if (  270 <= ((  itsShaftAngle + 450  ) % 360)  )
			{
				itsShaftAngle = 180;
				itsShaft.localEulerAngles = new Vector3(
					itsShaft.localEulerAngles.x, 
					itsShaftAngle, 
					itsShaft.localEulerAngles.z
				);
				break;
			}
			else	itsShaft.localEulerAngles = new Vector3(
						itsShaft.localEulerAngles.x, 
						itsShaftAngle, 
						itsShaft.localEulerAngles.z
					);
			
			yield return null;
		}
	}
	
	private IEnumerator GondolaOpenSequence ()
	{
		// Repeat...
		while (  true  )
		{
			// Turns back at 60 degrees per second; from 180 the shifted value starts at 270 and
			// falls to 90 when the angle reaches 0, where it is snapped to 0.
			itsShaftAngle -= 60 * Time.deltaTime;
			// ...until shaftDestination >= shaftAngle
			if (  90 >= ((  itsShaftAngle + 450  ) % 360)  )
			{
				itsShaftAngle = 0;
				itsShaft.localEulerAngles = new Vector3(
					itsShaft.localEulerAngles.x, 
					itsShaftAngle, 
					itsShaft.localEulerAngles.z
				);
				break;
			}
			else	itsShaft.localEulerAngles = new Vector3(
						itsShaft.localEulerAngles.x, 
						itsShaftAngle, 
						itsShaft.localEulerAngles.z
					);
			
			yield return null;
		}
	}

	/*----------------------------------------------------------------------*/
	public virtual void SetSwitchController ( GondolaSwController  thrValue )
	{
		// Called from GondolaSwController.Start; every ride calls into this controller, so it must
		// be set before the first ride.
		itsSwitchController = thrValue;
	}

	/*----------------------------------------------------------------------*/
	public virtual void PlayerMoved ()
	{
		// Puts the gondola at rest at stop 1 with no animation: the guide at that stop's height of
		// 14 and the shaft open.
		itsPhase = 1;
		
		itsGuidePosition = 14;
		itsGuide.localPosition = new Vector3(itsGuide.localPosition.x, itsGuidePosition, itsGuide.localPosition.z);
		itsShaftAngle = 0;
		itsShaft.localEulerAngles = new Vector3(
			itsShaft.localEulerAngles.x, 
			itsShaftAngle, 
			itsShaft.localEulerAngles.z
		);
		
		// Turn on the button light.
		if ( itsSwitchController )
		{
			// Unity's object test skips this when no panel is registered or it was destroyed;
			// otherwise button 1 shows pressed and the panel accepts presses.
			itsSwitchController.SetActiveButton( 1 );
			itsSwitchController.SetActiveFlag( true );
		}
	}
}

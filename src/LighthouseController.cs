/*
 * Drives a lighthouse with two opposite line-renderer beams on a rotating parent, plus a spotlight
 * that follows one of them. Start builds the second beam by cloning the first, then polls the
 * pointer's aim status every second for as long as the object runs. While the light is on, Update
 * turns the beam. Outside spot mode the speed eases toward 36 degrees per second; in spot mode it
 * steers the beam to rest at a fixed heading. For each 45-degree sector, Update also chooses which
 * beam the spotlight faces and whether it shines.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class LighthouseController : MonoBehaviour {

	public	PointerController	itsPointerController;

	private	Transform	itsTransform;
	private	Transform	itsBeamTransform;
	private	Transform	itsLightTransform;
	private	LineRenderer[]	itsRenderer;
	private	Light	itsLight;
	private	LighthouseFlareController	itsFlareController;
	private	int	itsLightPhase;
	private	int	itsBeamRegion;
	private	bool	itsSpotMode;
	private	float	itsTurnSpeed;

	// Use this for initialization
	public virtual IEnumerator Start () {
		
		itsTransform = transform;
		itsBeamTransform = itsTransform.Find("LighthouseBeam");
		itsLightTransform = itsBeamTransform.Find("LighthouseSpotlight");
		itsRenderer = new LineRenderer[2];
		
		var theRendererObject = null as GameObject;
		var theRendererTransform = null as Transform;
		
		theRendererTransform = itsBeamTransform.Find("LighthouseBeam0");
		itsRenderer[0] = theRendererTransform.GetComponent<LineRenderer>();
		itsRenderer[0].SetWidth( 0.8f, 4.0f );
		itsRenderer[0].SetColors( 
			new Color(1.0f, 1.0f, 1.0f, 1.0f), 
			new Color(0.2f, 0.2f, 0.2f, 0.0f)
		);
		
		// The clone carries the width and colors just set on beam 0, and is turned 180 degrees so
		// the two beams point opposite ways.
		theRendererObject = Instantiate( theRendererTransform.gameObject, itsBeamTransform.position, itsBeamTransform.rotation ) as GameObject;
		theRendererObject.name = "LighthouseBeam1";
		theRendererTransform = theRendererObject.transform;
		theRendererTransform.parent = itsBeamTransform;
		theRendererTransform.localEulerAngles = Vector3.up * 180;
		itsRenderer[1] = theRendererTransform.GetComponent<LineRenderer>();
		itsLight = itsLightTransform.GetComponent<Light>();
		
		itsFlareController = itsBeamTransform.Find("LighthouseFlareLink").GetComponent<LighthouseFlareController>();
		
		itsLightPhase = 0;
		itsBeamRegion = -1;
		itsSpotMode = false;
		
		while (  true  )
		{
			yield return new WaitForSeconds( 1.0f );
			itsSpotMode = itsPointerController.RefAimStatus();
		}
	}

	public virtual void Update () {
		var	theTurningAngle = 0.0f;
		var	theBeamAngle = 0.0f;
		var	theBeamRegion = 0.0f;
		
		// itsLightPhase: 0 Off, 1 On.
		if (  itsLightPhase == 1  )
		{
			// if itsSpotMode
			if (  itsSpotMode  )
			{
				// Folds the heading into -90 to 90, with zero at 50.75 or 230.75 degrees. Inside
				// -18 to 1 the speed is -2 times that value, so it slows and stops at the target;
				// otherwise it is the full 36. At 40 degrees the value is -10.75, giving 21.5
				// degrees per second.
				theTurningAngle = Mathf.Repeat( (  itsBeamTransform.localEulerAngles.y + 219.25f  ), 180 ) - 90;
				itsTurnSpeed = (  ((  -18 >= theTurningAngle  )  ||  (  theTurningAngle >= 1  ))? 36 : (  theTurningAngle * -2  )  );
			}
			else
			{
				// Closes half the gap to 36 each second, scaled per frame, so the beam speeds up
				// gradually after spot mode ends.
				itsTurnSpeed += (  36 - itsTurnSpeed  ) * 0.5f * Time.deltaTime;
			}
			itsBeamTransform.Rotate( Vector3.up * (  itsTurnSpeed * Time.deltaTime  ) );
			
			// Shifts the heading by 115 and wraps it into -180 to 180; its size divided by 45
			// gives sector 0 to 3, or 4 only at exactly -180. A heading of 65 gives 0, sector 0.
			theBeamAngle = Mathf.Repeat( (  itsBeamTransform.localEulerAngles.y + 475  ), 360 ) - 180;
			
			theBeamRegion = Mathf.FloorToInt(  Mathf.Abs( theBeamAngle ) / 45  );
			if (  theBeamRegion != itsBeamRegion  )
			{
				var theAngle = ((  2 <= theBeamRegion  )? 180 : 0);
				var theBeamLocalAngles = itsLightTransform.localEulerAngles;
				theBeamLocalAngles.y = theAngle;
				itsLightTransform.localEulerAngles = theBeamLocalAngles;
				
				// |2r - 3| exceeds 2 only for sectors 0, 3 and 4, so the light shines near 0 and
				// near ±180 and is off in between; sectors 2 and up also turn the spotlight 180
				// degrees toward the other beam.
				itsLight.enabled = ( 2 < Mathf.Abs(  theBeamRegion * 2 - 3  ) );
				
				itsBeamRegion = (int)theBeamRegion;
			}
		}
	}

	public virtual void LightOn ( bool  theRevertMode )
	{
		if (  itsLightPhase == 0  )
		{
			itsLightPhase = 1;
			itsRenderer[0].enabled = true;
			itsRenderer[1].enabled = true;
			itsFlareController.LightOn();
			// Resetting to -1 makes the next Update reapply the spotlight direction and on state,
			// which LightOff had turned off.
			itsBeamRegion = -1;
			if (  theRevertMode  )	StartCoroutine( SpotTestSequence() );
		}
	}
	
	private IEnumerator SpotTestSequence ()
	{
		// Waits two frames before reading the aim status; if aiming, it jumps straight to the
		// heading that spot mode steers toward.
		yield return null;
		yield return null;
		
		itsSpotMode = itsPointerController.RefAimStatus();
		
		if (  itsSpotMode  )
		{
			itsBeamTransform.localEulerAngles = new Vector3( 
				itsBeamTransform.localEulerAngles.x, 
				50.75f, 
				itsBeamTransform.localEulerAngles.z 
			);
		}
	}
	
	public virtual void LightOff ()
	{
		if (  itsLightPhase == 1  )
		{
			itsLightPhase = 0;
			itsRenderer[0].enabled = false;
			itsRenderer[1].enabled = false;
			itsLight.enabled = false;
			itsFlareController.LightOff();
		}
	}
}

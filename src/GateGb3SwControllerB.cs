/*
 * Animates one puzzle button along local z. A click from the allowed side asks the owner to accept
 * the press. The button then slides in to 0.01, stays in until ReleaseButton is called, and slides
 * back to 0. Phase 0 is up, 1 moving in, 2 held in, 3 moving out.
 */
using UnityEngine;

[System.Serializable]
public class GateGb3SwControllerB : MonoBehaviour
{
	public int	itsButtonIndex;
	
	private Transform itsTransform;
	
	private GateGb3SwController	itsOwner;
	
	private int					itsPhase;
	private float				itsButtonPosition;
	
	
	void Awake()
	{
		itsTransform		= transform;
		itsPhase			= 0;
		itsButtonPosition	= 0;
	}
	
	
	void Update()
	{
		Vector3 theWork;
		
		switch (itsPhase) {
			case 1:
				// At 0.1 units per second the button reaches 0.01 in about 0.1 s.
				itsButtonPosition += 0.1f * Time.deltaTime;
				if (0.01f < itsButtonPosition)
				{
					itsButtonPosition	= 0.01f;
					itsPhase			= 2;
				}
				theWork				= itsTransform.localPosition;
				theWork.z			= itsButtonPosition;
				itsTransform.localPosition	= theWork;
				break;
			case 3:
				// Moves out at half the speed of the press, taking about 0.2 s.
				itsButtonPosition -= 0.05f * Time.deltaTime;
				if (itsButtonPosition < 0)
				{
					itsButtonPosition	= 0;
					itsPhase			= 0;
				}
				theWork				= itsTransform.localPosition;
				theWork.z			= itsButtonPosition;
				itsTransform.localPosition	= theWork;
				break;
		}
	}
	
	
	void OnMouseDown()
	{
		Vector3 theTarget	= new Vector3();
		theTarget	= CameraViewController.itsViewPoint - itsTransform.position;
		// Passes only when x < -|z|, that is, when the viewpoint lies on the button's negative-x
		// side within 45 degrees of that axis in the horizontal plane.
		if (theTarget.x + Mathf.Abs(theTarget.z) < 0)
		{
			// The phase is checked first, so the owner is never asked while the button is moving.
			if	(itsPhase == 0 && itsOwner.ButtonTest(itsButtonIndex)) itsPhase = 1;
		}
	}
	
	
	public void ReleaseButton()
	{
		// Has no effect unless the button is held in.
		if (itsPhase == 2) itsPhase = 3;
	}
	
	
	public bool GetButtonReady(){ return (itsPhase == 0); }
	
	public void SetOwner(GateGb3SwController theOwner)
	{
		itsOwner = theOwner;
	}
}

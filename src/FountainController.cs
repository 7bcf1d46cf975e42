/*
 * Runs fountain bursts. Activate stores a bit pattern, and the Start coroutine turns on the
 * emitters whose bits are set for 5 seconds. It then turns all emitters off, waits 1 second and
 * becomes ready again.
 */
using UnityEngine;
using System.Collections;

public class FountainController : MonoBehaviour {
	
	public ParticleEmitter[] itsEmitter = new ParticleEmitter[7]; // ref Particle
	private int itsPattern; // Particle Pattern
	private bool isActive; // 発行中かどうか
	
	public void Awake() {
		this.itsPattern = 0;
		this.isActive = false;
	}
	
	public IEnumerator Start() {
		int theIndex = 0;
		
		while(true) {
			// 起動要求待ち
			while(!this.isActive) {
				yield return new WaitForSeconds(0.1f);
			}
			// particle発行
			theIndex = 0;
			while(theIndex < 7) {
				// Bit n of the pattern selects emitter n, and the loop consumes the pattern as it
				// goes. For example, 5 (binary 101) turns on emitters 0 and 2.
				if(0 < this.itsPattern % 2) {
					this.itsEmitter[theIndex].emit = true;
				}
				this.itsPattern /= 2;
				theIndex++;
			}
			yield return new WaitForSeconds(5.0f);
			foreach(ParticleEmitter theEmitter in this.itsEmitter) {
				theEmitter.emit = false;
			}
			// 濾過待ち
			yield return new WaitForSeconds(1.0f);
			// 待機へ
			this.isActive = false;
		}
	}
	
	// for Fence: msg to FenceController
	public void Activate(int thePattern) {
		if(0 < thePattern) {
			this.itsPattern = thePattern;
			this.isActive = true;
		}
	}

	// for Fence: msg to FenceController
	public bool RefActive() {
		return this.isActive;
	}	
}

/*
 * Turns the object about Z each frame so its up axis faces the mouse or a given target, optionally
 * clamping the angle. A coroutine sets a sleeping flag that makes LookAtCoord return early for a
 * set time.
 */
using UnityEngine;
using System.Collections;


namespace SelbeRio.GameUtil
{
	public class LookAtMouse : MonoBehaviour 
	{
		public bool AutoLook = true;
		// if clamp is tru, then angles should be supplied, otherwise -180 to +180 default
		public bool clamp = false;
		public float minAngle;
		public float maxAngle;
		bool _isSleeping;
		Coroutine sleepRoutine;
		public bool IsSleeping { get { return _isSleeping; } }

		void Awake()
		{

		}

		void Update () {

			if(AutoLook)
			{
				// Only the x and y of the world point affect the angle.
				LookAtCoord(Camera.main.ScreenToWorldPoint(Input.mousePosition));
			}
		}

		public void Sleep(float seconds)
		{
			sleepRoutine = StartCoroutine(doSleep(seconds));
		}

		public void WakeUp()
		{
			// Stopping the routine first keeps a pending timer from changing the flag later.
			if(sleepRoutine != null)
				StopCoroutine(sleepRoutine);
			this._isSleeping = false;
		}

		public IEnumerator doSleep(float seconds)
		{
			yield return new WaitForEndOfFrame(); // Wait to until all things in update has been perfomed, then set
			this._isSleeping = true;
			yield return new WaitForSeconds(seconds);
			sleepRoutine = null;
			this._isSleeping = false;
		}

		public void LookAtObject(GameObject target)
		{
			LookAtCoord(target.transform.position);
		}

		public void LookAtCoord(Vector3 targetCoord){
			if(_isSleeping)
				return;
			
			Vector3 dir = targetCoord - transform.position;
			dir.Normalize();
			// Atan2 measures from +X in the range -180 to 180, so minAngle and maxAngle use that
			// frame. Subtracting 90 aims the up axis: a target straight above gives 90, which
			// becomes rotation 0.
			float zAngle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;

			if(clamp)
				zAngle = Mathf.Clamp(zAngle, minAngle, maxAngle);

			transform.rotation = Quaternion.Euler(0,0,zAngle-90);
		}
	}
}//;~

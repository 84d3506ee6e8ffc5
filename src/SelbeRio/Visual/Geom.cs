/*
 * Static 2D helpers: pushing a Rigidbody2D towards a point, wrapping angles into 0–360 and
 * averaging two points.
 */
using UnityEngine;

namespace SelbeRio.Visual {
	public class Geom{

        public    static int _rows;
        public    static int _cols; // squares
        public    static float _size; //square size
        public    static GameObject _gridTemplate; // UI template

        public Geom(){

        }

		public static void launchObj(GameObject objToLaunch, Vector3 launchPoint, Vector3 target, float velocity)
		{
			if(objToLaunch.GetComponent<Rigidbody2D>() == null){
				throw new System.Exception("You can only launch an object with rigidbody2D!");
			}

			launchObj(objToLaunch.GetComponent<Rigidbody2D>(), launchPoint, target, velocity);
		}

		/// <summary>
		/// Only X and Y are used. The direction is normalised and then scaled, so velocity is the
		/// force size whatever the distance: from (0,0) to (3,4) with 10 gives (6,8). AddForce uses
		/// its default mode.
		/// </summary>
		public static void launchObj(Rigidbody2D objToLaunch, Vector3 launchPoint, Vector3 target, float velocity) {

			Vector2 direction = new Vector2(target.x, target.y);
			direction -= new Vector2(launchPoint.x, launchPoint.y);
			direction.Normalize();
			direction = Vector2.Scale(direction, new Vector2(velocity, velocity));

			objToLaunch.AddForce(direction);
		}

        /// <summary>
        /// Normalizes a given rotation from -inf+inf to 0-360
        /// </summary>
        /// <param name="rot">Rotation in Degrees from -inf to +inf</param>
        /// <returns></returns>
		public static float normalRotation(float rot){

			// Adds or subtracts whole turns: -30 becomes 330, 725 becomes 5, 360 becomes 0.
			while(rot < 0) {
				rot += 360;
			}
			while(rot >= 360) {
				rot -= 360;
			}
			
			return rot;
		}

		public static Vector3 getMidPont(Vector3 p1, Vector3 p2){
			return new Vector3(
				(p1.x + p2.x) / 2,
				(p1.y + p2.y) / 2,
                (p1.z + p2.z) / 2
			);
		}
		
	}
}

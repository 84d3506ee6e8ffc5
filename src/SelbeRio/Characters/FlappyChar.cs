/*
 * Moves a character that jumps upward on each mouse click and travels right at a constant speed.
 * While dead is true the body is kinematic; Init clears dead so physics applies. A click whose
 * raycast hits an object carrying a component named in hitExceptionScriptNames is ignored, so that
 * object can be clicked without a jump.
 */
using UnityEngine;
using SelbeRio.Common;

namespace SelbeRio.Characters{
	[RequireComponent(typeof(Rigidbody2D))]
	public class FlappyChar : MonoBehaviour {
		private Rigidbody2D body;
		
		public string[] hitExceptionScriptNames = {"GameCloseButton"};
		public float forceToAdd = 2f;
		public float speed = 4f;
		public bool dead = true;

		protected void Awake(){
			body = gameObject.GetComponent<Rigidbody2D>();
		}

		public void Init(){
			dead = false;
		}

		//checks if the received hit is an actual hit
		private bool checkHit(RaycastHit2D hit){
			return hit.collider != null;
		}

		private void Update(){
			
			if(dead){
				body.isKinematic = true;
			}else{
				body.isKinematic = false;
			}

			if(Input.GetMouseButtonDown(0)){
				Vector3 mousePoz = OBNORIXCam.Instance.mousePosition;
				Ray ray = Camera.main.ScreenPointToRay(mousePoz);
				RaycastHit2D hit = Physics2D.Raycast(ray.origin, ray.direction);
				if(checkHit(hit)){

					//loop through exceptions and check if the menu/button/whatever was hit
					//return if it was as the user must not be allowed to make the char jump while pressing this 
					foreach(string scriptName in hitExceptionScriptNames){
						// GetComponent with a string looks the component up by its type name.
						Component scriptInstance = hit.collider.gameObject.GetComponent(scriptName);
						if(scriptInstance != null){
							return;
						}
					}
				}
				
				
				body.AddForce(new Vector2(0f,forceToAdd));
			}	
		}
		
		private void LateUpdate(){
			
			if(dead){
				return;
			}
			
			// Horizontal velocity is reset to speed every frame, so only the vertical velocity is
			// left to forces, and rotation is kept within -45..45 degrees.
			body.velocity = new Vector2(speed,body.velocity.y);
			body.rotation = Mathf.Clamp(body.rotation,-45f,45f);
		}
	}
}

/*
 * Drives a two-pan balance of glasses. Update eases the beam toward a tilt fixed by questionType
 * (8, -8 or 0 degrees) and recomputes balanced and canCheck from the active glasses on each side.
 * SetLeftGlassesCount fills the left side. AddRightGlass adds to the right side, and clicks on
 * right glasses empty it and raise OnGlassReturn. leftMass and rightMass are counters kept
 * alongside the active glasses.
 */
using SelbeRio.Events;
using UnityEngine;
using UnityEngine.Events;
using System;
using System.Linq;

namespace Games.Game12
{
	public class Balance : MonoBehaviour {
		public Rigidbody2D balanceRb;

		public Rigidbody2D leftRb;

		public Rigidbody2D rightRb;
		
		public event UnityEngine.Events.UnityAction OnGlassReturn;

		public bool canClick = true;

		public GameObject[] leftGlasses;

		public GameObject[] rightGlasses;

		[ReadOnly]
		public int leftMass;

		[ReadOnly]
		public int rightMass;

		public bool balanced;

		public bool canCheck;

		public QuestionType questionType = QuestionType.ANGLE_LEFT;
		public void Start () 
		{
			foreach (var glass in rightGlasses)
			{
				glass.AddComponent<MouseEventSystem>().MouseEvent += OnGlassClick;
			}

			rightMass = 0;

		}
		

		public void Update () 
		{
			switch (questionType) 
			{
				case QuestionType.ANGLE_LEFT:
					balanced = getLeftActivedGlasses() > getRightActivedGlasses();
					// With factor Time.deltaTime, LerpAngle closes about 1/60 of the remaining
					// angle per frame at 60 fps. Here balanced means the left side has more active
					// glasses; the tilt does not depend on the counts.
					balanceRb.MoveRotation(Mathf.LerpAngle(balanceRb.rotation, 8, 1 * Time.deltaTime));
					
					break;
				case QuestionType.ANGLE_RIGHT:
					balanced = getRightActivedGlasses() > getLeftActivedGlasses();
					balanceRb.MoveRotation(Mathf.LerpAngle(balanceRb.rotation, -8, 1 * Time.deltaTime));
					break;
				case QuestionType.EQUILIBRIUM:
					balanced = getRightActivedGlasses() == getLeftActivedGlasses();
					balanceRb.MoveRotation(Mathf.LerpAngle(balanceRb.rotation, 0, 1 * Time.deltaTime));
					break;
			}

			// Checking is allowed once at least one right glass is active.
			canCheck = getRightActivedGlasses() > 0;

		}

		private int getLeftActivedGlasses()
		{
			return leftGlasses.Count(e => e.activeSelf);
		}

		private int getRightActivedGlasses()
		{
			return rightGlasses.Count(e => e.activeSelf);
		}

		public void Configure(QuestionType questionType)
		{
			this.questionType = questionType;
		}

		void OnGlassClick(GameObject target, MouseEventType type)
		{
			if(type == MouseEventType.CLICK && canClick)
			{
				RemoveRightGlass(target);
			}
		}

		public void ResetBalance()
		{
			foreach (var lGlass in leftGlasses)
			{
				lGlass.SetActive(false);
			}

			foreach (var rGlass in rightGlasses)
			{
				rGlass.SetActive(false);
			}

			rightMass = 0;
		}

		public void SetLeftGlassesCount(int count)
		{
			// This only activates the first count glasses, so ResetBalance must clear them
			// beforehand, and count must not exceed leftGlasses.Length.
			for (int i = 0; i < count; i++)
			{
				leftGlasses[i].SetActive(true);
			}

			leftMass = count;
		}

		public void SetRightGlassesCount(int count)
		{
			// The right pan holds only the glasses shown on it: the player puts them there
			rightMass = getRightActivedGlasses();
		}


		public void AddRightGlass()
		{
			// Nothing happens when every right glass is already active.
			if(findInactiveGlass())
			{
				findInactiveGlass().SetActive(true);
				rightMass++;
			}
		}

		GameObject findInactiveGlass ()
		{
			foreach (var glass in rightGlasses)
			{
				if(!glass.activeSelf)
				{
					return glass;
				}
			}
			return null;
		}

		public void RemoveRightGlass(GameObject target)
		{
			// Hides the clicked glass, then notifies OnGlassReturn listeners if any are attached.
			rightMass--;
			target.SetActive(false);

			if(OnGlassReturn != null)
			OnGlassReturn.Invoke();
		}
}
}

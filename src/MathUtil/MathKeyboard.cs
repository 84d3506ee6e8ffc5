/*
 * Turns clicks on key objects into MathKeyPressed events. Number keys send type NUMBER with their
 * index in numberKeys as keyValue. Special keys send a type taken from their position in
 * specialKeys, with keyValue -1.
 */
using System;
using UnityEngine;
using SelbeRio;
using SelbeRio.Events;

namespace MathUtil
{
	public class MathKeyboard : MonoBehaviour
	{
		public GameObject[] numberKeys;

		public GameObject AddKey;

		public GameObject SubKey;

		public GameObject MultiplyKey;

		public GameObject DivideKey;

		public GameObject DeleteKey;

		public GameObject EqualKey;

		private GameObject[] specialKeys;

		public delegate void MathKeyDelegate(MathKeyType keyType, int keyValue, GameObject key);

		public event MathKeyDelegate MathKeyPressed;

		private void Start()
		{
			// Order sets the type sent: DeleteKey at position 0 is sent as (MathKeyType)0, AddKey
			// as (MathKeyType)1 and so on.
			specialKeys = new GameObject[]
		{
			DeleteKey,
			AddKey,
			SubKey,
			MultiplyKey,
			DivideKey,
			EqualKey
		};

			foreach (GameObject keyObj in specialKeys)
			{
				// Unassigned special keys are skipped; number keys get no such check.
				if (keyObj != null)
					keyObj.GetOrAddComponent<MouseEventSystem>().MouseEvent += SpecialKeyClick;
			}

			foreach (GameObject keyObj in numberKeys)
			{
				keyObj.GetOrAddComponent<MouseEventSystem>().MouseEvent += doNumberClick;
			}
		}

		private void doNumberClick(GameObject target, MouseEventType type)
		{
			if (type == MouseEventType.MOUSE_CLICK)
			{
				int digit = Array.IndexOf(numberKeys, target);
				if (MathKeyPressed != null)
				{
					MathKeyPressed(MathKeyType.NUMBER, digit, target);
				}
			}
		}

		private void SpecialKeyClick(GameObject target, MouseEventType type)
		{
			if (type == MouseEventType.MOUSE_CLICK)
			{
				MathKeyType keyType = (MathKeyType)Array.IndexOf(specialKeys, target);
				if (MathKeyPressed != null)
				{
					MathKeyPressed(keyType, -1, target);
				}
			}
		}
	}
}

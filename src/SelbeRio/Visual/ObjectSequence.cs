/*
 * A set of states: the child GameObjects the scene lists (by default all direct children), of
 * which only the current one is shown; children left out of the list are left alone.
 * Children and saved components are gathered when first asked for, so subclasses that declare
 * their own Awake or Start need not call this class's.
 */
using UnityEngine;

namespace SelbeRio.Visual{
	public class ObjectSequence : MonoBehaviour {

		// When set, Start shows a random child instead of CurrentChildIndex.
		public bool startRandom = false;

		[SerializeField] uint currentChildIndex = 0;
		[SerializeField] Component[] savedComponents;
		[SerializeField] GameObject[] states;

		// The states the scene lists, else the direct children in hierarchy order.
		public GameObject[] children {
			set { states = value; }
			get {
				if (states != null && states.Length > 0) {
					return states;
				}
				GameObject[] list = new GameObject[transform.childCount];
				for (int i = 0; i < list.Length; i++) {
					list[i] = transform.GetChild(i).gameObject;
				}
				return list;
			}
		}

		public GameObject CurrentChild {
			get { return children[currentChildIndex]; }
		}

		public uint CurrentChildIndex {
			get { return currentChildIndex; }
			set { setCurrentChildIndex(value); }
		}

		// One component per child (its first script, else its Transform), gathered on first use.
		// Returned by reference so callers can pass it on as a ref field.
		public ref Component[] SavedComponents {
			get {
				if (savedComponents == null || savedComponents.Length == 0) {
					GameObject[] list = children;
					savedComponents = new Component[list.Length];
					for (int i = 0; i < list.Length; i++) {
						Component script = list[i].GetComponent<MonoBehaviour>();
						savedComponents[i] = script != null ? script : list[i].transform;
					}
				}
				return ref savedComponents;
			}
		}

		void Start() {
			if (startRandom) {
				setRandomCurrentChildIndex();
			} else {
				setCurrentChildIndex(currentChildIndex);
			}
		}

		// Shows child index and hides the others.
		public void setCurrentChildIndex(long index) {
			currentChildIndex = (uint)index;
			GameObject[] list = children;
			for (int i = 0; i < list.Length; i++) {
				list[i].SetActive(i == index);
			}
		}

		public void setRandomCurrentChildIndex() {
			setCurrentChildIndex(Random.Range(0, children.Length));
		}

		public T GetCurrentSavedComponent<T>() where T : Component {
			return GetSavedComponentAt<T>((int)currentChildIndex);
		}

		public T GetSavedComponentAt<T>(int index) where T : Component {
			return SavedComponents[index].GetComponent<T>();
		}
	}
}

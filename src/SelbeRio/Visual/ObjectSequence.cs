/*
 * A set of states: the direct child GameObjects, of which only the current one is shown.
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

		// The direct children, in hierarchy order.
		public GameObject[] children {
			get {
				GameObject[] list = new GameObject[transform.childCount];
				for (int i = 0; i < list.Length; i++) {
					list[i] = transform.GetChild(i).gameObject;
				}
				return list;
			}
		}

		public GameObject CurrentChild {
			get { return transform.GetChild((int)currentChildIndex).gameObject; }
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
						Component c = list[i].GetComponent<MonoBehaviour>();
						savedComponents[i] = c != null ? c : list[i].transform;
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
			setCurrentChildIndex(Random.Range(0, transform.childCount));
		}

		public T GetCurrentSavedComponent<T>() where T : Component {
			return GetSavedComponentAt<T>((int)currentChildIndex);
		}

		public T GetSavedComponentAt<T>(int index) where T : Component {
			return SavedComponents[index].GetComponent<T>();
		}
	}
}

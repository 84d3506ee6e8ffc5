/*
 * Forwards presses on a fruit crate to one listener, but only while the crate is usable. A
 * MouseDown from the SequenceMouseEvent component is passed on through OnCrateClickDelegate only
 * when Interactable is true and isDisabled is false. Interactable reads the live state of every
 * jar in JarFruitManager.Instance, so no crate responds while any jar is still animating.
 */
using DG.Tweening;
using SelbeRio.Events;
using SelbeRio.Visual;
using UnityEngine;
using UnityEngine.Events;

public class ClickableCrate : ObjectSequence
{
	public event UnityAction<ClickableCrate> OnCrateClickDelegate;
	
	public bool isBlocked;
	/// <summary>
	/// The fruit shown on the crate is the index of its visible child, and the manager compares it
	/// with the asked jar's child index.
	/// </summary>
	public int CrateFruitIndex {get{ return (int)CurrentChildIndex;}}
    public Vector3 jumpValue;
    public float jumpPower;
    public float duration;
    
    public Tween jumpTween;

    public Ease jumpType = Ease.Linear;

    private bool interactable = true;

    public bool Interactable
	{
		get
		{
			// The manual flag wins first, then any jar with inTransition set blocks all input, so
			// a click cannot land mid-animation.
			if(!interactable) return false;
			foreach(JarSequence jar in JarFruitManager.Instance.jarSequences)
			{
				if(jar.inTransition)
				{
					return false;
				}
			}
			return true;
		}
		set{ interactable = value; }
	}

    public bool isDisabled;

	public void Start()
	{
		// Start adds the mouse component if it is missing, so the crate needs no setup in the
		// scene.
		gameObject.GetOrAddComponent<SequenceMouseEvent>().MouseEvent += OnCrateClick;
	}

    private void OnCrateClick(ObjectSequence target, MouseEventType type)
	{
		if(type == MouseEventType.MouseDown)
		{
			if(!Interactable || isDisabled) return;
			if(OnCrateClickDelegate != null) OnCrateClickDelegate(this);
		}
	}
}

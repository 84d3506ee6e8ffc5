/*
 * Keeps one head manager in Instance, destroying the GameObject of any later duplicate, and plays
 * named states on the head Animator, starting with the default head state in Awake.
 */
using UnityEngine;

public class A_LetterHeadManager : MonoBehaviour
{
    public Animator headAnimation;
    public static A_LetterHeadManager Instance { get; private set; }

    public void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(this.gameObject);
        }
        else
        {
            Instance = this;
        }

        DoAnimation("bubuhead");
    }

    public void DoAnimation(string name)
    {
        headAnimation.Play(name);
    }
}

/*
 * One level of the mouse game: it picks a random question and its matching clip, then judges
 * clicks on its clickable objects. A click is right when the object's AssignedString equals the
 * current question. The result goes out through OnElementClick and back to the object. A right
 * answer disables all clicks and spawns the star effect, whose completion raises OnLevelDone.
 */
using SelbeRio.Events;
using System;
using UnityEngine;

public class MouseLevel : MonoBehaviour
{
    public AudioClip[] levelClips;
    [SerializeField]
    private SelbeRio.Visual.ParticleSystemCleaner starsFX;
    [SerializeField]
    public ClickableObject[] clickableObjects;
    public AudioClip askedClip { get; private set; }

    [SerializeField]
    private string[] questions = new string[] { };
    public string currentQuestion { get; private set; }
    public Action OnLevelDone;
    public Action<bool> OnElementClick;

    public void SetRandomQuestion()
    {
        SelbeRio.GameUtil.Randomizer _randomizer = new SelbeRio.GameUtil.Randomizer(questions);
        _randomizer.getRandom();
        // The same index picks both the question and the clip, so levelClips must be ordered like
        // questions.
        currentQuestion = questions[_randomizer.randomRule.getLastBlock()];
        Debug.LogFormat("Asking for: " + currentQuestion);
        askedClip = levelClips[_randomizer.randomRule.getLastBlock()];
    }

    private void Awake()
    {
        // Child objects are gathered only when none are assigned.
        if (clickableObjects.Length == 0)
        {
            clickableObjects = GetComponentsInChildren<ClickableObject>();
        }

        foreach (ClickableObject _object in clickableObjects)
        {
            _object.OnObjectClickEvent += OnObjectClick;
        }
    }

    private void OnObjectClick(ClickableObject target)
    {
        bool isRight = target.AssignedString.Equals(currentQuestion);

        // Raised before HandleResult, so the controller's sound and life handling runs first.
        OnElementClick?.Invoke(isRight);

        if (isRight)
        {
            Debug.LogFormat("Good!");

            EnableEvents(false);
            Instantiate(starsFX, this.transform.position, Quaternion.identity).ParticleSystemDone += MouseLevel_ParticleSystemDone;
        }

        target.HandleResult(isRight);
    }

    public void EnableEvents(bool interactable)
    {
        foreach (ClickableObject clickable in clickableObjects)
        {
            clickable.canClick = interactable;
        }
    }

    private void MouseLevel_ParticleSystemDone(ParticleSystemEvent target)
    {
        OnLevelDone?.Invoke();
    }
}

/*
 * Runs a spot-the-difference round between a mask and its clone. Ask randomizes the left mask's
 * shapes, clones the mask to the right, then hides some shapes on the left only. Clicks land on
 * the clone's shapes. OnShapeClick finds the left shape with the same parent name; if that shape
 * is fully transparent it counts as found, is revealed and lights a star, and otherwise the click
 * costs a life. When the last hidden shape is found, stars play and MaskFitGame_ParticleSystemDone
 * counts the round, then either calls Ask again or ends the game.
 */
using SelbeRio.Common;
using SelbeRio.Events;
using SelbeRio.GameUtil;
using SelbeRio.Sound;
using SelbeRio.Visual;
using Scripts.InterfaceCaiet3;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class MaskFitGame : MainGameScript<GameObject>
{
	// References
    public LifeHUD lifeHud;
    public AudioClip goodFXClip;
	public AudioClip badFXClip;
	public ParticleSystemCleaner starsFX;
    public ParticleSystemCleaner bubbleFX;
    public GameObject leftMask;
    public GameObject [] stars;

    public int maxInactiveShapes = 4;

    // Settings
    public int min;
    public int max;
    public int rounds;
    [SerializeField]
    private ObjectSequence [] leftMaskShapesSequence;
    private const int differences = 7;

    // Game UI references
    private GameObject clonedMask;
    private List <GameObject> foundShapes;
    private Randomizer hiddenElementsRnd;
    private int foundElements;
    private int hiddenElements;
    private int round;

    // Audio
    SoundManager sManager;
    SoundClip goodFXSoundClip;
    SoundClip badFXSoundClip;
    bool canClick = true;

    public void Start()
	{
        SoundManager.reset();
        sManager = SoundManager.getInstance();
        goodFXSoundClip = sManager.addSound(goodFXClip, "SFX");
        badFXSoundClip  = sManager.addSound(badFXClip,  "SFX");

        // Collected once; Ask later shuffles this array in place, which only reorders it.
        leftMaskShapesSequence = leftMask.GetComponentsInChildren<ObjectSequence> ();
        hiddenElementsRnd = new Randomizer (min, max, false);

        Ask();
	}

	public void LateUpdate()
	{
        if (gameIsDead)
            return;
	}
    
    void ShowStar(int index, GameObject target)
	{
        Instantiate(bubbleFX, target.transform.position, transform.rotation);

        GameObject starObject = getInactiveStar(index);

        if(starObject == null)
        {
            Debug.LogError("Inactive star not found!");
            return;
        }

        starObject.gameObject.SetActive(true);

        Instantiate(starsFX, starObject.transform.position, transform.rotation);
    }

    GameObject getInactiveStar(int index)
    {
        // Shifts the index up by one, so the first find (-1) uses stars[0]; indexes past the end
        // fall back to the last star group.
        index = ++index;

        if (index >= stars.Length)
            index = stars.Length - 1;

        // Searches every child except the last and returns the first inactive one, or null when
        // all of them are lit.
        for(int i = 0; i < stars[index].transform.childCount-1; i++)
        {
            if(stars[index].transform.GetChild(i).gameObject.activeSelf == false)
            {
                return stars[index].transform.GetChild(i).gameObject;
            }
        }

        return null;
    }

    void OnShapeClick(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.CLICK)
        {
            if (!canClick)
                return;

            if (foundShapes.Contains(target))
                return;

            ObjectSequence leftShape = null;
            foreach(ObjectSequence sq in leftMaskShapesSequence)
            {
                // Matching by name works because Unity keeps child names on a clone and renames
                // only the clone's root.
                if (sq.name == target.transform.parent.name)
                    leftShape = sq;
            }

            // Alpha 0 marks a shape that Ask hid, which is a real difference.
            if (leftShape.CurrentChild.GetComponent<SpriteRenderer>().color.a == 0)
			{
                leftShape.CurrentChild.GetComponent<SpriteRenderer>().DOFade(1, 0.25f);

                // Passes the count before the shape is added, so the first find passes -1.
                ShowStar(foundShapes.Count - 1, target);

                foundShapes.Add(target);
                goodFXSoundClip.Play();
                // This is checked before the increment: with hiddenElements = 2, Ask hides three
                // shapes, and the third find sees foundElements = 2 and ends the round.
                if (foundElements >= hiddenElements)
				{
                    canClick = false;
                    Debug.Log ("Round Done");
                    Instantiate(starsFX, Vector3.zero, transform.rotation).ParticleSystemDone += MaskFitGame_ParticleSystemDone;
                }
                foundElements++;
			}
			else
			{
				Debug.Log ("No diff found!");
                // Lives and the registered wrong answer are charged only when IsUniqueBadAnswer
                // accepts this target.
                if (IsUniqueBadAnswer(target))
                {
                    badFXSoundClip.Play();
                    // lifeHud must be assigned here; the game ends with die(0) once lives reach
                    // zero.
                    if (lifeHud.decreaseLifes() <= 0)
                    {
                        Debug.Log("END GAME BAD!");
                        die(0);
                        return;
                    }
                    RegisterAnswer(false, target);
                }
			}
		}
    }

    void MaskFitGame_ParticleSystemDone(ParticleSystemEvent target)
    {
        round++;
        if (round >= rounds)
        {
            Debug.Log("END GAME GOOD!");
            die(1);
            return;
        }

        Ask();
    }

    public void Ask()
    {
        hiddenElements = hiddenElementsRnd.getRandom(false);

        for (int i = 0; i < leftMaskShapesSequence.Length; i++)
        {
            leftMaskShapesSequence[i].setRandomCurrentChildIndex();
        }

        if(clonedMask != null)
            Destroy(clonedMask.gameObject);

        // Cloned after the random children are chosen but before any are hidden, so the clone
        // shows the full set.
        clonedMask = Instantiate(leftMask, new Vector3(14, 0, 0), transform.rotation);
        ObjectSequence[] seqs = clonedMask.GetComponentsInChildren<ObjectSequence>();

        ArrayUtils.randomize(ref leftMaskShapesSequence);

        for (int i = 0; i < leftMaskShapesSequence.Length; i++)
        {
            // Hides indices 0 through hiddenElements, one more than the drawn value; the instant
            // DOFade(0, 0) sets the alpha 0 that OnShapeClick tests.
            if (i <= hiddenElements)
            {
                leftMaskShapesSequence[i].CurrentChild.GetComponent<SpriteRenderer>().DOFade(0, 0);
            }
        }

        foreach (ObjectSequence seq in seqs)
        {
            // Handlers go on the current children of a new clone each round, so they do not stack
            // across rounds.
            seq.CurrentChild.GetOrAddComponent<MouseEventSystem>().MouseEvent += OnShapeClick;
        }

        foreach(GameObject go in stars)
        {
            // Turns off children 1 to childCount-2, keeping the first and last child of each star
            // group.
            for(int i = 1; i < go.transform.childCount-1; i++)
            {
                go.transform.GetChild(i).gameObject.SetActive(false);
            }
        }

        // Both masks slide in from off screen to x = ±4.5 over 0.5 s.
        leftMask.transform.DOMoveX(-4.5f, 0.5f).From(new Vector3(-14, 0, 0), true).SetEase(Ease.OutExpo);
        clonedMask.transform.DOMoveX(4.5f, 0.5f).From(new Vector3(14, 0, 0), true).SetEase(Ease.OutExpo);

        foundShapes = new List<GameObject>();
        foundElements = 0;
        RegisterQuestion(false);
        canClick = true;
    }
}

/*
 * Plays one hopscotch round on the squares in SavedComponents. The squares are shuffled,
 * goodStuffs of them get the good child and the rest get the bad one, and each shows a random
 * image. The player highlights squares and presses the check button. A correct set starts a
 * staggered star effect, then bubu hops across the level's children and LevelDone reports cameraX.
 * SelectedCmp is the selection that the click, hover, check and reset code all read, and canClick
 * blocks input until MakeHopscotch has run and again after a correct check.
 */
using DG.Tweening;
using SelbeRio.Common;
using SelbeRio.Events;
using SelbeRio.Visual;
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

public class HopscotchLevel : ObjectSequence
{
    [Header("References")]
    public ObjectSequence bubu;
    public ParticleSystemCleaner starsFX;
    public GameObject checkButton;
    public HopscotchRandom random;

    [Header("General level settings")]
    public int goodStuffs;
    public Color mouseEnterColor;
    public Color selectedColor;
    public float cameraX;

    [Header("Bubu settings")]
    public float jumpForce;
    public float jumptDuration;

    /// <summary>
    /// False until MakeHopscotch finishes, and false again once a correct check starts the cleanup,
    /// so clicks and hovers during the animations are ignored.
    /// </summary>
    private bool canClick;
    /// <summary>
    /// ResetDefault and the hover code skip the squares in this list, so their selected color
    /// survives repaints.
    /// </summary>
    private System.Collections.Generic.List<ObjectSequence> SelectedCmp;
    private SpriteRenderer[] squareRenderers;
    /// <summary>
    /// Y position of the first child square; DoBubuAnimation compares each jump target with it to
    /// choose bubu's scale.
    /// </summary>
    private float defaultY;
    private const int goodChildIndex = 0;
    private const int badChildIndex = 1;

    public event UnityAction<float> LevelDone;
    public event UnityAction<string> OnSquareEnter;
    public event UnityAction OnSquareExit;
    public event UnityAction<bool> OnCheckButtonClick;
    public event UnityAction OnSquareClick;
    public event UnityAction OnBubuJump;

    public void Start()
    {
        // Setup runs only in play mode; outside it, Start wires no events and does not shuffle.
        if (Application.isPlaying)
        {
            foreach (ObjectSequence squareStuff in SavedComponents)
            {
                squareStuff.gameObject.AddComponent<SequenceMouseEvent>().MouseEvent += OnSquareStuffClick;
            }

            squareRenderers = new SpriteRenderer[SavedComponents.Length];

            for (int i = 0; i < SavedComponents.Length; i++)
            {
                squareRenderers[i] = SavedComponents[i].GetComponent<SpriteRenderer>();
            }

            checkButton.GetOrAddComponent<MouseEventSystem>().MouseEvent += DoCheck;
            MouseEventProccessor.Instance.captureMouseMouveEvents = true;

            defaultY = transform.GetChild(0).transform.position.y;
            MakeHopscotch();
        }
    }

    private void DoCheck(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.CLICK && canClick && SelectedCmp.Count > 0)
        {
            // Passes only when every selected square shows the good child and the count equals
            // goodStuffs. With goodStuffs 3, two good squares fail on the count, and three squares
            // with one bad among them fail the All test.
            bool result = SelectedCmp.All(x => x.CurrentChildIndex == goodChildIndex) && SelectedCmp.Count == goodStuffs;

            OnCheckButtonClick?.Invoke(result);

            if (result && !hasUnselectedGoodSquares())
            {
                Debug.Log("Good!");
                StartCoroutine(DoSquareCleanUp());
                canClick = false;
            }
            else
            {
                Debug.Log("Bad!");
                // The list is cleared first, so ResetDefault then repaints every square white with
                // sorting order 1.
                SelectedCmp.Clear();
                ResetDefault();
            }
        }
    }

    private bool hasUnselectedGoodSquares()
    {
        foreach (ObjectSequence squareStuff in SavedComponents)
        {
            if (squareStuff.CurrentChildIndex == goodChildIndex && !SelectedCmp.Contains(squareStuff))
            {
                return true;
            }
        }

        return false;
    }

    private IEnumerator DoSquareCleanUp()
    {
        float iterationDelay = 0.1f;

        // Each step waits i times 0.1 s, so the pauses grow. With four squares they are 0, 0.1,
        // 0.2 and 0.3 s, 0.6 s in total, and each square's child hides only after its own wait.
        for (int i = 0; i < SavedComponents.Length; i++)
        {
            Instantiate(starsFX, SavedComponents[i].transform.position, transform.rotation);
            yield return new WaitForSeconds(i * iterationDelay);
            (SavedComponents[i] as ObjectSequence).CurrentChild.SetActive(false);
        }

        yield return new WaitForEndOfFrame();
        // SelectedCmp is not cleared on success, so only unselected squares are restored and the
        // chosen ones keep selectedColor.
        ResetDefault();
        StartCoroutine(DoBubuAnimation());
    }

    private IEnumerator DoBubuAnimation()
    {
        Transform[] squares = new Transform[SavedComponents.Length];

        // Jump targets follow the level's child order in the hierarchy, not the shuffled
        // SavedComponents order.
        for (int i = 0; i < transform.childCount; i++)
        {
            squares[i] = transform.GetChild(i).transform;
        }

        for (int i = 0; i < squares.Length; i++)
        {
            Vector3 destination = squares[i].transform.position;
            bubu.transform.DOJump(destination, jumpForce, 1, jumptDuration);
            bubu.setCurrentChildIndex(2);

            // A square above the baseline shrinks bubu to 0.75 and one below grows it to 1.25. A
            // square level with the baseline restores scale 1 only if the scale has changed.
            if (destination.y > defaultY)
            {
                bubu.transform.DOScale(.75f, .25f);
            }
            else if (destination.y < defaultY)
            {
                bubu.transform.DOScale(1.25f, .25f);
            }
            else if (bubu.transform.localScale != Vector3.one)
            {
                bubu.transform.DOScale(1f, .25f);
            }

            OnBubuJump?.Invoke();
            // Frame 2 shows for the first quarter second of each jump and frame 0 for the next, so
            // each hop takes 0.5 s before the next one starts.
            yield return new WaitForSeconds(.25f);
            bubu.setCurrentChildIndex(0);
            yield return new WaitForSeconds(.25f);
        }

        yield return new WaitForEndOfFrame();
        LevelDone?.Invoke(cameraX);
    }

    private void OnSquareStuffClick(ObjectSequence target, MouseEventType type)
    {
        if (canClick)
        {
            if (type == MouseEventType.CLICK)
            {
                OnSquareClick?.Invoke();

                SpriteRenderer currentRenderer = target.GetComponent<SpriteRenderer>();
                Color deafultColor = Color.white;

                // Selection is read from the renderer color, so a square counts as selected
                // exactly when it is tinted selectedColor.
                if (currentRenderer.color != selectedColor)
                {
                    SelectedCmp.Add(target);
                    currentRenderer.color = selectedColor;
                    currentRenderer.sortingOrder++;
                }
                else
                {
                    SelectedCmp.Remove(target);
                    currentRenderer.color = deafultColor;
                    currentRenderer.sortingOrder = 1;
                }
            }

            if (type == MouseEventType.ENTER)
            {
                // Passes on the name of the image inside the square's current good or bad child.
                OnSquareEnter?.Invoke(target.CurrentChild.GetComponent<ObjectSequence>().CurrentChild.name);

                if (!SelectedCmp.Contains(target))
                {
                    SpriteRenderer currentRenderer = target.GetComponent<SpriteRenderer>();
                    currentRenderer.color = mouseEnterColor;

                    currentRenderer.sortingOrder++;
                    currentRenderer.color = mouseEnterColor;
                }
            }

            if (type == MouseEventType.EXIT)
            {
                OnSquareExit?.Invoke();

                if (!SelectedCmp.Contains(target))
                {
                    ResetDefault();
                }
            }
        }
    }

    private void ResetDefault()
    {
        Color deafultColor = Color.white;

        foreach (ObjectSequence squareStuff in SavedComponents)
        {
            if (!SelectedCmp.Contains(squareStuff))
            {
                SpriteRenderer currentRenderer = squareStuff.GetComponent<SpriteRenderer>();
                currentRenderer.color = deafultColor;
                currentRenderer.sortingOrder = 1;
            }
        }
    }

    private void MakeHopscotch()
    {
        ArrayUtils.randomize(ref SavedComponents);

        for (int i = 0; i < SavedComponents.Length; i++)
        {
            ObjectSequence squareStuff = SavedComponents[i] as ObjectSequence;
            squareStuff.setCurrentChildIndex(i < goodStuffs ? goodChildIndex : badChildIndex);
            // The nested image sequence gets an index from the matching randomizer, so
            // HopscotchRandom must have built its randomizers before this runs.
            squareStuff.CurrentChild.GetComponent<ObjectSequence>().setCurrentChildIndex(i < goodStuffs ? random.GoodImageRandom.getRandom() : random.BadImageRandom.getRandom());
        }

        SelectedCmp = new System.Collections.Generic.List<ObjectSequence>();
        canClick = true;
    }
}

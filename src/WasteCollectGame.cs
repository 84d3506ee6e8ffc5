/*
 * Spawns waste items of three types at shuffled positions, each with a random image. The player
 * selects items, then clicks a bin in answers. The first selected item fixes selectedType. A bin
 * click succeeds only when its index equals that type and exactly totalCount items of one kind are
 * selected. The items then hop into the bin and are destroyed, and three such rounds win the game.
 * A wrong bin costs a life, and lastTarget stops repeated penalties on the same bin. Stars track
 * selections of the chosen type, and outlines show hover and selection.
 */
using DG.Tweening;
using SelbeRio.Common;
using SelbeRio.Events;
using SelbeRio.GameUtil;
using SelbeRio.Sound;
using SelbeRio.Visual;
using Scripts.InterfaceCaiet3;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class WasteCollectGame : MainGameScript<string>
{
    public AudioClip goodFXClip;
    public AudioClip badFXClip;
    public AudioClip clickFXClip;
    public LifeHUD lifeHud;
    public ParticleSystemCleaner effectFX;
    public ObjectSequence[] stars;
    public Transform[] positions;
    public GameObject[] answers;
    public ObjectSequence wastePrefab;
    public Color selectedColor;
    public Color hoverColor;
    public float jumpPower;
    public float jumpDuration;
    public Ease jumpType = Ease.Linear;
    /// <summary>
    /// Number of items a correct bin needs, and the size of each of the first two spawned groups.
    /// </summary>
    public int totalCount = 8;
    [ReadOnly]
    public int count = 0;
    /// <summary>
    /// Compared against the clicked bin's index in answers; -1 while nothing is selected.
    /// </summary>
    [ReadOnly]
    public int selectedType = -1;
    /// <summary>
    /// Index of the last lit star. It is -1 after ResetStars, so the first matching selection
    /// lights stars[0].
    /// </summary>
    int starIndex = 0;
    int roundIndex = 0;
    List<ObjectSequence> selectedWaste;
    bool canClick = true;

    SoundClip goodFXSoundClip;
    SoundClip badFXSoundClip;
    SoundClip clickFXSoundClip;
    SoundManager sManager;

    /// <summary>
    /// The bin that last drew a penalty. Clicking it again costs nothing until another bin or any
    /// waste item is clicked, which clears it.
    /// </summary>
    GameObject lastTarget;

    public void Start()
    {
        SoundManager.reset();
        goodFXSoundClip = SoundManager.getInstance().addSound(goodFXClip, "SFX");
        badFXSoundClip = SoundManager.getInstance().addSound(badFXClip, "SFX");
        clickFXSoundClip = SoundManager.getInstance().addSound(clickFXClip, "SFX");

        foreach (GameObject answer in answers)
        {
            answer.AddComponent<MouseEventSystem>().MouseEvent += OnAnswerClick;
        }

        MouseEventProccessor.Instance.captureMouseMouveEvents = true;

        ResetStars();
        SpawnWaste();
    }

    void OnAnswerClick(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.CLICK && canClick)
        {
            if(lastTarget != target)
            {
                Debug.Log("Clear last target");
                lastTarget = null;
            }

            if (System.Array.IndexOf(answers, target) == selectedType)
            {
                // selectedType leaves -1 only when an item is selected, so the list has a first
                // entry here.
                int firstValue = (int)selectedWaste[0].CurrentChildIndex;
                // Every item must share the first item's child index, and the count must equal
                // totalCount. With totalCount 8, eight type-1 items pass, while seven items fail,
                // and so do eight with one type-0 item among them.
                bool result = selectedWaste.All(temp => temp.CurrentChildIndex == firstValue) && selectedWaste.Count == totalCount;

                if (result)
                {
                    count = 0;
                    Debug.Log("Good!");
                    goodFXSoundClip.Play();

                    canClick = false;
                    roundIndex++;
                    lastTarget = null;

                    for (int i = 0; i < selectedWaste.Count; i++)
                    {
                        // Each callback needs its own index. Delays grow by 0.1 s per item and
                        // every jump lasts jumpDuration, so the item whose copy equals the last
                        // index lands last and closes the round.
                        int copy = i;
                        GameObject waste = selectedWaste[i].gameObject;

                        waste.transform.DOScale(.25f, jumpDuration);
                        waste.transform.transform.DOJump(target.transform.GetChild(0).position, jumpPower, 1, jumpDuration).SetDelay(copy * .1f).SetEase(jumpType).OnComplete
                            (
                                delegate
                                {
                                    waste.transform.DOKill();
                                    Instantiate(effectFX, target.transform.GetChild(0).position, Quaternion.identity);
                                    Destroy(waste);

                                    if (copy == selectedWaste.Count - 1)
                                    {
                                        selectedWaste.Clear();

                                        // Three successful rounds win the game. Otherwise input
                                        // reopens only after the final item has landed.
                                        if (roundIndex >= 3)
                                        {
                                            Debug.Log("END GAME GOOD!");
                                           
                                            die(1);

                                        }
                                        else
                                        {
                                            canClick = true;
                                        }
                                    }
                                }
                            );
                    }

                    // Reset at once, while the items are still flying; canClick keeps input locked
                    // until the last callback runs.
                    selectedType = -1;
                    ResetStars();
                }
                else if (selectedWaste.Count > 0 && lastTarget == null)
                {
                    // With no lifeHud, no life is checked and only the bad sound plays. If
                    // decreaseLifes returns zero or less, the game ends as lost.
                    if (lifeHud != null && lifeHud.decreaseLifes() <= 0)
                    {
                        Debug.Log("END GAME BAD!");
                        die(0);
                        return;
                    }

                    badFXSoundClip.Play();
                    Debug.Log("Bad!");
                    lastTarget = target;
                }
            }
            else if (selectedWaste.Count > 0 && lastTarget == null)
            {
                // Reached when the clicked bin is not the selected type while items are selected,
                // which is also a penalty.
                if (lifeHud != null && lifeHud.decreaseLifes() <= 0)
                {
                    Debug.Log("END GAME BAD!");
                    die(0);
                    return;
                }

                badFXSoundClip.Play();
                Debug.Log("Bad!");
                lastTarget = target;
            }
        }
    }

    void DisplayStars(int index)
    {
        stars[starIndex].setCurrentChildIndex(index);
    }

    void ResetStars()
    {
        foreach (ObjectSequence star in stars)
        {
            star.setCurrentChildIndex(0);
        }

        starIndex = -1;
    }

    void SpawnWaste()
    {
        // index is the type being spawned and count how many of it exist so far. This local count
        // hides the field of the same name.
        int index = 0;
        int count = 0;

        // With totalCount 8 and 20 positions, the first 8 shuffled spots get type 0, the next 8
        // type 1 and the last 4 type 2.
        ArrayUtils.randomize(ref positions);

        for (int i = 0; i < positions.Length; i++)
        {
            ObjectSequence waste = Instantiate(wastePrefab, positions[i].position, transform.rotation);

            if (index == 0)
            {
                waste.setCurrentChildIndex(0);
                count++;

                if (count >= totalCount)
                {
                    count = 0;
                    index++;
                }
            }
            else if (index == 1)
            {
                waste.setCurrentChildIndex(1);
                count++;

                if (count >= totalCount)
                {
                    index++;
                }
            }
            else
            {
                waste.setCurrentChildIndex(2);
            }

            // The image is picked at random within the type, and only that chosen image child
            // listens for clicks.
            ObjectSequence secondObjSeq = waste.CurrentChild.GetComponent<ObjectSequence>();
            secondObjSeq.setRandomCurrentChildIndex();
            secondObjSeq.CurrentChild.AddComponent<MouseEventSystem>().MouseEvent += OnWasteClick;
        }

        selectedWaste = new List<ObjectSequence>();
    }

    void OnWasteClick(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.CLICK && canClick)
        {
            // The handlers sit on the image, two levels below the waste item: waste, then type
            // child, then image.
            ObjectSequence waste = target.transform.parent.parent.GetComponent<ObjectSequence>();
            ObjectSequence[] wasteTypes = waste.GetComponentsInChildren<ObjectSequence>(true);
            ObjectSequence wasteCurrentChild = waste.CurrentChild.GetComponent<ObjectSequence>();

            // GetComponentsInChildren lists the waste's own sequence first, so subtracting one
            // gives the type child's position among the nested sequences.
            int wasteType = System.Array.IndexOf(wasteTypes, wasteCurrentChild) - 1;

            clickFXSoundClip.Play();
            lastTarget = null;

            if (selectedType == -1)
            {
                selectedType = wasteType;
            }

            if (!selectedWaste.Contains(waste))
            {
                selectedWaste.Add(waste);
                DisplayOutline(true, true, waste);

                if (wasteType == selectedType)
                {
                    // Only items of the selected type light a star, and starIndex is capped at
                    // totalCount.
                    starIndex++;

                    if (starIndex > totalCount) { starIndex = totalCount; }

                    DisplayStars(1);
                }

                count++;
            }
            else
            {
                selectedWaste.Remove(waste);
                DisplayOutline(true, false, waste);

                if (wasteType == selectedType)
                {
                    // After clamping, the star at starIndex goes dark and the index steps back, so
                    // the next matching selection relights it.
                    if (starIndex < 0) { starIndex = 0; }
                    DisplayStars(0);
                    starIndex--;
                }

                if (selectedWaste.Count == 0)
                {
                    selectedType = -1;
                }

                count--;

                if (count < 0) { count = 0; }
            }
        }

        if (type == MouseEventType.ENTER)
        {
            ObjectSequence waste = target.transform.parent.parent.GetComponent<ObjectSequence>();

            if (!selectedWaste.Contains(waste))
            {
                DisplayOutline(true, false, waste);
            }
        }

        if (type == MouseEventType.EXIT)
        {
            ObjectSequence waste = target.transform.parent.parent.GetComponent<ObjectSequence>();

            if (!selectedWaste.Contains(waste))
            {
                DisplayOutline(false, false, waste);
            }
        }
    }

    void DisplayOutline(bool show, bool isSelectAction, ObjectSequence target)
    {
        // Child 3 holds the outline sequence. It is set to the item's type and image indices so
        // the outline follows the shown image.
        ObjectSequence currentOutliner = target.transform.GetChild(3).GetComponent<ObjectSequence>();
        currentOutliner.setCurrentChildIndex(target.CurrentChildIndex);

        ObjectSequence currentOutlinerSO = currentOutliner.CurrentChild.GetComponent<ObjectSequence>();
        int childIndex = (int)target.CurrentChild.GetComponent<ObjectSequence>().CurrentChildIndex;
        currentOutlinerSO.setCurrentChildIndex(childIndex);

        SpriteRenderer currentOurteliner = currentOutlinerSO.CurrentChild.GetComponent<SpriteRenderer>();
        SpriteRenderer currentImage = target.CurrentChild.GetComponent<ObjectSequence>().CurrentChild.GetComponent<SpriteRenderer>();

        // Selected items draw the image at order 1 over the outline at 0. Hover draws the image at
        // 0 over the outline at -1.
        if (isSelectAction)
        {
            currentImage.sortingOrder = 1;
            currentOurteliner.sortingOrder = 0;
        }
        else
        {
            currentImage.sortingOrder = 0;
            currentOurteliner.sortingOrder = -1;
        }

        currentOurteliner.color = isSelectAction ? selectedColor : hoverColor;
        currentOutliner.gameObject.SetActive(show);
    }
}

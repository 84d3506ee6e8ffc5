/*
 * Coordinates a candy-swapping puzzle spread over several CandySequenceRow objects. Rows report
 * selected candies, and the first pick is stored. A second pick triggers a swap when it is an
 * adjacent position in the same row, or when both candies sit at position 2 in rows whose rowIndex
 * differs by one. SwapElements rewrites the rows' element arrays, reparents and reorders the
 * transforms, and starts each candy's switch animation. After a row reports a finished switch,
 * Update checks whether every row holds only one candy kind. If so, it marks all rows dead and
 * raises OnGameDone once.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.Events;
using SelbeRio.GameUtil;
using SelbeRio.Sound;

public class CandyRowController : MonoBehaviour {

    public AudioClip clickFXClip;
    public AudioClip swapFXClip;
    public AudioClip badSwapFXClip;

    public event UnityAction OnGameDone;

    public CandySequenceRow[] rows;

    public CandySequence firstCandy, secondCandy;

    bool done = false;

    SoundManager sManager;
    SoundClip clickFXSoundclip;
    SoundClip swapFXSoundclip;


    public void Start()
    {
        SoundManager.reset();
        sManager = SoundManager.getInstance();
        clickFXSoundclip = sManager.addSound(clickFXClip, "SFX");
        swapFXSoundclip = sManager.addSound(swapFXClip, "SFX");
        foreach (CandySequenceRow csr in rows)
        {
            csr.OnCandySelect += new UnityAction<CandySequence>(CandyRow_OnCandySelect);
            csr.OnElementsSwitchDone += new UnityAction(CandyRow_OnElementsSwitchDone);
        }
    }

    /// <summary>
    /// Set by any row's OnElementsSwitchDone and consumed in the next Update, so checks run only
    /// after a swap completes.
    /// </summary>
    bool checkRows = false;
    private void CandyRow_OnElementsSwitchDone()
    {
        checkRows = true;
    }

    public void Update()
    {
        // Once done is set, no further checks run and OnGameDone cannot fire a second time.
        if (done) //game is done!
            return;

        if (checkRows)
        {
            if (allRowsSorted())
            {
                foreach (CandySequenceRow r in rows)
                    r.gameIsDead = true;
                done = true;

                Debug.Log("GAME DONE!");

                if (OnGameDone != null)
                    OnGameDone();
            }
            else {
                // The flag is cleared only on failure. On success the done flag stops Update
                // instead.
                checkRows = false;
            }
        }
    }

    bool allRowsSorted()
    {
        for (int i = 0; i < rows.Length; i++)
        {
            // Reads the CandySequence components currently under the row, so the check follows the
            // reparented transforms rather than candyRowArray.
            CandySequence[] sequences = rows[i].GetComponentsInChildren<CandySequence>();

            if (!candiesAreEquals(sequences))
                return false;
        }

        return true;
    }

    bool candiesAreEquals(CandySequence[] candies)
    {
        // The first candy's index becomes the reference and each following candy must match it.
        // Indices 2,2,3 pass 2 == 2, then fail on 3 != 2. With zero or one candies the loop never
        // runs and the method returns true.
        uint _correctCandyIndex = uint.MaxValue;

        for (int i = 0; i < candies.Length - 1; i++)
        {
            if (_correctCandyIndex == uint.MaxValue)
                _correctCandyIndex = candies[i].CurrentChildIndex;

            if (candies[i + 1].CurrentChildIndex != _correctCandyIndex)
                return false;
        }

        return true;
    }

    void CandyRow_OnCandySelect(CandySequence candy)
    {
        // The first pick is stored and plays the click sound. Any later pick becomes secondCandy.
        if (firstCandy == null)
        {
            firstCandy = candy;
            clickFXSoundclip.Play();
        }
        else
        {
            secondCandy = candy;
        }

        // Picking the same candy twice cancels the selection. A first pick never matches here
        // because secondCandy is null at that point.
        if (firstCandy == secondCandy)
        {
            firstCandy.Deselect();
            secondCandy.Deselect();
            firstCandy = null;
            secondCandy = null;
            return;
        }

        if (firstCandy != null && secondCandy != null)
        {
            if (firstCandy.atachedRow == secondCandy.atachedRow) //iki candy da ayni satira ait ise
            {
                int _firstCandySeqPos = firstCandy.candyPosition;
                int _secondCandySeqPos = secondCandy.candyPosition;

                // A distance of ±1 means the candies are neighbours. For example, positions 3 and
                // 4 give -1, and the positions are exchanged before the swap.
                int _distance = _firstCandySeqPos - _secondCandySeqPos;
                if (_distance == -1 || _distance == 1)
                {
                    firstCandy.candyPosition = _secondCandySeqPos;
                    secondCandy.candyPosition = _firstCandySeqPos;

                    SwapElements(true);
                }
            }
            else
            { //obur candylardan her ikiside midRow a ait ise
                // A cross-row swap needs rowIndex values that differ by one and both candies at
                // position 2. Their candyPosition values stay the same because both are already 2.
                int _distance = firstCandy.atachedRow.rowIndex - secondCandy.atachedRow.rowIndex;

                if (_distance == -1 || _distance == 1)
                {
                    if (firstCandy.candyPosition == 2 && secondCandy.candyPosition == 2)
                    {
                        SwapElements(false);
                    }
                }
            }

            // Every second pick ends here, so a pair that doesn't qualify simply clears the
            // selection with no swap.
            firstCandy.Deselect();
            secondCandy.Deselect();
            firstCandy = null;
            secondCandy = null;
        }
    }

    void SwapElements(bool sameRow)
    {
        swapFXSoundclip.Play();

        // In the first candy's row array, each slot holding one candy gets the other. For a
        // same-row swap this alone exchanges them. For a cross-row swap only firstCandy's slot
        // changes here.
        for (int i = 0; i < firstCandy.atachedRow.candyRowArray.elements.Length; i++)
        {
            if (firstCandy.atachedRow.candyRowArray.elements[i] == firstCandy)
            {
                firstCandy.atachedRow.candyRowArray.elements[i] = secondCandy;
            }
            else if (firstCandy.atachedRow.candyRowArray.elements[i] == secondCandy)
            {
                firstCandy.atachedRow.candyRowArray.elements[i] = firstCandy;
            }
        }

        if (!sameRow)
        {
            // The cross-row case also puts firstCandy into secondCandy's old slot in the other
            // row's array.
            for (int i = 0; i < secondCandy.atachedRow.candyRowArray.elements.Length; i++)
            {
                if (secondCandy.atachedRow.candyRowArray.elements[i] == secondCandy)
                {
                    secondCandy.atachedRow.candyRowArray.elements[i] = firstCandy;
                }
            }
        }

        // The parent and sibling indices are captured before any reparenting changes them.
        Transform fcParent = firstCandy.transform.parent;
        int fcSiblingIndex = firstCandy.transform.GetSiblingIndex();
        int scSiblingIndex = secondCandy.transform.GetSiblingIndex();

        Vector3 mPoint = Vector3.zero;

        // mPoint stays zero for same-row swaps. When the first row is the mid row, its
        // midPoints[0] is used if the second candy is higher and midPoints[1] otherwise. When the
        // second row is the mid row, the first row's midPoints[0] is used, and in any other case
        // the second row's midPoints[0].
        if (!sameRow)
        {
            if (firstCandy.atachedRow.isMidRow)
            {
                if (secondCandy.transform.position.y > firstCandy.transform.position.y)
                    mPoint = firstCandy.atachedRow.midPoints[0].position;
                else
                    mPoint = firstCandy.atachedRow.midPoints[1].position;
            }
            else
            {
                if (secondCandy.atachedRow.isMidRow)
                    mPoint = firstCandy.atachedRow.midPoints[0].position;
                else
                    mPoint = secondCandy.atachedRow.midPoints[0].position;
            }

            // The candies exchange parents. SetSiblingIndex below then moves each one into the
            // other's recorded slot.
            firstCandy.transform.SetParent(secondCandy.transform.parent);
            firstCandy.transform.SetAsLastSibling();
            secondCandy.transform.SetParent(fcParent);
            secondCandy.transform.SetAsLastSibling();
        }

        firstCandy.transform.SetSiblingIndex(scSiblingIndex);
        secondCandy.transform.SetSiblingIndex(fcSiblingIndex);


        // Each candy is given the other's transform and the shared mPoint, after the hierarchy has
        // already been exchanged.
        firstCandy.SwitchPosition(secondCandy.transform,mPoint);
        secondCandy.SwitchPosition(firstCandy.transform,mPoint);

    }
}

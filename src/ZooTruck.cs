/*
 * Drives the truck for ZooCountGame. MoveIn slides it in, raises OnTruckArrived and opens the
 * front mask, and only then do canClick and GameIsReady let play begin. MoveOut closes input and
 * slides the truck back before raising OnTruckReturned. Two buttons step the lower number between
 * 0 and 6, raising OnNumberValueChanged before each step, and GetResult adds the upper and lower
 * numbers parsed from their child names.
 */
using System;
using DG.Tweening;
using SelbeRio.Events;
using SelbeRio.GameUtil;
using SelbeRio.Visual;
using UnityEngine;
using UnityEngine.Events;

public class ZooTruck : MonoBehaviour
{
    [Header("References")] public GameObject[] buttons;
    public Transform frontMask;
    public ObjectSequence upCageNumber;
    public ObjectSequence bottomCageNumber;
    public ObjectSequence truckNumber;
    public ObjectSequence truckAnimalSequence;

    [Header("Settings")] public float X;
    public float start_X;
    public float speed;
    public float mask_X;
    public float mask_start_X;
    public const int number = 6;
    public Ease moveInType = Ease.Linear;
    public Ease moveOutType = Ease.Linear;
    public bool canClick;
    public event UnityAction OnTruckArrived;
    public event UnityAction OnTruckReturned;
    public event UnityAction GameIsReady;
    public event UnityAction<int> OnNumberValueChanged;

    const int max = 6;
    const int min = 0;
    public int dir { get; private set; }
    /// <summary>
    /// Picks the truck's animal in MoveIn. ZooCountGame reads its last block so the cage animals
    /// match that animal.
    /// </summary>
    private Randomizer animalRandom;
    public Randomizer AnimalRandom
    {
        get { return animalRandom; }
        set { animalRandom = value; }
    }

    public void Awake()
    {
        truckNumber.setCurrentChildIndex(6);
        foreach (GameObject button in buttons)
        {
            button.GetOrAddComponent<MouseEventSystem>().MouseEvent += OnButtonsClick;
        }

        AnimalRandom = new Randomizer(truckAnimalSequence.children);

        MoveIn();
    }

    public int GetResult()
    {
        return int.Parse(upCageNumber.CurrentChild.name) + int.Parse(bottomCageNumber.CurrentChild.name);
    }

    public void ShowMask()
    {
        frontMask.DOLocalMoveX(mask_start_X, 1.5f).SetEase(Ease.OutExpo).SetDelay(1f);
    }

    public void HideMask()
    {
        frontMask.DOLocalMoveX(mask_X, 1.5f).SetEase(Ease.OutExpo).OnComplete(() =>
        {
            canClick = true;
            if (GameIsReady == null)
            {
                return;
            }

            GameIsReady();
        });
    }

    public void MoveIn()
    {
        dir = 1;
        // speed is passed as the tween duration. On arrival, OnTruckArrived fires first, then
        // HideMask, whose completion enables clicks.
        transform.DOMoveX(X, speed).SetEase(moveInType).SetDelay(0.5f).OnComplete(() =>
        {
            if (OnTruckArrived != null)
            {
                OnTruckArrived();
            }

            HideMask();
        });

        // Each arrival resets the lower number to 0, so only the up button is shown.
        buttons[1].SetActive(false);
        buttons[0].SetActive(true);

        bottomCageNumber.setCurrentChildIndex(0);
        truckAnimalSequence.setCurrentChildIndex(AnimalRandom.getRandom());
    }

    public void MoveOut()
    {
        canClick = false;
        dir = -1;

        transform.DOMoveX(start_X, speed).SetEase(moveOutType).OnComplete(() =>
        {
            if (OnTruckReturned == null)
            {
                return;
            }

            OnTruckReturned();
        });
    }

    void OnButtonsClick(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.CLICK && canClick)
        {
            int target_index = Array.IndexOf(buttons, target);

            bool isUp = target_index == 0;

            if (isUp)
            {
                // Limits are checked on the child's name, but steps move the index, so the child
                // at index i must be named i.
                if (int.Parse(bottomCageNumber.CurrentChild.name) != max)
                {
                    if (OnNumberValueChanged != null)
                    {
                        OnNumberValueChanged(1);
                    }

                    bottomCageNumber.setCurrentChildIndex(bottomCageNumber.CurrentChildIndex + 1);
                }
            }
            else
            {
                if (int.Parse(bottomCageNumber.CurrentChild.name) != min)
                {
                    if (OnNumberValueChanged != null)
                    {
                        OnNumberValueChanged(-1);
                    }

                    bottomCageNumber.setCurrentChildIndex(bottomCageNumber.CurrentChildIndex - 1);
                }
            }

            // For example, from 5, pressing up raises the event, moves to 6, hides the up button
            // and shows the down one; at 0 the down button hides.
            buttons[0].SetActive(int.Parse(bottomCageNumber.CurrentChild.name) < max);
            buttons[1].SetActive(int.Parse(bottomCageNumber.CurrentChild.name) >= 1);
        }
    }
}

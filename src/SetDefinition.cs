/*
 * Runs one set of place questions over the ClickableShape children. Execute gives each shape a
 * name from placeNameArray by position, subscribes to it, runs its effect with side 0, builds a
 * randomizer over the names and asks. Ask draws a name, draws again past names AskedQuestions
 * already holds, and records and announces new ones through OnAsk. A wrong click adds that shape's
 * index as a block. A right click waits for the Bear to stop moving or resetting, then asks again
 * or runs every active shape's effect with side 1 and raises OnSetComplete once none is in
 * transition.
 */
using SelbeRio.GameUtil;
using System;
using System.Collections;
using UnityEngine;

public class SetDefinition : MonoBehaviour
{
    [Header("References")]
    public AudioClip[] setSounds;
    [SerializeField, ReadOnly]
    private ClickableShape[] clickableShapes;

    [SerializeField]
    private string[] placeNameArray;

    private Randomizer goodPlaceRandomizer;
    public Randomizer GoodPlaceRandomizer { get => goodPlaceRandomizer; private set => goodPlaceRandomizer = value; }

    [SerializeField]
    private int asksPerSet = 2;
    private int asked = 0;
    public Action<int> OnAsk;
    public Action OnSetComplete;
    public Action<bool> OnShapeClick;
    public Action CorrectShapeEvent;
    public bool canClick;
    private string askedString = string.Empty;
    public int currentAskedPlace;

    public void Execute()
    {
        clickableShapes = GetComponentsInChildren<ClickableShape>();

        if (placeNameArray.Length == 0)
        {
            throw new Exception("Pleace define placeNameArray");
        }

        int index = 0;
        foreach (ClickableShape shape in clickableShapes)
        {
            // Names are taken by shape order, so there must be at least as many names as shapes;
            // only an empty array is checked above.
            shape.AssignInfo(placeNameArray[index]);
            index++;

            shape.OnShapeClickAction += ShapeClicked;
            shape.OnCorrectShapeClicked += CorrectShapeClickEvent;
            shape.DoFxIntegration(side: 0.0f);
        }

        GoodPlaceRandomizer = new Randomizer(placeNameArray);
        Ask();
    }

    private void CorrectShapeClickEvent()
    {
        CorrectShapeEvent?.Invoke();
    }

    private void Ask()
    {
        int index = GoodPlaceRandomizer.getRandom();
        // currentAskedPlace is read back from the randomizer, while the asked name uses the
        // returned index.
        currentAskedPlace = GoodPlaceRandomizer.randomRule.getLastBlock();
        askedString = placeNameArray[index];

        bool canAsk = true;

        // An already asked name triggers a fresh draw through recursion; when no numbers remain,
        // the set is finished instead.
        if (AskedQuestions.Instance.AlsoAsked(askedString))
        {
            canAsk = false;

            if (GoodPlaceRandomizer.randomRule.hasNumbersLeft())
            {
                Ask();
            }
            else
            {
                StartCoroutine(LoadAsync());
            }
        }

        if (canAsk)
        {
            Debug.Log("Question: " + askedString);
            AskedQuestions.Instance.AddString(askedString);
            OnAsk?.Invoke(index);
            // Only announced questions count toward asksPerSet.
            asked++;
        }
        // Input capture is switched on along every path, including the repeat draw.
        SelbeRio.Events.MouseEventProccessor.Instance.captureEvents = true;
    }

    private IEnumerator LoadAsync()
    {
        foreach (ClickableShape shape in clickableShapes)
        {
            if (shape.gameObject.activeSelf)
            {
                shape.DoFxIntegration(side: 1.0f);
            }
        }

        while (!canLoadNewQ())
            yield return null;

        yield return new WaitForEndOfFrame();

        OnSetComplete?.Invoke();
    }

    private void ShapeClicked(ClickableShape shape)
    {
        if (canClick)
            StartCoroutine(ExecuteCoroutine(shape));
    }

    private IEnumerator ExecuteCoroutine(ClickableShape shape)
    {
        bool correct = askedString.Equals(shape.ShapePlaceString);
        shape.HandleResult(correct);

        OnShapeClick?.Invoke(correct);

        if (!correct)
        {
            int index = System.Array.IndexOf(clickableShapes, shape);
            // The shape's position in clickableShapes is also its name's position in
            // placeNameArray, because Execute assigned them in the same order.
            GoodPlaceRandomizer.randomRule.addBlock(index);
        }
        else
        {
            // Input stays off while waiting and comes back only when Ask runs again.
            SelbeRio.Events.MouseEventProccessor.Instance.captureEvents = false;
            yield return new WaitForEndOfFrame();

            while (Bear.Instance.bearState == Bear.BearState.MOVING || Bear.Instance.bearState == Bear.BearState.RESSETING)
            {
                yield return null;
            }

            // With asksPerSet 2, Execute's Ask makes asked 1, the first right answer asks again,
            // and the second right answer, with asked at 2, ends the set.
            if (asked < asksPerSet && GoodPlaceRandomizer.randomRule.hasNumbersLeft())
            {
                Ask();
            }
            else
            {
                foreach (ClickableShape otherShape in clickableShapes)
                {
                    if (otherShape.gameObject.activeSelf)
                    {
                        otherShape.DoFxIntegration(side: 1.0f);
                    }
                }

                // OnSetComplete waits until no shape is in transition.
                while (!canLoadNewQ())
                    yield return null;

                yield return new WaitForEndOfFrame();

                OnSetComplete?.Invoke();

            }
        }
    }

    private bool canLoadNewQ()
    {
        foreach (ClickableShape shape in clickableShapes)
        {
            if (shape.InTransition)
                return false;
        }
        return true;
    }
}

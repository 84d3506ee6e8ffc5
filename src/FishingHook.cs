/*
 * Controls the fishing hook. A mouse click spawns a short-lived wave at the click point. If the
 * hook is idle, the click also moves the hook horizontally to that point and tweens it to up_Y and
 * back to bottom_Y. When hookHead's trigger touches a collider tagged Fish, the fish's letter
 * index decides the result: index 0 attaches the fish and reels it up before reporting success.
 * Any other index destroys the fish, reports failure, and blocks clicks until the hook has risen.
 * Sound cues go out as names through HookEvent. isMoving, fish_caught and blockFishing keep casts
 * and catches from overlapping.
 */
using UnityEngine;
using SelbeRio.Common;
using SelbeRio.Events;
using DG.Tweening;
using UnityEngine.Events;

/// <summary>
/// Hook class for fish pooling game
/// </summary>
public class FishingHook : MonoBehaviour
{
    [Header("Hook references")]
    public GameObject waveObject;
    public GameObject hookHead;

    [Header("Settings")]
    public float bottom_Y;
    public float up_Y;
    public float hookMuveDuration;
    public bool blockFishing = false;

    private GameObject spawnedWave;
    private bool isMoving = false;
    private bool fish_caught = false;

    //Unity events
    public event UnityAction<bool,Fish> OnFishFished; //(good/bad fish, fish script)

    public event UnityAction<string> HookEvent; //(event name)

    public void Start()
    {
        hookHead.AddComponent<ColliderEventSystem>().TriggerEntered += new ColliderEventSystem.ColliderDelegate(OnFishTriggered);

    }

    public void Update()
    {
        if (blockFishing)
            return;

        if (Input.GetMouseButtonDown(0))
        {
            //Events
            if (HookEvent != null)
                HookEvent("clickFXSoundclip");

            // The click is converted to world space with OBNORIXCam's camera, and z is fixed at 1
            // for the wave.
            Vector2 mousePos = OBNORIXCam.Instance.attachedCamera.ScreenToWorldPoint(Input.mousePosition);
            Vector3 _lastMousPos = new Vector3(mousePos.x, mousePos.y, 1);
            spawnedWave = Instantiate(waveObject, _lastMousPos, Quaternion.identity);
            Destroy(spawnedWave.gameObject, 0.26f);
            // A click during a cast still shows the wave but does not start another cast.
            if (!isMoving)
            {
                transform.position = new Vector3(_lastMousPos.x, transform.position.y);

                isMoving = true;
                MoveHook();
            }
        }
    }

    private void OnFishTriggered(ColliderEventSystem eventTarget, Collider2D other)
    {
        if (blockFishing)
            return;
        if (other.tag == "Fish" && !fish_caught)
        {
            // The Fish component sits two levels above the collider that entered the trigger.
            Fish _fish = other.transform.parent.parent.GetComponent<Fish>();

            if (_fish.LetterSequence.CurrentChildIndex == 0) //eng harf
            {
                fish_caught = true;
                //Events
                if (HookEvent != null)
                    HookEvent("goodFXSoundclip");

                // The hook's cast tweens and the fish's swim tween are stopped before the fish is
                // attached.
                transform.DOKill();
                _fish.transform.DOKill();

                _fish.transform.parent = hookHead.transform;
                // The hook offset depends on facing: a positive scale uses rightFishHookPositions
                // and any other uses leftFishHookPositions, both indexed by the fish's
                // CurrentChildIndex.
                _fish.transform.localPosition = _fish.getScale() > 0 ? _fish.rightFishHookPositions[_fish.CurrentChildIndex] : _fish.leftFishHookPositions[_fish.CurrentChildIndex];
                // The fish is rotated -90 only when localScale.x is exactly 1, and 90 otherwise.
                _fish.transform.DORotate(new Vector3(0,0,_fish.transform.localScale.x == 1 ? -90 : 90),0.5f).SetEase(Ease.OutExpo);
                
                SpriteRenderer[] _frenderers = _fish.GetComponentsInChildren<SpriteRenderer>();

                // Every sprite in the fish moves up one sorting order.
                foreach (SpriteRenderer fsr in _frenderers)
                    fsr.sortingOrder++;

                // After a 0.5 s delay the hook rises to y 16. When it arrives the fish is
                // destroyed, the hook is freed, success is reported, and catching is enabled
                // again.
                transform.DOMoveY(16, 0.5f, false).SetDelay(0.5f).OnComplete(() =>
                {
                    Destroy(_fish.gameObject);
                    isMoving = false;

                    if (OnFishFished != null)
                        OnFishFished(true, _fish);
                    fish_caught = false;
                });
            }
            else {
                // blockFishing makes both Update and this handler return until the hook has risen.
                blockFishing = true; //bad fish animation

                transform.DOKill();
                _fish.transform.DOKill();
                Destroy(_fish.gameObject);

                // Unity destroys objects at the end of the frame, so listeners can still read this
                // fish's transform during the event.
                if (OnFishFished != null)
                    OnFishFished(false, _fish);

                transform.DOMoveY(16, 0.5f, false).SetDelay(0.5f).OnComplete(() =>
                {
                    blockFishing = false;
                    isMoving = false;
                    fish_caught = false;
                });
            }
           
        }
    }

    private void MoveHook()
    {
        // Two tweens make one cast. With a duration of 1, the hook rises during 0 to 1 s, drops
        // during 1 to 2 s, and isMoving clears at 2 s.
        transform.DOMoveY(up_Y, hookMuveDuration);
        transform.DOMoveY(bottom_Y, hookMuveDuration).SetDelay(hookMuveDuration).OnComplete(()=>
        {
            isMoving = false;
        });
    }
}

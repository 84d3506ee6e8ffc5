/*
 * Turns its transform about the z axis to face a point, following the mouse every frame while
 * AutoLook is set, with an optional angle clamp and a timed sleep that suspends all turning.
 */
using UnityEngine;
using System.Collections;

public class MouseLook : MonoBehaviour 
{
    public bool AutoLook = true;
    public bool clamp;
    public float minAngle;
    public float maxAngle;

    private bool _isSleeping;

    private Coroutine sleepRoutine;

    public bool IsSleeping
    {
        get { return _isSleeping; }
    }

    void Awake()
    {
    }

    void Update()
    {
        if (!AutoLook)
            return;

        LookAtCoord(Camera.main.ScreenToWorldPoint(Input.mousePosition));
    }

    public void Sleep(float seconds)
    {
        // A new sleep replaces a running one instead of adding to it.
        if (sleepRoutine != null)
            StopCoroutine(sleepRoutine);
        sleepRoutine = StartCoroutine(doSleep(seconds));
    }

    public void WakeUp()
    {
        if (sleepRoutine != null)
            StopCoroutine(sleepRoutine);

        _isSleeping = false;
    }

    public IEnumerator doSleep(float seconds)
    {
        // Sleeping begins only at the end of the current frame, so a look in that same frame still
        // applies.
        yield return new WaitForEndOfFrame();
        _isSleeping = true;
        yield return new WaitForSeconds(seconds);

        sleepRoutine = null;
        _isSleeping = false;
    }

    public void LookAtObject(GameObject target)
    {
        LookAtCoord(target.transform.position);
    }

    public void LookAtCoord(Vector3 targetCoord)
    {
        if (_isSleeping)
            return;

        Vector3 lookDir = targetCoord - transform.position;
        lookDir.Normalize();

        // The angle is measured from the +x axis using only x and y: a target straight above gives
        // 90 degrees, straight left gives 180.
        float targetAngle = Mathf.Atan2(lookDir.y, lookDir.x) * Mathf.Rad2Deg;
        if (clamp)
            targetAngle = Mathf.Clamp(targetAngle, minAngle, maxAngle);
        transform.rotation = Quaternion.Euler(0.0f, 0.0f, targetAngle);
    }
}

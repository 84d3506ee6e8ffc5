using UnityEngine;
using SelbeRio.Events;
using SelbeRio.Visual;
using SelbeRio.Sound;
using UnityEngine.Events;

/// <summary>
/// Object that will be moving in Zuma game
/// </summary>
public class ZumaObject : ObjectSequence
{
    /// <summary>
    /// Invoked when a clickable object is clicked
    /// </summary>
    public event UnityAction<ZumaObject, ZumaObject> OnObjectClick;

    /// <summary>
    /// Invoked when the clicked objects aren't similar
    /// </summary>
    public event UnityAction<ZumaObject> OnBad;

    /// <summary>
    /// Target that also moves on the path
    /// </summary>
    public Transform target;

    /// <summary>
    /// Speed of the object
    /// </summary>
    public float speed = 0.5f;

    /// <summary>
    /// Indicates that object is moving
    /// </summary>
    public bool isMoving;

    /// <summary>
    /// Distance to set behind a shown point
    /// </summary>
    public float behindTargetDistance;

    /// <summary>
    /// The absolute distanece betwen objects in the path. Positive value
    /// </summary>
    public float minDistance = 1.2f;

    /// <summary>
    /// If this boolean is false, a similar object can be created and replace this object
    /// </summary>
    public bool canClick = false;

    /// <summary>
    /// Unity Function
    /// </summary>
    public void Awake()
    {
        if (Application.isPlaying)
        {
            // set initial position
            target = ZumaPath.instance.pathes[0].pointToObject;
            // set as moving
            isMoving = true;
        }
    }

    // Use this for initialization
    public void Start()
    {
        if (Application.isPlaying)
        {
            // add mouse event path to trigger ZumaObjectClick function
            CurrentChild.AddComponent<MouseEventSystem>().MouseEvent += OnZumaObjectClick;

            // add collider event to object
            CurrentChild.AddComponent<ColliderEventSystem>().TriggerEntered += ZumaObject_TriggerEntered;
        }
    }

    /// <summary>
    /// Inform that the game can be played
    /// </summary>
    private void ZumaObject_TriggerEntered(ColliderEventSystem eventTarget, Collider2D other)
    {
        if (other.tag == "wall")
        {
            canClick = true;
        }
    }

    /// <summary>
    /// Mouse event triggered when object is clicked
    /// </summary>
    /// <param name="type">Should be MOUSE_DOWN type</param>
    private void OnZumaObjectClick(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.MOUSE_DOWN)
        {
            if (canClick && ZumaGameController.instance.spawnedZumaObjects.Count > 2)
            {
                int indexOfFound = ZumaGameController.instance.spawnedZumaObjects.IndexOf(this);

                // if clicked element can be put between others
                if (indexOfFound < ZumaGameController.instance.spawnedZumaObjects.Count - 1)
                {
                    ZumaObject frontObj = null;
                    ZumaObject behindObj = null;

                    if (indexOfFound > 0)
                        frontObj = ZumaGameController.instance.spawnedZumaObjects[indexOfFound - 1];

                    behindObj = ZumaGameController.instance.spawnedZumaObjects[indexOfFound + 1];

                    bool similarObjectFound = false;


                    // check if object near are similar ( front )
                    if (frontObj != null && !similarObjectFound)
                    {
                        if (frontObj.CurrentChildIndex == CurrentChildIndex)
                        {
                            Debug.Log("The object in the front is similar!");
                            similarObjectFound = true;
                            behindObj = frontObj;
                        }
                        else
                        {
                            Debug.Log("Front object is different!");
                        }
                    }

                    // check if object near are similar ( behind )
                    if (behindObj != null && !similarObjectFound)
                    {
                        if (behindObj.CurrentChildIndex == CurrentChildIndex)
                        {
                            Debug.Log("The object in the back is similar!");
                            similarObjectFound = true;
                        }
                        else
                        {
                            Debug.Log("Behind object is different!");
                        }
                    }

                    // if similar objects are found, trigger an event and check ZumaGameController
                    if (similarObjectFound)
                    {
                        canClick = false;
                        behindObj.canClick = false;
                        if (OnObjectClick == null)
                            return;
                        OnObjectClick(this, behindObj);
                    }
                    else
                    {
                        if (OnBad == null)
                            return;
                        OnBad(this);
                    }
                }
            }
        }       
    }

    /// <summary>
    /// Unity function
    /// </summary>
    public void Update()
    {
        if (Application.isPlaying)
        {
            Move();
        }
    }

    /// <summary>
    /// Object Movement
    /// </summary>
    private void Move()
    {
        if (!isMoving)
            return;

        transform.position = Vector2.MoveTowards(transform.position, target.position, speed * Time.deltaTime);

        // if object has reached a point 
        if (Vector2.Distance(transform.position, target.position) < 0.1f)
        {
            // change point
            Transform tr = ZumaPath.instance.FindNextPoint(target);

            // if object has finished the task
            if (tr == null)
            {
                isMoving = false;
                Destroy(this.gameObject);
                Debug.Log("Movement Complete!");
            }
            else target = tr;
        }
    }
}

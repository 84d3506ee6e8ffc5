/*
 * Builds one team-balancing puzzle and reports its outcome through OnMatchDone. CreateTeam fills
 * one side with more players and the other with fewer, and it records the shape of the smaller
 * side as the correct target. Picking that shape reveals the bench. Bench players can then be
 * moved into empty slots of the smaller team, and players from that team can be sent back to the
 * bench. The check button compares how many objects are active under each team's parent. Equal
 * counts report (true, 0) and spawn a splash, whose end later reports (true, 1).
 */
using System;
using SelbeRio.Common;
using SelbeRio.Events;
using SelbeRio.GameUtil;
using SelbeRio.Visual;
using UnityEngine;

public class Soccer_TeamController : MonoBehaviour
{
    #region Inspector propasible
    [Header("Settings")]
    [SerializeField] private int minActivedPlayers = 3;
    [Header("References")]
    [SerializeField] private GameObject checkButton;
    [SerializeField] private ParticleSystemCleaner splashFX;
    #endregion Inspector propasible

    #region Publicite
    public ObjectSequence[] leftTeamPlayers;
    public ObjectSequence[] rightTeamPlayers;
    public ObjectSequence[] sittingPlayers;
    public SpriteRenderer[] clickableShapes;
    #endregion Publicite

    #region Private variables
    [SerializeField]
    [ReadOnly]
    private int maxActivedPlayers;
    /// <summary>
    /// Index into clickableShapes of the side with fewer players, set by CreateTeam.
    /// </summary>
    private int goodTargetIndex = -1;
    /// <summary>
    /// The smaller side's array; its players get the send-to-bench handler.
    /// </summary>
    private ObjectSequence[] incompleteTeamSequence;
    [SerializeField]
    private bool selected = false;
    private bool matchDone = false;
    #endregion Private variables

    #region Private methods

    void Start()
    {
        // Setup object mouse events
        foreach (SpriteRenderer sprite in clickableShapes)
        {
            sprite.gameObject.AddComponent<SelbeRio.Events.SpriteMouseEvent>().MouseEvent += OnTeamShapeClick;
        }

        foreach (var player in sittingPlayers)
        {
            player.gameObject.AddComponent<SequenceMouseEvent>().MouseEvent += OnSittingPlayerClick;
        }

        checkButton.AddComponent<MouseEventSystem>().MouseEvent += OnCheckButtonClick;
        
        // Turned on so the shapes receive ENTER, OVER and EXIT for hover highlighting.
        MouseEventProccessor.Instance.captureMouseMouveEvents = true;
        maxActivedPlayers = leftTeamPlayers.Length;
        CreateTeam();
    }

    void OnCheckButtonClick (GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.DOWN)
        {
            if(matchDone) return;
            // Each team's parent is taken from its first player, and all of its players must share
            // that parent.
            Transform teamA = leftTeamPlayers[0].transform.parent;
            Transform teamB = rightTeamPlayers[0].transform.parent;

            // The counts include the parent and every descendant whose own active flag is set, so
            // both hierarchies must match in structure apart from the players.
            if (activeChildCount(teamA) == activeChildCount(teamB))
            {
                matchDone = true;
                Debug.Log("MATCH DONE!");
                OnMatchDone?.Invoke(true, 0);
                // The splash's completion sends (true, 1); Soccer_TeamMain treats status 0 as a
                // check result and status 1 as the end of the match.
                Instantiate(splashFX, this.transform.position, Quaternion.identity).ParticleSystemDone += Soccer_TeamController_ParticleSystemDone; ;
            }
            else
            {
                OnMatchDone?.Invoke(false, 0);
            }

        }
    }

    void Soccer_TeamController_ParticleSystemDone (ParticleSystemEvent target)
    {
        OnMatchDone?.Invoke(true, 1);
    }

    void OnSittingPlayerClick (ObjectSequence target, MouseEventType type)
    {
        if (type == MouseEventType.DOWN)
        {
            OnPlayerSelect?.Invoke();
            AppendPlayer(target);
        }
    }

    void OnTeamShapeClick (SpriteRenderer target, MouseEventType type)
    {
        if (type == MouseEventType.DOWN)
        {
            if(matchDone) return;

            // A correct pick shows the bench, hides and locks both shapes, and stops hover
            // highlighting.
            if (Array.IndexOf(clickableShapes, target) == goodTargetIndex)
            {
                Debug.Log("Selected good team!");
                OnSideClick?.Invoke(true);
                foreach (var player in sittingPlayers)
                {
                    player.gameObject.SetActive(true);
                }

                foreach (var sprite in clickableShapes)
                {
                    sprite.GetComponent<Collider2D>().enabled = false;
                    sprite.color = Color.clear;
                }
                selected = true;
            }
            else
            {
                #region Temp1
                // A wrong shape is locked so it can cost a life only once.
                target.GetComponent<BoxCollider2D>().enabled = false;
                #endregion Temp1
                OnSideClick?.Invoke(false);

                Debug.Log("Selected bad team! Try hard!");
            }
        }

        // Hover colouring runs for any event type until the right side is picked.
        if (!selected)
        {
            if(type == MouseEventType.ENTER || type == MouseEventType.OVER)
            {
                target.color = Color.white;
            }
    
            if(type == MouseEventType.EXIT)
            {
                target.color = Color.clear;
            }
        }
        
    }

    #region Private methods
    
    void CreateTeam ()
    {
        Randomizer team = new Randomizer (clickableShapes);
        Randomizer teamDimension = new Randomizer (minActivedPlayers, maxActivedPlayers);
        team.getRandom ();
        teamDimension.getRandom ();
        // The smaller side gets between 1 and (chosen dimension - 1) players.
        Randomizer emptyPlayersRandom = new Randomizer (1, teamDimension.randomRule.getLastBlock () - 1);
        // Indices for either side are drawn from leftTeamPlayers' length, so both arrays must be
        // the same length.
        Randomizer badTeam = new Randomizer (leftTeamPlayers);
        emptyPlayersRandom.getRandom ();

        for (int index = 0; index < maxActivedPlayers; index++)
        {
            // Activates indices 0 to the chosen dimension, which is one more player than the
            // dimension. For example, dimension 4 activates indices 0 to 4, five players.
            if(index <= teamDimension.randomRule.getLastBlock ())
            {
                if (team.randomRule.getLastBlock () == 0)
                {
                    leftTeamPlayers[index].gameObject.SetActive(true);
                }
                else
                {
                    rightTeamPlayers[index].gameObject.SetActive(true);
                }
            }
        }

        // For example, with left chosen, dimension 4 and an empty count of 2, left gets five
        // players, right gets two random ones, and goodTargetIndex becomes 1.
        for (int index = 0; index < emptyPlayersRandom.randomRule.getLastBlock (); index++)
        {
            if (team.randomRule.getLastBlock () == 0)
            {
                rightTeamPlayers[badTeam.getRandom ()].gameObject.SetActive(true);
            }
            else
            {
                leftTeamPlayers[badTeam.getRandom ()].gameObject.SetActive(true);
            }
        }

        // The correct shape is the one not chosen for the larger team.
        goodTargetIndex = (team.randomRule.getLastBlock () == 0) ? 1 : 0;
        incompleteTeamSequence = (goodTargetIndex == 0) ? leftTeamPlayers : rightTeamPlayers;

        foreach (var player in incompleteTeamSequence)
        {
            player.gameObject.AddComponent<SequenceMouseEvent> ().MouseEvent += OnTeamPlayerClick;
        }
    }

    void OnTeamPlayerClick (ObjectSequence target, MouseEventType type)
    {
        if (type == MouseEventType.DOWN)
        {
            if(matchDone) return;
            // Picks the first inactive bench slot in array order, without shuffling.
            ObjectSequence inactivePlayer = FoundInactivePlayer (sittingPlayers, false);
            if (inactivePlayer != null)
            {
                inactivePlayer.gameObject.SetActive (true);
                inactivePlayer.setCurrentChildIndex (target.CurrentChildIndex);
                // The sprite index is copied to the bench before the player is hidden, so the look
                // carries over.
                target.gameObject.SetActive (false);
                OnPlayerSelect?.Invoke();
            }
        }
    }

    void AppendPlayer (ObjectSequence player)
    {
        if(matchDone) return;
        // Picks an inactive slot of the smaller team after shuffling; if there is none, the click
        // is ignored.
        ObjectSequence emptyPlayer = FoundInactivePlayer (incompleteTeamSequence);
        if (emptyPlayer == null) return;
        emptyPlayer.startRandom = false;
        emptyPlayer.gameObject.SetActive (true);
        emptyPlayer.setCurrentChildIndex (player.CurrentChildIndex);
        player.gameObject.SetActive (false);
    }

    #endregion Private methods

    #region Public methods

    public int activeChildCount (Transform t)
    {
        int count = 0;

        recursiveAction (t, (Transform child) =>
        {
            count += ((child.gameObject.activeSelf) ? 1 : 0);
        });

        return count;
    }

    /// <summary>
    /// Applies the action to t first and then to each descendant, depth first.
    /// </summary>
    public void recursiveAction (Transform t, Action<Transform> action)
    {
        action (t);

        foreach (Transform child in t)
        {
            recursiveAction (child, action);
        }
    }

    /// <summary>
    /// Returns null when every player is active.
    /// </summary>
    private ObjectSequence FoundInactivePlayer (ObjectSequence[] sequenceArray, bool randomize = true)
    {
        ObjectSequence emptyPlayer = null;

        if (randomize)
        {
            ArrayUtils.randomize (ref sequenceArray);
        }

        foreach (var player in sequenceArray)
        {
            if (!player.gameObject.activeSelf)
            {
                emptyPlayer = player;
                break;
            }
        }
        
        return emptyPlayer;
    }

    #endregion Public methods
    
    #endregion Private methods

    #region Public propasible
    public Action OnPlayerSelect;
    public Action<bool> OnSideClick;
    /// <summary>
    /// The bool is the check result, and the int is 0 for the immediate check and 1 once the splash
    /// ends.
    /// </summary>
    public Action<bool, int> OnMatchDone;

    #endregion Public propasible
}

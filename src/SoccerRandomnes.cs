/*
 * Scene-wide singleton that hands out random numbers from a Randomizer built over min and max.
 * Duplicates found in Awake destroy their own GameObject, and callers can draw, read the last
 * drawn block or reset the rule.
 */
using SelbeRio.GameUtil;
using UnityEngine;

public class SoccerRandomnes : MonoBehaviour
{
    #region Public properties
    public int min;
    public int max;

    /// <summary>
    /// Reads the Randomizer's last block, which is the most recent number drawn.
    /// </summary>
    public int lastBlock
    {
        get{
            return this.teamRandomnes.randomRule.getLastBlock();
        }
    }

    public bool hasNumbersLeft
    {
        get {
            return this.teamRandomnes.randomRule.hasNumbersLeft();
        }
    }
    #endregion Public properties

    #region Private variables
    
    private Randomizer teamRandomnes;
    #endregion Private variables
    
    #region Public Methods
    public int GetRandomNumber ()
    {
        return this.teamRandomnes.getRandom();
    }

    public void ResetRandomnes()
    {
        this.teamRandomnes.randomRule.Reset();
    }
    #endregion Public Methods
    
    #region singleton
    static SoccerRandomnes _instance;

    public static SoccerRandomnes Instance{
        get{
            return _instance;
        }
    }
    #endregion singleton

    #region Unity Callbacks
    public void Awake()
    {
        
        // The first instance to wake keeps the static slot, and later ones destroy themselves.
        if(_instance != null && _instance != this)
        {
            Destroy(this.gameObject);
        }else{
            _instance = this;
        }

        // min and max are read only here, so set them before Awake.
        this.teamRandomnes = new Randomizer (min, max);
    }
    #endregion Unity Callbacks
}

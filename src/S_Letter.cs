/*
 * Holds the letter attached to a reference element, which S_ElementSpawner reads through
 * AtachedLetter.
 */
using UnityEngine;

public class S_Letter : MonoBehaviour
{

    public string _atachedLetter;

    public string AtachedLetter
    {
        get { return _atachedLetter; }
        private set { _atachedLetter = value; }
    }
}

/*
 * Marks a serialized field as shown but not editable in the Inspector (an editor drawer does the
 * greying out); it changes nothing at run time.
 */
using UnityEngine;

public class ReadOnlyAttribute : PropertyAttribute
{
}

/*
 * Shows one of two marker objects: index 1 for games, and index 0 for lessons and any other type.
 * The indicators array therefore needs at least two entries.
 */
using UnityEngine;
using SelbeRio.Interface.CapitolInterface;

namespace SelbeRio.Interface.CapitolInterface
{
public class InterfaceIndicator : Indicator
{
    public GameObject[] indicators;

    public override void UpdateIndicator(Element interfaceElement)
    {
       if(interfaceElement.type == CapElementType.GAME)
        {
            indicators[0].SetActive(false);
            indicators[1].SetActive(true);
        }
       else
        {
            indicators[1].SetActive(false);
            indicators[0].SetActive(true);
        }
    }
}
}

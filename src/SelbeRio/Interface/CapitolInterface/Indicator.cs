/*
 * Base for the selection marker; subclasses restyle it for the selected element.
 */
using UnityEngine;

namespace SelbeRio.Interface.CapitolInterface
{
    public abstract class Indicator : MonoBehaviour
    {
        public abstract void UpdateIndicator(Element interfaceElement);
    }
}

/*
 * An element of the chapter screen, or the virtual one an action parses to: a type and a number.
 */
namespace SelbeRio.Interface.CapitolInterface
{
    public interface IElement
    {
        CapElementType getElementType();

        int getElementID();

        bool isSameElementMetadata(IElement b);
    }
}

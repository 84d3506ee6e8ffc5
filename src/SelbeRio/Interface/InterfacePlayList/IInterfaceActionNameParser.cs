/*
 * Maps a play-list action to the chapter screen element it stands for.
 */
using SelbeRio.Interface.CapitolInterface;

namespace SelbeRio.Interface.InterfacePlayList
{
    public interface IInterfaceActionNameParser
    {
        IElement parse(InterfaceAction action);
    }
}

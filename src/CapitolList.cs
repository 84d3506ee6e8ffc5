/*
 * Holds InterfaceAction entries. Clone builds a list of the same length filled with new actions
 * that copy type, target and subType.
 */
using System;
using SelbeRio.Common;
using SelbeRio.Interface.InterfacePlayList;

[Serializable]
public class CapitolList : SelbeRio.Common.MultiDimensionalArray<SelbeRio.Interface.InterfacePlayList.InterfaceAction>
{
    public CapitolList(int size)
        : base(size)
    { }
    
    public CapitolList Clone()
    {
        CapitolList cl = new CapitolList(this.elements.Length);
        for(int i = 0; i < elements.Length; i++)
        {
            // Every slot must hold an action, because reading the fields of a null entry throws.
            InterfaceAction ac = elements[i];
            cl.elements[i] = new InterfaceAction(ac.type, ac.target, ac.subType);
        }
        return cl;
    }


}

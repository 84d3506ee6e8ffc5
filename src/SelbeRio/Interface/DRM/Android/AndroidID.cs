/*
 * AndroidID supplies IDProvider, through IPlatformID, with the A_ID auth type and a getID result
 * that is an empty string.
 */
using UnityEngine;

using SelbeRio.Interface.DRM.Helpers;
using SelbeRio.Data;

namespace SelbeRio.Interface.DRM.Android
{
    public class AndroidID : IPlatformID
    {
        public CodeAuthType getAuthType()
        {
            return CodeAuthType.A_ID;
        }
        public string getID()
        {
            string aID = string.Empty;
            return aID;
        }
    }
}

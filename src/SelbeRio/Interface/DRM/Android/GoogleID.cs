/*
 * GoogleID implements IPlatformID with the G_ID auth type, and its getID returns an empty string.
 * A private helper reads the names of the device's Google accounts through Unity's JNI bridge.
 */
using UnityEngine;

using SelbeRio.Interface.DRM.Helpers;
using SelbeRio.Data;

namespace SelbeRio.Interface.DRM.Android
{
    public class GoogleID : IPlatformID
    {
        public CodeAuthType getAuthType()
        {
            return CodeAuthType.G_ID;
        }
        public string getID()
        {
            string gID = string.Empty;
            return gID;
        }

        /// <summary>
        /// Gets the current Unity activity, asks AccountManager.get for that activity's manager,
        /// and requests accounts of type "com.google". It converts the Java array to managed
        /// objects and copies each account's name field. Zero accounts give an empty array.
        /// </summary>
        private string[] getAndroidEmailAccounts()
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            AndroidJavaClass accountManagerWrapper = new AndroidJavaClass("android.accounts.AccountManager");

            AndroidJavaObject accountManager = accountManagerWrapper.CallStatic<AndroidJavaObject>("get", jo);
            AndroidJavaObject allAccounts = accountManager.Call<AndroidJavaObject>("getAccountsByType", "com.google");
            AndroidJavaObject[] accounts = AndroidJNIHelper.ConvertFromJNIArray<AndroidJavaObject[]>(allAccounts.GetRawObject());
            string[] emails = new string[accounts.Length];

            for(int i=0;i<emails.Length;i++)
            {
                emails[i] = accounts[i].Get<string>("name");
            }

            return emails;
        }
    }
}

/*
 * CodeDRM is a DRMBackEnd that re-checks a stored activation with the server. QueryPurchaseStatus
 * loads the saved CodeDRMState, refreshes its auth code and type from IDProvider, signs the
 * request fields with HMAC-SHA512 keyed by the saved key, and starts a check request.
 * Loader_LoadComplete turns the reply into PurchaseStatusUpdated(bool). An activated reply stores
 * a fresh state with the current timestamp. ACTIVATION_FAIL_LT_A_ID starts an upgradeToHigherOrder
 * request that returns through the same callback. A network error passes only if the last valid
 * activation is at most 14 days old.
 */
using System;
using System.Collections.Generic;
using System.Text;

using SelbeRio.Interface.DRM.Helpers;
using UnityEngine;
using SelbeRio.Data;

namespace SelbeRio.Interface.DRM
{
    public class CodeDRM : DRMBackEnd
    {
        string packageName;
        MonoBehaviour loaderHelper;
        IPlatformID[] iders;

        public CodeDRM(MonoBehaviour loaderHelper)
        {
            settings = SettingsFactory.Settings;
            packageName = ProductConfig.getInstance().PACKAGE_NAME;
            this.loaderHelper = loaderHelper;

            storage = new CodeDRMStorage();
        }

        public override event UnityEngine.Events.UnityAction<bool> SuportStatusUpdated;
        public override event UnityEngine.Events.UnityAction<bool> PurchaseStatusUpdated;

        CodeDRMStorage storage;

        SelbeRio.Data.ISettings settings;

        Dictionary<HTTPLoader, Activator.ActivationRequest> requests = new Dictionary<HTTPLoader, Activator.ActivationRequest>();

        /// <summary>
        /// Sets the inherited supported flag from createIDers; QuerySupport later reports that
        /// value.
        /// </summary>
        public override void Initialize()
        {
            supported = IDProvider.getInstance().createIDers();
        }


        public override void QueryPurchaseStatus()
        {
            // A stored auth type of NONE reports not purchased without contacting the server.
            if (storage.getState().authType == CodeAuthType.NONE)
            {
                if (PurchaseStatusUpdated != null)
                {
                    PurchaseStatusUpdated(false);
                }
                return;
            }

            CodeDRMState savedIDs = storage.getState();
            string foundID = string.Empty;

            try
            {
                // If looking up the ID for the saved type throws, the result is reported as not
                // purchased.
                foundID = IDProvider.getInstance().getID(savedIDs.authType);
            }
            catch
            {
                if (PurchaseStatusUpdated != null)
                {
                    PurchaseStatusUpdated(false);
                }

                return;
            }

            //never assume that the ID is stable :\
            if (foundID != savedIDs.authCode)
            {
                // The fresh ID is saved, so both the signature and later checks use the current
                // value.
                savedIDs.authCode = foundID;
                storage.setState(savedIDs);
            }

            // When the device's highest-order type differs from the saved one, the state switches
            // to that type and its ID before the request is signed.
            if (savedIDs.authType != IDProvider.getInstance().getHighestOrderType())
            {
                savedIDs.authCode = IDProvider.getInstance().getHighestOrderID();
                savedIDs.authType = IDProvider.getInstance().getHighestOrderType();
                storage.setState(savedIDs);
            }

            // The same randomValue goes into the signed string and the r parameter, so the value
            // in the URL matches what was hashed.
            float randomValue = UnityEngine.Random.Range(0f, 1f);
            string reqData = "ID=" + savedIDs.ID + "&auth=" + WWW.EscapeURL(savedIDs.authCode) + "&type=" + savedIDs.authType.ToString() + "&package=" + packageName;
            // The fields are joined with no separators. For example, ID "12", auth "x", type G_ID,
            // package "a.b" and r 0.5 give "12xG_IDa.b0.5".
            string verif = savedIDs.ID + savedIDs.authCode + savedIDs.authType.ToString() + packageName + randomValue;

            string hashVerif = hmac512(verif, savedIDs.key);
            reqData += "&verif=" + hashVerif + "&v2=true&r=" + randomValue;
            string url = "http://activation.example/scripts/android/check.php?" + reqData;

            // Carries the saved key and the possibly updated auth, which the callback copies into
            // the new state on success.
            Activator.ActivationRequest req;
            req.key = savedIDs.key;
            req.authType = savedIDs.authType;
            req.auth = savedIDs.authCode;

            HTTPLoader loader = new HTTPLoader(url);
            requests.Add(loader, req);

            loader.LoadComplete += Loader_LoadComplete;
            loaderHelper.StartCoroutine(loader.load());

        }

        private void Loader_LoadComplete(HTTPLoader target, HTTPLoader.HTTPResult result)
        {
            // v stays true only on an activated reply; every other non-error outcome sets it false
            // or returns early.
            bool v = true;
            if (String.IsNullOrEmpty(result.error))
            {
                if (String.IsNullOrEmpty(result.error))
                {
                    // JsonUtility fills ActivationResult's public fields by name from the reply
                    // body.
                    ActivationResult res = JsonUtility.FromJson<ActivationResult>(result.content);
                    if (res.error == true)
                    {
                        v = false;
                    }
                    else
                    {
                        Activator.ActivationRequest currentRequest = requests[target];
                        if (res.activated == true)
                        {
                            settings.OwnsFullVersion = true;
                            settings.UsedKeyToActivate = true;

                            // The new state is built from the request rather than from storage.
                            // The server's id becomes ID, and lastValidActivation is set to now,
                            // which starts the offline grace period.
                            CodeDRMState newState = new CodeDRMState();
                            newState.ID = res.id.ToString();
                            newState.authType = currentRequest.authType;
                            newState.key = currentRequest.key;
                            newState.authCode = currentRequest.auth;
                            newState.lastValidActivation = GetUnixTimestamp();
                            storage.setState(newState);
                        }
                        else
                        {
                            if (res.metadata == "ACTIVATION_FAIL_LT_A_ID")
                            {
                                //we should update the fallback auth type in this request
                                //get the current state
                                CodeDRMState st = storage.getState();
                                // The upgrade request keeps the original key but takes the current
                                // highest-order type and ID, while the signature uses the stored
                                // ID and key.
                                Activator.ActivationRequest newRequest = new Activator.ActivationRequest(currentRequest.key, IDProvider.getInstance().getHighestOrderType(), IDProvider.getInstance().getHighestOrderID());

                                float randomValue = UnityEngine.Random.Range(0f, 1f);
                                string reqData = "ID=" + st.ID + "&auth=" + WWW.EscapeURL(newRequest.auth) + "&type=" + newRequest.authType + "&package=" + packageName;
                                string verif = st.ID + newRequest.auth + newRequest.authType.ToString() + packageName + randomValue;

                                string hashVerif = hmac512(verif, st.key);
                                reqData += "&verif=" + hashVerif + "&v2=true&r=" + randomValue;
                                string url = "http://activation.example/scripts/android/upgradeToHigherOrder.php?" + reqData;

                                HTTPLoader loader = new HTTPLoader(url);
                                requests.Add(loader, currentRequest);

                                loader.LoadComplete += Loader_LoadComplete;
                                loaderHelper.StartCoroutine(loader.load());

                                // Returning here skips the PurchaseStatusUpdated call below; the
                                // event fires when the follow-up request completes.
                                return;
                            }

                            v = false;
                        }
                    }
                }
            }
            else
            {
                CodeDRMState savedIDs = storage.getState();
                int timestamp = GetUnixTimestamp();
                // The grace period is 1,209,600 seconds. With lastValidActivation at 1,000,000, a
                // timestamp of 2,209,600 still passes and 2,209,601 fails.
                int max = 60 * 60 * 24 * 14; //14 days
                v = (timestamp - savedIDs.lastValidActivation <= max);
            }

            if (PurchaseStatusUpdated != null)
            {
                PurchaseStatusUpdated(v);
            }
        }

        public override void QuerySupport()
        {
            // Raised synchronously, so DRM's handler runs before QuerySupport returns.
            if (SuportStatusUpdated != null)
            {
                SuportStatusUpdated(supported);
            }
        }

        private int GetUnixTimestamp()
        {
            // Whole seconds since 1970-01-01 UTC, truncated to int.
            return (int)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;
        }

        /// <summary>
        /// Both key and data are encoded as UTF-8, and the 64-byte HMAC-SHA512 result is returned
        /// as 128 uppercase hex characters through the "X2" format.
        /// </summary>
        private string hmac512(string data, string key)
        {
            Encoding enc = Encoding.UTF8;
            byte[] byteKey = enc.GetBytes(key);
            using (System.Security.Cryptography.HMACSHA512 objHMACSHA512 = new System.Security.Cryptography.HMACSHA512(byteKey))
            {
                objHMACSHA512.ComputeHash(enc.GetBytes(data));
                string hash = string.Empty;
                byte[] HashValue = objHMACSHA512.Hash;
                for (int j = 0; j < HashValue.Length; j++)
                {
                    hash += HashValue[j].ToString("X2");
                }
                return hash;
            }
        }
    }

}

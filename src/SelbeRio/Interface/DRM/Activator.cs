/*
 * Activator sends an activation key, along with the device's highest-order ID from IDProvider, to
 * the activation endpoint. It turns the JSON reply into a Status and announces that Status through
 * ActivationStatusChanged, together with the request that produced it. Each HTTPLoader is stored
 * in requests, so the completion handler can find the request it belongs to. When the
 * highest-order auth type is NONE, no network call is made and the handler is called at once with
 * an error result. loaderHelper is the MonoBehaviour that runs the loader's coroutine.
 */
using SelbeRio.Common;
using SelbeRio.Data;
using SelbeRio.Interface.DRM.Helpers;
using SimpleJSON;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SelbeRio.Interface.DRM
{
    public class Activator
    {
        public string lastUsedKey = null;
        public CodeAuthType lastAuthType;
        public ActivationResult lastResult = null;

        /// <summary>
        /// Starts as ERROR and is overwritten each time Loader_LoadComplete runs.
        /// </summary>
        public Status lastStatus = Status.ERROR;

        public event UnityEngine.Events.UnityAction<Status, Activator, ActivationRequest> ActivationStatusChanged;

        /// <summary>
        /// Keyed by loader so that Loader_LoadComplete can hand the originating request to
        /// listeners.
        /// </summary>
        Dictionary<HTTPLoader, ActivationRequest> requests = new Dictionary<HTTPLoader, ActivationRequest>();

        public enum Status
        {
            ACTIVATED, DEMO, RELOAD, ERROR
        }

        string packageName;

        MonoBehaviour loaderHelper;

        public Activator(MonoBehaviour loaderHelper)
        {
            packageName = ProductConfig.getInstance().PACKAGE_NAME;
            this.loaderHelper = loaderHelper;
        }

        private string getSoftMinorId()
        {
            // Takes the last dot-separated segment of the package name, e.g. "a.b.game" gives
            // "game"; a name with no dot is returned whole.
            return packageName.Split('.')[packageName.Split('.').Length - 1];
        }

        public void Activate(string key)
        {
            lastUsedKey = key;

            ActivationRequest request;
            request.key = key;
            // Both the auth type and the auth value come from the highest-order ID that IDProvider
            // currently reports.
            request.authType = IDProvider.getInstance().getHighestOrderType();
            request.auth = IDProvider.getInstance().getHighestOrderID();

            Activate(request);
        }

        void Activate(ActivationRequest request)
        {
            string reqData = "key=" + request.key + "&auth=" + WWW.EscapeURL(request.auth) + "&type=" + request.authType.ToString() + "&package=" + packageName;
            // The r parameter carries a fresh random float in [0, 1], so two requests with the
            // same key still produce different URLs.
            reqData += "&v2=true&r=" + UnityEngine.Random.Range(0f, 1f);
            string url = "http://activation.example/scripts/android/activate.php?" + reqData;
            HTTPLoader loader = new HTTPLoader(url);
            // Registered before the load starts or the handler is called directly, because
            // Loader_LoadComplete reads requests[loader] and would throw if the entry were absent.
            requests.Add(loader, request);
            if (request.authType != CodeAuthType.NONE)
            {
                loader.LoadComplete += Loader_LoadComplete;
                loaderHelper.StartCoroutine(loader.load());
            }
            else
            {
                //this is a hack, but the activation previously relied on crashing the server so we are forced to do this. 
                HTTPLoader.HTTPResult res = new HTTPLoader.HTTPResult(string.Empty, "BAD METHOD", null);
                // Runs synchronously: the non-empty error "BAD METHOD" sets ERROR, and the event
                // fires before Activate returns.
                Loader_LoadComplete(loader, res);
            }
        }

        private void Loader_LoadComplete(HTTPLoader loader, HTTPLoader.HTTPResult result)
        {
            // A transport error sets ERROR and leaves lastResult as it was.
            if (String.IsNullOrEmpty(result.error) == false)
            {
                this.lastStatus = Status.ERROR;
            }
            else
            {
                // The server's error flag takes precedence over activated. If neither is set, the
                // metadata "ACTIVATION_FAIL_LT_A_ID" yields RELOAD and any other value yields
                // DEMO.
                ActivationResult res = JsonUtility.FromJson<ActivationResult>(result.content);
                lastResult = res;
                if (res.error == true)
                {
                    this.lastStatus = Status.ERROR;
                }
                else if (res.activated == true)
                {
                    this.lastStatus = Status.ACTIVATED;
                }
                else
                {
                    if (res.metadata == "ACTIVATION_FAIL_LT_A_ID")
                        this.lastStatus = Status.RELOAD;
                    else
                        this.lastStatus = Status.DEMO;
                }
            }

            if (ActivationStatusChanged != null)
            {
                ActivationStatusChanged(this.lastStatus, this, requests[loader]);
            }
        }

        /// <summary>
        /// Value type that CodeDRM also uses to remember which key and auth an HTTP request was
        /// sent with.
        /// </summary>
        public struct ActivationRequest
        {
            public string key;
            public CodeAuthType authType;
            public string auth;

            /// <summary>
            /// Chaining to this() zero-initialises the struct before the fields are assigned.
            /// </summary>
            public ActivationRequest(string key, CodeAuthType authType, string auth) : this()
            {
                this.key = key;
                this.authType = authType;
                this.auth = auth;
            }
        }
        /// <summary>
        /// Cached by getMeta: built once and reused, since the built string is never empty.
        /// Example: type G_ID, ID "abc" and package "a.b.game" give "G_ID(abc,game".
        /// </summary>
        string activationMeta = string.Empty;
        public string getMeta()
        {
            if (!string.IsNullOrEmpty(activationMeta))
                return activationMeta;
            activationMeta = IDProvider.getInstance().getHighestOrderType().ToString() + "(" + IDProvider.getInstance().getHighestOrderID() +
                            "," + getSoftMinorId();
            return activationMeta;
        }
    }
}

/*
 * Sends ping, support and newsletter requests through a lazily built SunsetBiker.Server.OldServer
 * and turns the raw request/response pair into simpler results. The OldServer property creates the
 * server from SetupServer on first read and reuses it afterwards. Support and newsletter calls
 * hand the caller's onComplete into a lambda, which forwards it to the matching handler. That
 * handler reports either success with the typed data or failure with the response's Error string.
 */
using System;
using System.Text;
using UnityEngine;

namespace Zenvelin.SBR2.oldserver
{
    public class OldServerAPI : MonoBehaviour
    {
        protected SunsetBiker.Server.OldServer oldServer;

        /// <summary>
        /// Built on first read, so no setup call is needed before using Ping or the request
        /// methods.
        /// </summary>
        public SunsetBiker.Server.OldServer OldServer
        {
            get
            {
                if (oldServer == null)
                {
                    oldServer = SetupServer();
                }
                return oldServer;
            }
        }

        /// <summary>
        /// Looks the component up by the "server" tag on every call; nothing is cached here.
        /// </summary>
        public static OldServerAPI GetInstance()
        {
            return MinoLor.Utils.FindObjectWithTag<OldServerAPI>("server");
        }

        public SunsetBiker.Server.OldServer SetupServer()
        {
            var server = new SunsetBiker.Server.OldServer()
            {
                ApiKey = "YOUR_OLD_API_KEY",
                Url = "https://sunsetracer.example/api/"
            };

            return server;
        }

        public void Ping()
        {
            OldServer.Ping(this, onServerPingResponse);
        }

        /// <summary>
        /// Ping has no caller callback, so its result only reaches the log.
        /// </summary>
        protected void onServerPingResponse(SunsetBiker.Server.OldRequest request, SunsetBiker.Server.OldResponse response)
        {
            if (request.isSuccess() && response.isSuccess())
            {
                Debug.Log("onServerPingResponse success");
            }
            else
            {
                Debug.Log("onServerPingResponse ERROR " + response.Error);
            }
        }

        public void SendSupportRequest(string email, string text, System.Action<bool, SunsetBiker.Server.OldSupportRequestNewData, string> onComplete)
        {
            var deviceModel = UnityEngine.SystemInfo.deviceModel;
            // The save game field is the empty JSON object "{}" encoded as Base64, not real save
            // data.
            var saveGame = Convert.ToBase64String(Encoding.UTF8.GetBytes("{}"));
            var gameVersion = "0.1";
            var osVersion = UnityEngine.SystemInfo.operatingSystem;
            // onComplete is captured by the lambda and passed through untouched, so it must be
            // non-null: the handler invokes it without a check.
            OldServer.SupportRequestNew(this, email, text, deviceModel, saveGame, gameVersion, osVersion, (req, res) =>
            {
                onSendSupportRequestReponse(req, res, onComplete);
            });
        }

        public void onSendSupportRequestReponse(SunsetBiker.Server.OldRequest request, SunsetBiker.Server.OldResponse response, System.Action<bool, SunsetBiker.Server.OldSupportRequestNewData, string> onComplete)
        {
            if (request.isSuccess() && response.isSuccess())
            {
                // If Data is of another type, the `as` cast yields null and onComplete still
                // reports true with null data.
                var data = response.Data as SunsetBiker.Server.OldSupportRequestNewData;
                onComplete.Invoke(true, data, null);
            }
            else
            {
                // Failure covers either side failing, with the request or with the response; the
                // message is always taken from response.Error.
                onComplete.Invoke(false, null, response.Error);
            }
        }

        public void NewsletterNew(string email, string source, System.Action<bool, SunsetBiker.Server.OldNewsletterNewData, string> onComplete)
        {
            OldServer.NewsletterNew(this, email, source, (req, res) =>
            {
                onNewletterNewRequestReponse(req, res, onComplete);
            });
        }

        public void onNewletterNewRequestReponse(SunsetBiker.Server.OldRequest request, SunsetBiker.Server.OldResponse response, System.Action<bool, SunsetBiker.Server.OldNewsletterNewData, string> onComplete)
        {
            if (request.isSuccess() && response.isSuccess())
            {
                var data = response.Data as SunsetBiker.Server.OldNewsletterNewData;
                onComplete.Invoke(true, data, null);
            }
            else
            {
                onComplete.Invoke(false, null, response.Error);
            }
        }
    }
}

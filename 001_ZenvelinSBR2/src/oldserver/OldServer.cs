/*
 * Sends the old server's calls: OldServer makes an OldRequest (or an OldRequest<T> when the answer
 * carries data) that already holds apiKey, adds the call's fields and starts the request's
 * coroutine on the given MonoBehaviour. SendRoutine posts every field as a json string, then reads
 * the answer twice: once into OldResponse for Success and Error, and once through ReadData for the
 * typed Data. Finished and Error are set before the callback runs, and the callback always gets a
 * response, built from Error when none was read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using UnityEngine;
using UnityEngine.Networking;

namespace SunsetBiker.Server
{
    /// <summary>
    /// Client of the old server: each call posts its fields as one json object to Url + path and
    /// hands the request and the answer to the callback.
    /// </summary>
    public class OldServer
    {
        public string Url;
        public string ApiKey;

        public void Ping(MonoBehaviour monoForCoroutine, Action<OldRequest, OldResponse> callback)
        {
            // The plain OldRequest is used here, so ReadData leaves Data null.
            new OldRequest(Url + "ping", ApiKey).Send(monoForCoroutine, callback);
        }

        public void SupportRequestNew(MonoBehaviour monoForCoroutine, string email, string details, string device, string saveGame, string gameVersion, string osVersion, Action<OldRequest, OldResponse> callback)
        {
            // The type argument decides how ReadData reads the answer's Data, here its id.
            var request = new OldRequest<OldSupportRequestNewData>(Url + "support/new", ApiKey);
            request.AddField("email", email);
            request.AddField("details", details);
            request.AddField("device", device);
            request.AddField("saveGame", saveGame);
            request.AddField("gameVersion", gameVersion);
            request.AddField("osVersion", osVersion);
            request.Send(monoForCoroutine, callback);
        }

        public void NewsletterNew(MonoBehaviour monoForCoroutine, string email, string source, Action<OldRequest, OldResponse> callback)
        {
            var request = new OldRequest<OldNewsletterNewData>(Url + "newsletter/new", ApiKey);
            request.AddField("email", email);
            request.AddField("source", source);
            request.Send(monoForCoroutine, callback);
        }
    }

    /// <summary>
    /// One call to the old server. It succeeds when an answer arrived and could be read;
    /// otherwise Error says why and the callback gets a response carrying it.
    /// </summary>
    public class OldRequest
    {
        protected readonly string url;
        /// <summary>
        /// Assigning a key again replaces its value, so a later AddField("apiKey") would overwrite
        /// the constructor's key.
        /// </summary>
        protected readonly Dictionary<string, string> fields = new Dictionary<string, string>();
        public bool Finished;
        public string Error;

        public OldRequest(string url, string apiKey)
        {
            this.url = url;
            AddField("apiKey", apiKey);
        }

        public void AddField(string key, string value)
        {
            fields[key] = value;
        }

        public bool isSuccess()
        {
            // Finished is also true after a failure. Error stays null even when the server answers
            // Success false, which only OldResponse.isSuccess catches.
            return Finished && Error == null;
        }

        /// <summary>The answer's Data; the ping answers none.</summary>
        protected virtual object ReadData(string json)
        {
            return null;
        }

        public void Send(MonoBehaviour monoForCoroutine, Action<OldRequest, OldResponse> callback)
        {
            // The callback comes on a later frame, from the coroutine, never during Send.
            monoForCoroutine.StartCoroutine(SendRoutine(callback));
        }

        protected IEnumerator SendRoutine(Action<OldRequest, OldResponse> callback)
        {
            // Keys and values are both quoted and escaped, so every value is sent as a json
            // string: email a"b goes out as "email":"a\"b".
            var body = "{" + string.Join(",", fields.Select(f => HttpUtility.JavaScriptStringEncode(f.Key, true) + ":" + HttpUtility.JavaScriptStringEncode(f.Value, true))) + "}";
            OldResponse response = null;
            using (var www = UnityWebRequest.Post(url, body, "application/json"))
            {
                yield return www.SendWebRequest();
                if (www.result != UnityWebRequest.Result.Success)
                    Error = www.error;
                else
                {
                    try
                    {
                        response = JsonUtility.FromJson<OldResponse>(www.downloadHandler.text);
                        // Data is NonSerialized, so the first read skips it and ReadData reads the
                        // same text again with the typed wrapper.
                        if (response != null)
                            response.Data = ReadData(www.downloadHandler.text);
                    }
                    catch (Exception e)
                    {
                        // A partly read response is dropped, so the callback gets one built from
                        // the exception's Error.
                        response = null;
                        Error = e.Message;
                    }
                    // Covers an answer that parsed to null; an exception message set above is
                    // kept.
                    if (response == null)
                        Error = Error ?? "Empty answer";
                }
            }
            // Set on every path before the callback, so isSuccess already gives the outcome inside
            // it.
            Finished = true;
            callback(this, response ?? new OldResponse { Error = Error });
        }
    }

    public class OldRequest<T> : OldRequest
    {
        /// <summary>
        /// JsonUtility needs this concrete serialisable wrapper to read the generic Data field.
        /// </summary>
        [Serializable]
        class Answer { public T Data; }

        public OldRequest(string url, string apiKey) : base(url, apiKey) { }

        protected override object ReadData(string json)
        {
            return JsonUtility.FromJson<Answer>(json).Data;
        }
    }

    /// <summary>
    /// The old server's answer: {"Success": bool, "Error": string, "Data": {…}}.
    /// </summary>
    [Serializable]
    public class OldResponse
    {
        public bool Success;
        public string Error;
        /// <summary>
        /// Keeps JsonUtility from reading or writing the object field; only ReadData fills it.
        /// </summary>
        [NonSerialized]
        public object Data;

        public bool isSuccess()
        {
            // Needs both the server's Success flag and an empty Error.
            return Success && string.IsNullOrEmpty(Error);
        }
    }

    [Serializable] public class OldSupportRequestNewData { public int id; }
    [Serializable] public class OldNewsletterNewData { public int id; }
}

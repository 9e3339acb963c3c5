using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using UnityEngine;
using UnityEngine.Networking;
using Zenvelin.SBR2.server.request;

namespace Zenvelin.SBR2.server
{
    public delegate void OnServerResponse(Request request, Response response);

    /// <summary>
    /// Failures of the request itself (no or unreadable answer, or not sendable), apart from the
    /// errors the server answers in Response.Error.
    /// </summary>
    public enum RequestError { None, RequestFailed, InvalidParameters, InvalidResponse }

    /// <summary>
    /// One API call: its parameters go as one json object (with apiKey, apiVersion and gameVersion)
    /// to Url + Path; the json answer is read into the call's response.
    /// </summary>
    public abstract class Request
    {
        protected readonly string url;
        protected readonly Dictionary<string, string> parameters = new Dictionary<string, string>();

        /// <summary>In seconds; 0 waits as long as the connection lasts.</summary>
        public int Timeout;
        public bool Finished;
        public Response Response;
        public RequestError RequestError { get; protected set; }

        protected abstract string Path { get; }
        protected abstract Response CreateResponse(string json);

        protected Request(string url, string apiKey, string apiVersion, string gameVersion)
        {
            this.url = url;
            AddParameter("apiKey", apiKey, true);
            AddParameter("apiVersion", apiVersion, true);
            AddParameter("gameVersion", gameVersion, true);
        }

        /// <summary>
        /// isString sends the value as a json string (null as null). Otherwise the value is json
        /// already: numbers and bools as literals, a string as json text, other objects as their
        /// JsonUtility json.
        /// </summary>
        public void AddParameter(string key, object value, bool isString = false)
        {
            if (value == null)
                parameters[key] = "null";
            else if (isString)
                parameters[key] = HttpUtility.JavaScriptStringEncode(value.ToString(), true);
            else if (value is bool b)
                parameters[key] = b ? "true" : "false";
            else if (value is string s)
                parameters[key] = s;
            else if (value is IFormattable f)
                parameters[key] = f.ToString(null, CultureInfo.InvariantCulture);
            else
                parameters[key] = JsonUtility.ToJson(value);
        }

        public void Send(MonoBehaviour monoForCoroutine, OnServerResponse callback)
        {
            monoForCoroutine.StartCoroutine(SendRoutine(callback));
        }

        protected IEnumerator SendRoutine(OnServerResponse callback)
        {
            var body = "{" + string.Join(",", parameters.Select(p => HttpUtility.JavaScriptStringEncode(p.Key, true) + ":" + p.Value)) + "}";
            using (var www = UnityWebRequest.Post(url + Path, body, "application/json"))
            {
                www.timeout = Timeout;
                yield return www.SendWebRequest();

                if (www.result != UnityWebRequest.Result.Success)
                {
                    SetRequestError(RequestError.RequestFailed, www.error);
                }
                else
                {
                    string problem = "Empty answer";
                    try { Response = CreateResponse(www.downloadHandler.text); }
                    catch (Exception e) { problem = e.Message; }
                    if (Response == null)
                        SetRequestError(RequestError.InvalidResponse, problem);
                    Finished = true;
                }
            }
            callback?.Invoke(this, Response);
        }

        /// <summary>
        /// Ends the request as failed: its response carries the error's name as Error.
        /// </summary>
        public void SetRequestError(RequestError error, string message = null)
        {
            RequestError = error;
            Response = CreateResponse(null);
            Response.Error = error.ToString();
            Response.ErrorMessage = message ?? error.ToString();
            Finished = true;
        }

        public bool IsSuccess()
        {
            return Finished && RequestError == RequestError.None && Response != null && string.IsNullOrEmpty(Response.Error);
        }

        /// <summary>The answered data if the response carries data of type T, else default.</summary>
        public T GetData<T>()
        {
            return Response is Response<T> response ? response.Data : default;
        }

        /// <summary>Waits frame by frame; returns when finished or when ct is cancelled.</summary>
        public async Task WaitUntilFinishedOrCancelled(CancellationToken ct)
        {
            while (!Finished && !ct.IsCancellationRequested)
                await Task.Yield();
        }

        public static string Base64Encode(string text)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(text));
        }

        public static string Base64Decode(string base64)
        {
            return Encoding.UTF8.GetString(Convert.FromBase64String(base64));
        }
    }

    /// <summary>A call whose answer is read into TResponse (a new one when json is null).</summary>
    public abstract class Request<TResponse> : Request where TResponse : Response, new()
    {
        protected Request(string url, string apiKey, string apiVersion, string gameVersion) : base(url, apiKey, apiVersion, gameVersion) { }

        protected override Response CreateResponse(string json)
        {
            return json == null ? new TResponse() : JsonUtility.FromJson<TResponse>(json);
        }
    }

    /// <summary>
    /// A request that is never sent: finished at once with the given error.
    /// </summary>
    public class FakeRequest : Request<Response>
    {
        protected override string Path => null;

        public FakeRequest(string error, string errorMessage) : base(null, null, null, null)
        {
            Response = new Response { Error = error, ErrorMessage = errorMessage };
            Finished = true;
        }
    }
}

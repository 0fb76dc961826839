using System.Collections;
using System.Collections.Generic;
using System.Text;
using Newtonsoft.Json;
using Renvetra.Onyx.Core.Messages;
using Renvetra.Onyx.Unity;
using UnityEngine;
using UnityEngine.Events;

namespace Renvetra.Onyx.Core.Utils
{
    /// <summary>
    /// Posts one message as JSON on a coroutine of the OnyxManager and raises OnRequestDone when the
    /// answer is in: IsError on a failed request, Output with the body (or the error).
    /// </summary>
    public class HttpRequest
    {
        public UnityEvent OnRequestDone = new UnityEvent();

        public bool IsError { get; private set; }

        public string Output { get; private set; }

        public void DoHttpPostRequest(string url, GameMessage message)
        {
            OnyxManager.Instance.StartCoroutine(Post(url, JsonConvert.SerializeObject(message)));
        }

        private IEnumerator Post(string url, string json)
        {
            Dictionary<string, string> headers = new Dictionary<string, string>();
            headers["Content-Type"] = "application/json";
            WWW www = new WWW(url, Encoding.UTF8.GetBytes(json), headers);
            yield return www;

            IsError = !string.IsNullOrEmpty(www.error);
            Output = IsError ? www.error : www.text;
            OnRequestDone.Invoke();
        }
    }
}

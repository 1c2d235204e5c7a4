/*
 * State of a helper that queues HTTP requests, each with a URL, data and a callback that takes a
 * string, plus a static instance, the queue, a current request with its WWW, a host URL and two
 * flags.
 */
using System;
using System.Collections.Generic;

namespace UnityEngine.UI{
	//------------------------------------The helper's state-------------------------------------//
	public partial class IAPHelper : MonoBehaviour{
        public partial class HttpRequest{
            public string URL;
            public string Data;
            public Action<string> Callback;
        }

        public static IAPHelper inst;
        public List<HttpRequest> requestQueue;
        public HttpRequest currentRequest;
        public WWW www;
        public string hostURL;
        public bool online;
        public bool AllowIAP;
	}
}

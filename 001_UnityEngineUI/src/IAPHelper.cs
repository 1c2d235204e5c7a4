/*
 * Sends in-app-purchase flag and purchase-commit requests to a server one at a time, and sets
 * AllowIAP from each reply. Create builds one persistent IAPHelper, and Awake sets up its queue
 * and host. DoRequest queues a request, and DoOneRequest takes the head, DES-encrypts its body and
 * starts a WWW post with the command in a "cmd" header. Update polls that post each frame and
 * passes finished bytes to DoResponse, which decrypts them, checks errorCode and calls the
 * request's callback. When online is false, the Request_ methods skip the network and pass a built
 * reply to the same callback.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;
using System.Collections.Generic;
using SimpleJSON;

namespace UnityEngine.UI{
	//------------------------------------华丽的分割线-------------------------------------//
	public partial class IAPHelper : MonoBehaviour{
        public partial class HttpRequest{
            public HttpRequest(){
                //**************************//
                
            }
        }

		//****************入口函数*****************//
		public static void Create(){
			//*****************************************//
			if (null != inst) return;
			//*****************************************//
			Debug.Log("#####################INITIALIZE######################");
			GameObject go = new GameObject("IAPHelper");
			// AddComponent runs Awake on the active object, which also sets inst, queue and host
			// before the log below.
			inst = go.AddComponent<IAPHelper> ();
			// Keeps the helper and its queue alive across scene loads.
			DontDestroyOnLoad (go);
            Debug.Log("####MYPACKAGE:" + inst.GetPackageName());
        }
        //*****************************************//
        public void Awake(){
            inst = this;
            requestQueue = new List<HttpRequest>();
            hostURL = BuildSettings.IAPHost;
            online = true;
            AllowIAP = true;
        }
		//----------------//
		public byte[] Encrypt(string data){
			// DES in ECB mode with PKCS7 padding and a key from the UTF-8 bytes of a fixed string.
			// A 5-byte body gives 8 bytes of output, and an 8-byte body gives 16, since PKCS7 adds
			// a full padding block.
			DESCryptoServiceProvider des = new DESCryptoServiceProvider ();
			des.Mode = CipherMode.ECB;
			des.Padding = PaddingMode.PKCS7;			
			des.Key = Encoding.UTF8.GetBytes ("CHANGEME");
			using (MemoryStream memory = new MemoryStream()) {
				byte[] b = Encoding.UTF8.GetBytes(data);
				using (CryptoStream encryptoStream = new CryptoStream(memory, des.CreateEncryptor(), CryptoStreamMode.Write)) {
					encryptoStream.Write (b, 0 ,b.Length);
					// Writes the padded last block into memory before the stream is read.
					encryptoStream.FlushFinalBlock();
				}
				return memory.ToArray ();
			}
		}
		//----------------//
		public string Descrypt(byte[] data){
			// Mirrors Encrypt with the same mode, padding and key, so it reverses Encrypt's
			// output.
			DESCryptoServiceProvider des = new DESCryptoServiceProvider ();
			des.Mode = CipherMode.ECB;
			des.Padding = PaddingMode.PKCS7;			
			des.Key = Encoding.UTF8.GetBytes ("CHANGEME");
			byte[] buffer;
			using (MemoryStream memory = new MemoryStream()) {
				using (CryptoStream encryptoStream = new CryptoStream(memory, des.CreateDecryptor(), CryptoStreamMode.Write)) {
					encryptoStream.Write (data, 0 ,data.Length);
					encryptoStream.FlushFinalBlock();
				}
				buffer = memory.ToArray ();
			}
			return Encoding.UTF8.GetString (buffer);
		}
        //--------------------//
        public void DoOneRequest()
        {
            if (requestQueue.Count <= 0)
                return;
            // First in, first out: the oldest queued request is sent next.
            currentRequest = requestQueue[0];
            requestQueue.RemoveAt(0);
            //**************************//
            var data = Encrypt(currentRequest.Data);
            var h = new Dictionary<string, string>();
            // The request's URL field carries the command id, such as "1" or "2", sent as a header
            // rather than as part of the address.
            h.Add("cmd", currentRequest.URL);
            //*****************************************************//
            var URL_ENCODE = string.Format("http://{0}", hostURL);
            // Passing post data makes this an HTTP POST of the encrypted body to the host.
            www = new WWW(URL_ENCODE, data, h);
        }
        //------------//
        public void DoRequest(string url, string data, Action<string> callback)
        {
            HttpRequest r = new HttpRequest();
            r.URL = url;
            r.Data = data;
            r.Callback = callback;
            //*****************************************************//
            requestQueue.Add(r);
            //--------//
            if (null == currentRequest)
                DoOneRequest();
            return;
        }

        public void DoResponse(byte[] data)
        {
            // Runs before the try block, so an exception from decryption is not caught in this
            // method.
            var des = Descrypt(data);
            try{
                var r = currentRequest;
                // Cleared before parsing so that Update can move on to the next queued request
                // even if parsing throws.
                currentRequest = null;

                var result = JSONNode.Parse(des);
                var errorCode = result["errorCode"].AsInt;
                // A nonzero errorCode is logged, and the callback is not called.
                if (0 != errorCode)
                {
                    // @@错误逻辑处理！！
                    var errorMsg = result["errorMsg"].ToString();
                    if (string.IsNullOrEmpty(errorMsg))
                        errorMsg = "ErrorMessage: " + errorCode;

                    Debug.Log("#Error: " + errorMsg);
                    return;
                }
                //---------//
                if(null != r.Callback)
                    r.Callback(des);

            }catch(Exception e){
                Debug.Log ("DoResponse error: " + e.Message);
            }
        }
        //---------//
        public void Update(){
			if (null == currentRequest)
            {
                // With nothing in flight, each frame tries to start the next queued request.
                DoOneRequest();
                return;
            }

            if (!www.isDone) return;

            var x = www;
            // Cleared before the result is handled, so the finished WWW is never read twice.
            www = null;
            if (string.IsNullOrEmpty(x.error))
            {
                Debug.Log("Success");
                DoResponse(x.bytes);
            }
            else
            {
                Debug.Log("error: " + x.error);
                //*******Error Process*******//
                currentRequest = null;
            }
            x.Dispose();
		}
		//**********************//
		public string GetPackageName(){
			// Stays "Unknown" if any Java call below throws.
			var strPackageName = "Unknown";
			try{
			    // Gets UnityPlayer.currentActivity, then its application context, then
			    // getPackageName; the using blocks release each Java reference.
			    using (var jcUnity = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			    {
			        using (var joActivity = jcUnity.GetStatic<AndroidJavaObject>("currentActivity"))
			        {
			            using (var joContext = joActivity.Call<AndroidJavaObject>("getApplicationContext"))
			            {
			                strPackageName = joContext.Call<string>("getPackageName");  
			            }
			        }
			    }
			}catch(Exception e){
				Debug.Log ("#Exception: " + e.Message + ", " + e.StackTrace);
			}
			return strPackageName;
		}
		//-----------------Request IAP---------------//
		public void Callback_IAPFlag(string result){
			var resultInfo = JSONNode.Parse (result);
			var resultData = resultInfo ["data"];
			//*************************//
			AllowIAP = resultData ["allowIAP"].AsInt > 0;
			//*************************//
			Debug.Log ("##: " + AllowIAP);
			//*************************//
		}
		//-------------------//
		public void Request_IAPFlag(){
			Debug.Log ("#Request_IAPFlag");
			var jsonData = new JSONObject ();
			jsonData.Add ("package", GetPackageName());
			//*************************************************//
			if (!online) {
				Offline_IAPFlag (jsonData.ToString(), Callback_IAPFlag);
				return;
			}
			// Queues command "1" with the package name on the shared instance.
			inst.DoRequest ("1", jsonData.ToString (), Callback_IAPFlag);
		}
		//---------//
		public void Offline_IAPFlag(string jsonData, Action<string> resultCallback){
			var result = new JSONObject ();
			result.Add ("errorCode", new JSONNumber("0"));
			var data = new JSONObject ();
			// Builds a reply in the server's shape with errorCode 0 and allowIAP 1, so the offline
			// path turns IAP on. The callback runs synchronously.
			data.Add ("allowIAP", new JSONNumber("1"));
			result.Add ("data", data);

			resultCallback (result.ToString ());
		}
		//------------------------//
		public void Callback_CommitIAP(string result){
			// Reads the commit reply the same way as the flag reply, so a commit can also change
			// AllowIAP.
			var resultInfo = JSONNode.Parse (result);
			var resultData = resultInfo ["data"];
			//*************************//
			AllowIAP = resultData ["allowIAP"].AsInt > 0;
			//*************************//
			Debug.Log ("##: " + AllowIAP);
			//*************************//
		}
		//-----------------Request IAP---------------//
		public void Request_CommitIAP(string productId){
			//---------//
			var jsonData = new JSONObject ();
			jsonData.Add ("package", GetPackageName());
			jsonData.Add ("pid", productId);
			//*************************************************//
			if (!online) {
				Offline_CommitIAP (jsonData.ToString(), Callback_CommitIAP);
				return;
			}
			// Queues command "2", whose body carries the package name and the product id.
			inst.DoRequest ("2", jsonData.ToString (), Callback_CommitIAP);
		}
		//---------//
		public void Offline_CommitIAP(string jsonData, Action<string> resultCallback){
			var result = new JSONObject ();
			result.Add ("errorCode", new JSONNumber("0"));
			var data = new JSONObject ();
			data.Add ("allowIAP", new JSONNumber("1"));
			result.Add ("data", data);

			resultCallback (result.ToString ());
		}
	}
}

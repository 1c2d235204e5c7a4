// Stand-in for the Android side of the game (UnityEngine.AndroidJavaClass/AndroidJavaObject over
// com.unity3d.player.UnityPlayer): the package name, and the billing service that the game's Java code
// runs. Billing answers unpaid: only a test's own StandIns.AndroidBilling.Pay lets a purchase through.
using System;
using System.Collections.Generic;
using StandIns;
using UnityEngine;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		readonly string className;

		public AndroidJavaObject(string className) { this.className = className; }

		public T Call<T>(string methodName, params object[] args)
		{
			if (className == "activity" && methodName == "getApplicationContext")
				return (T)(object)new AndroidJavaObject("context");
			if (className == "context" && methodName == "getPackageName")
				return (T)(object)Application.identifier;
			// Unity throws AndroidJavaException for a missing method; this stub throws
			// InvalidOperationException for any call it does not know.
			throw new InvalidOperationException("No Java method " + className + "." + methodName);
		}

		public T GetStatic<T>(string fieldName)
		{
			if (className == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity")
				return (T)(object)new AndroidJavaObject("activity");
			throw new InvalidOperationException("No Java field " + className + "." + fieldName);
		}

		public void CallStatic(string methodName, params object[] args)
		{
			if (className != "com.unity3d.player.UnityPlayer")
				throw new InvalidOperationException("No Java class " + className);
			if (methodName == "purchaseProduct")
				AndroidBilling.Purchase((string)args[0]);
			else if (methodName == "purchaseNotifiedCallback")
				AndroidBilling.Notified();
			else
				throw new InvalidOperationException("No Java method " + methodName);
		}

		/// <summary>
		/// Empty here; Unity's Dispose frees the Java reference.
		/// </summary>
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}

namespace StandIns
{
	/// <summary>The billing service behind purchaseProduct. Its answers reach the IAPHandler object on a later frame.</summary>
	public static class AndroidBilling
	{
		public static readonly List<string> Requests = new List<string>();
		static readonly List<string> paid = new List<string>();
		static readonly Queue<string> awaitingNotify = new Queue<string>();

		/// <summary>A test's own call: the next purchase of this product goes through.</summary>
		public static void Pay(string productId) { paid.Add(productId); }

		internal static void Purchase(string productId)
		{
			Requests.Add(productId);
			if (!paid.Remove(productId))
				return;
			awaitingNotify.Enqueue(productId);
			Send("OnPurchaseSuccess", productId);
		}

		internal static void Notified()
		{
			if (awaitingNotify.Count > 0)
				Send("OnRestorePurchase", awaitingNotify.Dequeue());
		}

		static void Send(string method, string productId)
		{
			Engine.Later(() => GameObject.Find("IAPHandler")?.SendMessage(method, productId));
		}
	}
}

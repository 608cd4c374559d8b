// Stand-in for com.unity3d.player.UnityPlayer, the Unity player's Java class: the current activity, and UnitySendMessage by which the Java side answers the game.
using System.Collections.Generic;
using UnityEngine;

namespace Device
{
	[JavaClass("com.unity3d.player.UnityPlayer")]
	public class UnityPlayer
	{
		public static readonly MainActivity currentActivity = new MainActivity();

		class Pending
		{
			public int frame;
			public string objectName;
			public string methodName;
			public string message;
		}

		static readonly List<Pending> pending_ = new List<Pending>();
		static GameObject messenger_;

		/// <summary>Sends the message to the GameObject of that name, as the Java side's UnitySendMessage does.</summary>
		public static void UnitySendMessage(string objectName, string methodName, string message)
		{
			GameObject target = GameObject.Find(objectName);
			if (target == null)
			{
				Debug.Log("UnitySendMessage: object " + objectName + " not found for " + methodName);
				return;
			}
			target.SendMessage(methodName, message);
		}

		/// <summary>
		/// An answer from the Java side: it arrives on a later frame, as the Java threads' messages do,
		/// never inside the call that caused it. Messages of a world that Runtime.Reset cleared are dropped.
		/// </summary>
		internal static void Post(string objectName, string methodName, string message)
		{
			if (string.IsNullOrEmpty(objectName) || string.IsNullOrEmpty(methodName)) return;
			if (messenger_ == null)
			{
				pending_.Clear();
				messenger_ = new GameObject("com.unity3d.player.UnityPlayer");
				messenger_.AddComponent<Messenger>();
				Object.DontDestroyOnLoad(messenger_);
			}
			pending_.Add(new Pending { frame = Time.frameCount, objectName = objectName, methodName = methodName, message = message ?? string.Empty });
		}

		static void Deliver()
		{
			foreach (Pending p in pending_.ToArray())
			{
				if (p.frame >= Time.frameCount) continue;
				pending_.Remove(p);
				UnitySendMessage(p.objectName, p.methodName, p.message);
			}
		}

		/// <summary>Hands the posted messages over, once per frame.</summary>
		internal class Messenger : MonoBehaviour
		{
			void Update() { Deliver(); }
		}
	}
}

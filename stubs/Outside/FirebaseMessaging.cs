// Stand-in for Firebase Cloud Messaging (Firebase.Messaging): no push service. Once the game subscribes to
// TokenReceived, a hidden object raises it on the frame loop after tokenDelay seconds with a token made here.
// No message ever arrives.
using System;
using System.Threading.Tasks;
using UnityEngine;

namespace Firebase.Messaging
{
    public class TokenReceivedEventArgs : EventArgs
    {
        public string Token { get; }
        public TokenReceivedEventArgs(string token) { Token = token; }
    }

    public class MessageReceivedEventArgs : EventArgs { }

    public static class FirebaseMessaging
    {
        public static readonly string token = "standin-" + Guid.NewGuid().ToString("N");
        /// <summary>Seconds of game time between a subscription and the token.</summary>
        public static float tokenDelay = 2f;
        public static bool TokenRegistrationOnInitEnabled { get; set; }

        static EventHandler<TokenReceivedEventArgs> tokenReceived;
        static GameObject delivery;

        public static event EventHandler<TokenReceivedEventArgs> TokenReceived
        {
            add
            {
                tokenReceived += value;
                if (delivery) return;
                delivery = new GameObject("FirebaseMessaging");
                UnityEngine.Object.DontDestroyOnLoad(delivery);
                delivery.AddComponent<TokenDelivery>();
            }
            remove { tokenReceived -= value; }
        }

        public static event EventHandler<MessageReceivedEventArgs> MessageReceived;

        public static Task SubscribeAsync(string topic)
        {
            Debug.Log("Firebase: subscribed to " + topic);
            return Task.CompletedTask;
        }

        internal static void Deliver()
        {
            if (tokenReceived == null) return;
            foreach (EventHandler<TokenReceivedEventArgs> h in tokenReceived.GetInvocationList())
                if (!(h.Target is UnityEngine.Object o) || o) // handlers of destroyed objects (an earlier run) are skipped
                    h(null, new TokenReceivedEventArgs(token));
        }
    }

    class TokenDelivery : MonoBehaviour
    {
        float time;

        void Update()
        {
            time += Time.deltaTime;
            if (time < FirebaseMessaging.tokenDelay) return;
            Destroy(gameObject);
            FirebaseMessaging.Deliver();
        }
    }
}

/*
 * Sets up Firebase Cloud Messaging at start: it enables token registration, hooks the token and
 * message events, and subscribes to the "all" topic. Any exception during setup is swallowed. Each
 * new token is handed to OrgNetworkManager.
 */
using UnityEngine;
using Firebase;
using Firebase.Messaging;

public class NotificationManager : MonoBehaviour
{
   
    public void Start()
    {
        try
        {
            FirebaseMessaging.TokenRegistrationOnInitEnabled = true;
            FirebaseMessaging.TokenReceived += OnTokenReceived;
            FirebaseMessaging.MessageReceived += OnMessageReceived;
            FirebaseMessaging.SubscribeAsync("all");
        }
        catch { }
     
    }

    public void OnTokenReceived(object sender, TokenReceivedEventArgs token)
    {
        OrgNetworkManager.SetFirebaseToken(token.Token);
    }
    public void OnMessageReceived(object sender, MessageReceivedEventArgs e)
    {
        
    }
}

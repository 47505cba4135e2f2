using System;
using UnityEngine;

/// <summary>
/// The bridge to the phone platform. Requests go out by the methods below; the platform answers
/// with a message to this object by the reply's name (ADSmentSuccess, GooglePayFail ...), and
/// each reply calls its static callback, which the caller sets before the request.
/// </summary>
public class UnityToJavaClass : MonoBehaviour
{
    public static UnityToJavaClass instance;

    public static Action _ADSmentSuccess;
    public static Action _ADSmentFail;
    public static Action _ExitSuccess;
    public static Action _GooglePaySuccess;
    public static Action _GooglePayFail;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// message: the service asked for, such as "RewardVideoAd".
    /// </summary>
    public void UnityMessageToJava(string message)
    {
        PhonePlatform.Request(message, string.Empty, Receive);
    }

    public void UnityExitToJava()
    {
        PhonePlatform.Request(PhonePlatform.Exit, string.Empty, Receive);
    }

    public void UnityToGooglePayMessage(string productId)
    {
        PhonePlatform.Request(PhonePlatform.GooglePay, productId, Receive);
    }

    // The platform's reply, delivered to this object's method of that name as the engine's
    // UnitySendMessage does.
    void Receive(string replyName, string arg)
    {
        gameObject.SendMessage(replyName, arg, SendMessageOptions.RequireReceiver);
    }

    void ADSmentSuccess(string arg) { Call(_ADSmentSuccess); }
    void ADSmentFail(string arg) { Call(_ADSmentFail); }
    void ExitSuccess(string arg) { Call(_ExitSuccess); }
    void GooglePaySuccess(string arg) { Call(_GooglePaySuccess); }
    void GooglePayFail(string arg) { Call(_GooglePayFail); }

    static void Call(Action callback)
    {
        if (callback != null)
            callback();
    }
}

// Stands in for the phone platform's services behind the game's Java bridge (UnityToJavaClass):
// rewarded video ads, payments and the exit dialog. Each request is answered at once: the ad gives
// no reward and the payment is unpaid unless a test has called TestRewardNextAd / TestPayNextPayment;
// the exit dialog confirms.
using System;

public static class PhonePlatform
{
    public const string RewardVideoAd = "RewardVideoAd";
    public const string GooglePay = "GooglePay";
    public const string Exit = "Exit";

    static bool rewardNextAd;
    static bool payNextPayment;

    /// <summary>Test-only: the next rewarded video ad is watched to the end (once).</summary>
    public static void TestRewardNextAd()
    {
        rewardNextAd = true;
    }

    /// <summary>Test-only: the next payment is paid (once).</summary>
    public static void TestPayNextPayment()
    {
        payNextPayment = true;
    }

    /// <summary>
    /// Sends a request to the platform and calls <paramref name="answer"/> with the name of the
    /// platform's reply and its argument:
    /// RewardVideoAd → "ADSmentSuccess" or "ADSmentFail"; GooglePay (arg: product id) →
    /// "GooglePaySuccess" or "GooglePayFail", with the product id; Exit → "ExitSuccess".
    /// </summary>
    public static void Request(string method, string arg, Action<string, string> answer)
    {
        bool granted;
        switch (method)
        {
            case RewardVideoAd:
                granted = rewardNextAd;
                rewardNextAd = false;
                answer(granted ? "ADSmentSuccess" : "ADSmentFail", arg);
                break;
            case GooglePay:
                granted = payNextPayment;
                payNextPayment = false;
                answer(granted ? "GooglePaySuccess" : "GooglePayFail", arg);
                break;
            case Exit:
                answer("ExitSuccess", arg);
                break;
            default:
                throw new ArgumentException("The platform has no service " + method);
        }
    }
}

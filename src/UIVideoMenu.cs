/*
 * A menu that grants rewards for watching a video ad: the gold button gives 30 gold and the energy
 * button gives 2 energy, both through the native bridge. Update refreshes the gold and energy
 * display every frame and calls CheckEnergyAutoReward each time.
 */
using GameBasic.UI;
using UnityEngine;
using UnityEngine.UI;
using Jalderio;

public class UIVideoMenu : GameBasic.UI.Menu
{
    [HeaderAttribute("Nav Left")]
    public Text panel_Label;//Nav "Video Coins" 
    public Text _Panel_Gold;
    public Text _Panel_Eneny;

    [HeaderAttribute("Nav Right")]
    public Button btn_Off;

    [HeaderAttribute("ADS Button")]
    public Button btn_GetGold;
    public Button btn_GetEnergy;

    [HeaderAttribute("ADS Describe")]
    public Text goldDescribe;
    public Text energyDescribe;

    private string _BaiDuAdsType;

    private void Start()
    {
        btn_Off.onClick.AddListener(BackOff);
        btn_GetGold.onClick.AddListener(GetGold);
        btn_GetEnergy.onClick.AddListener(GetEnergy);
        panel_Label.gameObject.SetActive(false);
        // These labels are fixed and match the amounts added in GetGold and GetEnergy.
        goldDescribe.text = "+30";
        energyDescribe.text = "+2";
    }
    void OnEnable()
    {
    }

    /// <summary>
    /// Energy shows ∞ when infinite energy is on, and otherwise shows current and max, such as 3/5.
    /// </summary>
    protected override void Update()
    {
        base.Update();
        _Panel_Gold.text = UserData.instance.gold.ToString();
        UserData.instance.CheckEnergyAutoReward();
        if (UserData.instance.infiniteEnergy)
        {
            _Panel_Eneny.text = "∞";
        }
        else
        {
            _Panel_Eneny.text = string.Format("{0}/{1}", UserData.instance.energy.ToString(), UserData.instance.maxEnergy.ToString());
        }
    }

    void GetGold()
    {
        Jalderio.UI.UIBuyMask.instance.ShowMask();
        // The success and failure handlers are static on UnityToJavaClass, so the last button
        // pressed decides which reward the next success grants. Both handlers close the mask.
        UnityToJavaClass._ADSmentSuccess = () =>
        {
            Jalderio.UI.UIBuyMask.instance.CloseMask();
            UserData.instance.gold += 30f;
            UserData.instance.SaveAsync();
        };
        UnityToJavaClass._ADSmentFail = Jalderio.UI.UIBuyMask.instance.CloseMask;
        UnityToJavaClass.instance.UnityMessageToJava("RewardVideoAd");
    }

    void GetEnergy()
    {
        Jalderio.UI.UIBuyMask.instance.ShowMask();
        UnityToJavaClass._ADSmentSuccess = () =>
        {
            Jalderio.UI.UIBuyMask.instance.CloseMask();
            UserData.instance.energy += 2;
            UserData.instance.SaveAsync();
        };
        UnityToJavaClass._ADSmentFail = Jalderio.UI.UIBuyMask.instance.CloseMask;
        UnityToJavaClass.instance.UnityMessageToJava("RewardVideoAd");
    }

    void BackOff()
    {
        Close();
    }
}

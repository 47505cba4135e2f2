/*
 * Serializable skin entries holding pfName, an in-game price, an unlock flag, regional prices, an
 * image path and store product ids, paired with localized name, description and money records.
 */
namespace Jalderio{
[System.Serializable]
public class PlayerSkinData : LocalizableEntity<int, PlayerSkinDataTxt>
{
    public string pfName;
    public int price;
    public bool unlock;
    public float money;//美元价格
    public float ChinaPrice;//人民币价格
    public float JapanPrice;//日元价格
    public string imagePath;

    public ConsumableType IAPproductType;
    public string productid;//谷歌
    public string IAPproductid;//苹果
    public string DuGameProductid;
}

[System.Serializable]
public class PlayerSkinDataTxt : AbstractEntity<int>
{

    public string name;
    public string description;
    public float money;
}
}

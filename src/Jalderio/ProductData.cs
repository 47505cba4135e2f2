/*
 * Serializable purchasable product entries with regional prices, image path, consumable type and
 * store product ids, paired with localized records carrying a name and money value.
 */
using System;

namespace Jalderio{
[System.Serializable]
public class ProductData : LocalizableEntity<int, ProductDataTxt>
{
    public float money;//美元价格
    public float ChinaPrice;//人民币价格
    public float JapanPrice;//日元价格
    public string imagePath;


    public ConsumableType IAPproductType;
    public string productid;//谷歌
    public string description;
    public string IAPproductid;//苹果
    public string DuGameProductid;
}

[System.Serializable]
public class ProductDataTxt : AbstractEntity<int>
{

    public string name;
    public float money;
}
}

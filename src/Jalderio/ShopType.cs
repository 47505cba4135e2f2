using UnityEngine;

namespace Jalderio
{
    /// <summary>
    /// 商品类型
    /// </summary>
    public enum ShopType
    {
        skinShop, // 皮肤商品
        productShop // 一般商品(只能购买一次)
    }
}

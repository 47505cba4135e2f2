// 周期类型
public enum ConsumableType
{
    Consumable, // 一次性的消费
    NonConsumable,// 非消费型，用于解锁一些付费项目
}

// 语种
public enum Language
{
    Chinese_ZH,
    English_US,
    Japanese_JP,
    Germany_Ger, //德语
    Russian_Rus, //俄语
    Italien_Ita, //意大利语
    Arabic_Arb, //阿拉伯语
    Spain_Esp, //西班牙语
    Korean_Kor, //韩国语
    Portuguese_Prt, //葡萄牙语
    Turkish_Tur, //土耳其语
    France_Fra, //法语
    Chinese_Hk, //中文繁体
}

// Pc 移动
public enum PlatformType
{
    PC,
    MOBILE,
    XBOX
}

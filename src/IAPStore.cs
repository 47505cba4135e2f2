/*
 * Runs Unity IAP purchasing for the game. On Awake, if the device has a network connection, it
 * registers each product from GameResInfo's product list and each consumable skin product, then
 * starts UnityPurchasing with itself as the listener. The store then calls back into OnInitialized
 * or OnInitializeFailed, and later into ProcessPurchase, OnPurchaseFailed and the Apple deferred
 * listener, each of which raises the matching static event for other code to handle.
 * OnPurchaseClicked goes through the controller kept from a successful initialization, so
 * initialization has to succeed before it is used.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Extension;
using Jalderio;
using System;

public class IAPStore : MonoBehaviour, IStoreListener {
	public static IAPStore instance;
	private IStoreController m_Controller;
	private IAppleExtensions m_Extensions;
	bool InternetAvailable;
	private bool purchaseAvailable = true;

	#region 使用协议
	public static System.Action processPurchase;//当购买成功的时候让大家响应这个事件
	public static System.Action onDeferred;//当网络有问题的时候统一响应
	public static System.Action onPurchaseFailed;//观察到购买失败情况

	#endregion

	#region 访问资源
	/// <summary>
	/// These are read from GameResInfo.instance when the component is constructed, so that instance
	/// must already exist before this object is created.
	/// </summary>
	private List<ProductData> productData=GameResInfo.instance.productData;
	private List<Jalderio.PlayerSkinData> skinData=GameResInfo.instance.playerSkinData;
	#endregion

	public void Awake()
	{
		if (instance == null) {
			instance = this;
		}
		if (Application.internetReachability==NetworkReachability.NotReachable) {//不可购买
			purchaseAvailable = false;
		} else {
			purchaseAvailable = true;
			if (!InternetAvailable) {
				InitUnityPurchase ();
			}
		} 
	}

	public void InitUnityPurchase()
	{
		var builder = StandardPurchasingModule.Instance();
		var _buildInstance = ConfigurationBuilder.Instance(builder);
		Debug.Log ("IAP:开始装载商品");
		for (int i = 0; i < productData.Count; i++) {
			_buildInstance.AddProduct(productData[i].IAPproductid,(ProductType)productData[i].IAPproductType);

		}
		for (int i = 0; i < skinData.Count; i++) {
			// Skins of any other product type are left out of the catalog, so they cannot be
			// bought through this store.
			if ((ProductType)skinData [i].IAPproductType == ProductType.Consumable) {
				_buildInstance.AddProduct (skinData [i].IAPproductid, (ProductType)skinData [i].IAPproductType);
			}
		}
		UnityPurchasing.Initialize(this,_buildInstance);
	}		

	public void OnInitialized(UnityEngine.Purchasing.IStoreController controller, UnityEngine.Purchasing.IExtensionProvider extensions)
	{
		m_Controller = controller;
		m_Extensions = extensions.GetExtension<IAppleExtensions>();
		m_Extensions.RegisterPurchaseDeferredListener( OnDeferred );
		InternetAvailable = true;
		Debug.Log ("In App 初始化成功");
	}
	public void OnInitializeFailed(UnityEngine.Purchasing.InitializationFailureReason error)
	{
		InternetAvailable = false;
	    // Only PurchasingUnavailable starts another full initialization; any other reason leaves
	    // the store uninitialized.
	    if (error== InitializationFailureReason.PurchasingUnavailable)
		{
			Debug.Log("In App 初始化失败,原因:" + error);
			InitUnityPurchase ();
		}
	}

	//当接受到支付成功时触发这个方法
	/// <summary>
	/// Processes the purchase.
	/// </summary>
	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
	{
		Debug.Log ("购买成功:ProcessPurchase");
		processPurchase ();
	    // Returning Complete marks the transaction finished right after the event handlers run, so
	    // Unity IAP does not keep it pending.
	    return PurchaseProcessingResult.Complete;
	}

	void OnDeferred(UnityEngine.Purchasing.Product item)
	{
		Debug.Log("当前网络速度较慢");
		onDeferred ();
	}
		
	public void OnPurchaseFailed(UnityEngine.Purchasing.Product item,PurchaseFailureReason r)
	{
		onPurchaseFailed ();
		Debug.Log ("购买失败");
	}
	//商品点击事件,通过获取下标实现查询商品类型，并执行购买处理
	public void OnPurchaseClicked(string productid)
	{
		if(productid == null) return;//一个为空的判定
		m_Controller.InitiatePurchase(productid);
		Debug.Log ("执行购买函数");
	}
}

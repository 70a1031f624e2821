using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// In-app purchases, rewarded video ads and AdBrix events. A paid purchase is granted through the
/// scene's InAppItemController; a watched ad hands on to MainController.UnityAddEnd, which reads
/// the "UnityAddState" the caller saved before showing the ad.
/// </summary>
public class csSolrofenInAppManager : MonoBehaviour
{
	public static csSolrofenInAppManager _instance = null;

	void Awake()
	{
		DontDestroyOnLoad(transform.gameObject);
	}

	public static csSolrofenInAppManager GetInstance()
	{
		if (_instance == null)
		{
			GameObject obj = new GameObject("SolrofenInAppManager");
			obj.AddComponent<csSolrofenInAppManager>();
			_instance = obj.GetComponent<csSolrofenInAppManager>();
		}

		return _instance;
	}

	/// <summary>
	/// The store's price text for the product, shown on the buy buttons.
	/// </summary>
	public string GetPriceInfo(string _productId)
	{
		return Store.Billing.GetPrice(_productId);
	}

	public void PurchaseItem(string _productId)
	{
		Debug.Log("PurchaseItem === " + _productId);
		Store.Billing.Purchase(_productId, PurchaseResult);
	}

	/// <summary>
	/// Store answer: only a paid product is handed to the game's granting code.
	/// </summary>
	void PurchaseResult(string _productId, bool _paid)
	{
		if (_paid == false)
		{
			Debug.Log("Purchase not paid === " + _productId);
			return;
		}

		GameObject inAppObj = GameObject.Find("InAppItemController");
		csInAppItemController inAppController = inAppObj.GetComponent<csInAppItemController>();
		inAppController.Listener(_productId);
	}

	/// <summary>
	/// Products the store reports as owned are granted again like paid purchases.
	/// </summary>
	public void RestoreIphone()
	{
		Store.Billing.Restore(RestoreResult);
	}

	void RestoreResult(List<string> _productList)
	{
		for (int i = 0; i < _productList.Count; i++)
		{
			PurchaseResult(_productList[i], true);
		}
	}

	public bool GetEnableReadyUnityAD()
	{
		return Ads.AdService.IsReady();
	}

	/// <summary>
	/// An ad watched to its end hands on to the main controller's reward.
	/// </summary>
	public void ShowUnityAD()
	{
		Ads.AdService.Show(UnityADResult);
	}

	void UnityADResult(bool _watched)
	{
		if (_watched == false)
		{
			Debug.Log("Unity Ads not watched");
			return;
		}

		Debug.Log("Unity Ads shown === " + csPlayerSecure.GetInstance().GetString("UnityAddState"));
		GameObject mainObj = GameObject.Find("MainController");
		mainObj.GetComponent<csMainGameController>().UnityAddEnd();
	}

	public void AdBrixState_retention(string _eventName)
	{
		Debug.Log("AdBrix retention === " + _eventName);
	}
}

/*
 * Grants in-app purchases by linking EasyStoreKit transaction events to the game's store data and
 * purchase panel. Awake stores the component in the static instance, and InitIAPUtils must run
 * after that, or instance is still null. Purchased and restored transactions both go through
 * ProcessSuc, which finds the product in StaticDataManager.storeProductLib by its store identifier
 * and applies each reward in its parameter string. Failures and cancellations only reach the
 * purchase panel while it is active.
 */
using UnityEngine;
using System;

public class IAPUtils : MonoBehaviour
{
	public static IAPUtils instance;
	private StoreKitProduct[] productList;

	void Awake()
	{
		instance = this;
	}


	/// <summary>
	/// Each call adds another set of handlers, so calling it twice makes every event run its
	/// handler twice.
	/// </summary>
	public static void InitIAPUtils()
	{
		instance.ConfigureStoreKitEvents();
	}

	void ConfigureStoreKitEvents()
	{
		Debug.LogError("Configure store kit events");
		EasyStoreKit.productsLoadedEvent += ProductsLoaded;
		EasyStoreKit.transactionPurchasedEvent += TransactionPurchased;
		EasyStoreKit.transactionFailedEvent += TransactionFailed;
		EasyStoreKit.transactionRestoredEvent += TransactionRestored;
		EasyStoreKit.transactionCancelledEvent += TransactionCancelled;
		EasyStoreKit.restoreCompletedEvent += RestoreCompleted;
		EasyStoreKit.restoreFailedEvent += RestoreFailed;
	}
		
	private void ProductsLoaded(StoreKitProduct[] products)
	{
		productList = products;
	}

	public void TransactionPurchased(string productIdentifier)
	{
		ProcessSuc(productIdentifier);
	}

	/// <summary>
	/// When the panel is hidden, the failure is dropped and no message is shown.
	/// </summary>
	public void TransactionFailed(string productIdentifier, string errorMessage)
	{
		if(UIManager.instance.purchasePanel.gameObject.activeSelf)
		{
			UIManager.instance.purchasePanel.OnBuyItemCallback(false,productIdentifier, errorMessage);
		}
	}

	/// <summary>
	/// A restore takes the same path as a purchase, so the product's rewards are applied again.
	/// </summary>
	private void TransactionRestored(string productIdentifier)
	{
		ProcessSuc(productIdentifier);
	}

	private void TransactionCancelled(string productIdentifier)
	{
		if(UIManager.instance.purchasePanel.gameObject.activeSelf)
		{
			UIManager.instance.purchasePanel.OnBuyItemCallback_Cancel();
		}
	}

	private void RestoreCompleted()
	{
		
	}

	private void RestoreFailed(string errorMessage)
	{
		
	}

	/// <summary>
	/// Scans every store entry without stopping at the first match, so each entry with this
	/// netProductId is processed.
	/// </summary>
	void ProcessSuc(string productIdentifier)
	{
		Debug.Log("Process puchase suc : " + productIdentifier);
		for(int i = 0;i < StaticDataManager.storeProductLib.productList.Length;i++)
		{
			if(productIdentifier == StaticDataManager.storeProductLib.productList[i].netProductId)
			{
				if(StaticDataManager.storeProductLib.productList[i].productId == 101100)
				{
					RuntimeDataManager.worldData.isBuy100Soul = true;
					RuntimeDataManager.worldData.SaveRuntimeData();
				}

				// productParam1 holds reward entries of the form Key:Value; keys other than the
				// four cases below are ignored.
				string[] productDeatilProperty = DataUtils.SplitStringToStringList(StaticDataManager.storeProductLib.productList[i].productParam1);

				for(int j = 0;j < productDeatilProperty.Length;j++)
				{
					string[] productDeatilPropertyDetail = productDeatilProperty[j].Split(':');
					switch(productDeatilPropertyDetail[0])
					{
					case "AddSoul":
						int inGameAddSoulAmount = Fun.GetInt(productDeatilPropertyDetail[1]);
						// Souls go straight to the player only in the MainHome scene with a live
						// player; otherwise the identifier is saved for later. For example, 50
						// souls plus AddSoul:100 gives 150, which is set on both the player and
						// the saved world data.
						if(Application.loadedLevelName.Contains("MainHome") && CombatFieldInfo.instance.mainPlayer != null)
						{
							int inGameCurSoul = CombatFieldInfo.instance.mainPlayer.soul;
							inGameCurSoul += inGameAddSoulAmount;
							CombatFieldInfo.instance.mainPlayer.SetSoul(inGameCurSoul);
							RuntimeDataManager.worldData.SetCurSoul(inGameCurSoul,true);

							UIManager.instance.purchasePanel.gameObject.SetActive(true);
							UIManager.instance.purchasePanel.OnBuyItemCallback(true,productIdentifier,String.Empty);
						}
						else
						{
							RuntimeDataManager.worldData.AddPurchasedItem(productIdentifier);
						}
						break;
					case "UnlockEquip":
						// The value must match an ENUM_EquipType member name exactly, or
						// Enum.Parse throws.
						EnumDefine.ENUM_EquipType unlockEquipType = (EnumDefine.ENUM_EquipType)Enum.Parse(typeof(EnumDefine.ENUM_EquipType),productDeatilPropertyDetail[1]);
						RuntimeDataManager.equipData.UnlockEquipType(unlockEquipType);
						//Set the save to upload data
						RuntimeDataManager.UpdateUserData(false,false,true,false,false,false,false,false);

						UIManager.instance.purchasePanel.gameObject.SetActive(true);
						UIManager.instance.purchasePanel.OnBuyItemCallback(true,productIdentifier,String.Empty);
						break;
					case "UnlockPet":
						int petId = Fun.GetInt(productDeatilPropertyDetail[1]);
						RuntimeDataManager.petData.UnlockPet(petId);

						//Set the save to upload data
						RuntimeDataManager.UpdateUserData(false,false,false,false,false,false,true,false);
						UIManager.instance.purchasePanel.gameObject.SetActive(true);
						UIManager.instance.purchasePanel.OnBuyItemCallback(true,productIdentifier,String.Empty);
						break;
					case "UnlockHairStyle":
						RuntimeDataManager.worldData.UnlockHair();
						//Set the save to upload data
						RuntimeDataManager.UpdateUserData(false,true,true,true,true,true,true,true);

						UIManager.instance.purchasePanel.gameObject.SetActive(true);
						UIManager.instance.purchasePanel.OnBuyItemCallback(true,productIdentifier,String.Empty);
						break;
					}
				}
			}
		}
	}
}

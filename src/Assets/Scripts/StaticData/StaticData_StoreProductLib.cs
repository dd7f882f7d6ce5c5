/*
 * Loads the store product table from StoreProductLib.bytes and hands the platform product ids to
 * the purchase layer. InitGameData parses two header lines, then one product per line, collecting
 * each netProductId in file order. After the array is built it calls IAPUtils.InitIAPUtils, gives
 * the ids to EasyStoreKit.AssignIdentifiers and calls EasyStoreKit.LoadProducts, so every load
 * also restarts the store setup. Each item resolves its name, description and price through the
 * language library, and productPrice picks the price for the current platform.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public class StaticData_StoreProductLib : GameData
{
    public StaticData_ProductItem[] productList;

    public StaticData_StoreProductLib()
    {
        dataName = "StaticData_StoreProductLib";
    }

    public override void InitGameData()
    {
        base.InitGameData();
        List<StaticData_ProductItem> tmpList = new List<StaticData_ProductItem>();
        // Collects one store identifier per row, including duplicates and empty cells, in the
        // order of the rows.
        List<string> endScriptesProductIds = new List<string>();
        
        byte[] bytes = File.ReadAllBytes(Config.PersistentPath + "/StaticDataTXT/" + "StoreProductLib.bytes");
        string txt = DataUtils.GetString(bytes);
        string[] arrayLine = txt.Split('\n');

        for (int i = 2; i < arrayLine.Length; ++i)
        {
            string[] arrayStr = arrayLine[i].Split('\t');
            StaticData_ProductItem item = new StaticData_ProductItem();
            item.productId = Fun.GetInt(arrayStr[0]);
            item._productName = arrayStr[1];
            item._productDes = arrayStr[2];
            item.netProductId = arrayStr[3];
            item.productIcon = arrayStr[4];
            item._productPirceWX = arrayStr[5];
            item._productPriceIOS = arrayStr[6];
            item._productPriceMIGU = arrayStr[7];
            item.productParam1 = arrayStr[8];
            item.prodcutWXPrice = Fun.GetInt(arrayStr[9]);
            item.isStoreItem = Fun.GetBool(arrayStr[10]);
            item.isStoreItemMiGu = Fun.GetBool(arrayStr[11]);
            item.miguIdx = arrayStr[12];
            item.talkingDataIdx = arrayStr[13];
            endScriptesProductIds.Add(item.netProductId);
            tmpList.Add(item);
        }
        productList = tmpList.ToArray();
        // Identifiers are assigned only after the whole table parses, and before LoadProducts,
        // which needs them. A parse failure stops here before any store call.
        IAPUtils.InitIAPUtils();
        EasyStoreKit.AssignIdentifiers(endScriptesProductIds.ToArray());
        EasyStoreKit.LoadProducts();
    }

    /// <summary>
    /// Linear scan by productId that returns the first match, or null.
    /// </summary>
    public StaticData_ProductItem GetStoreProductById(int id)
    {
        for (int i = 0; i < productList.Length; ++i)
        {
            if (productList[i].productId == id)
            {
                return productList[i];
            }
        }
        return null;
    }
}

public class StaticData_ProductItem
{
    public int productId;
    public string _productName;
    public string _productDes;
    public string netProductId;
    public string productIcon;
    /// <summary>
    /// This and the two price fields after it are language keys, resolved through languageLib by
    /// productPriceWX, productPriceIOS and productPriceMIGU.
    /// </summary>
    public string _productPirceWX;
    public string _productPriceIOS;
    public string _productPriceMIGU;
    public string productParam1;
    /// <summary>
    /// Numeric price parsed from column 9, kept apart from the localized price strings.
    /// </summary>
    public int prodcutWXPrice;
    public bool isStoreItem;
    public bool isStoreItemMiGu;
    public string miguIdx;
    public string talkingDataIdx;

    public string productName
    {
        get
        {
            return StaticDataManager.languageLib.GetLanaguage(_productName);
        }
    }

    public string productDes
    {
        get
        {
            return StaticDataManager.languageLib.GetLanaguage(_productDes);
        }
    }

    /// <summary>
    /// Selects a localized price by HotUpdate.instance.platformIdx: the MIGU platform gets the MIGU
    /// price, the official platform gets the WX price, and any other value falls back to the iOS
    /// price.
    /// </summary>
    public string productPrice
    {
        get
        {
            if (HotUpdate.instance.platformIdx == Config.PLATFORM_MIGU)
            {
                return productPriceMIGU;
            }
            else if (HotUpdate.instance.platformIdx == Config.PLATFORM_OFFICAL || HotUpdate.instance.platformIdx == Config.PLATFORM_OFFICAL)
            {
                return productPriceWX;
            }
            else
            {
                return productPriceIOS;
            }
        }
    }

    public string productPriceWX
    {
        get
        {
            return StaticDataManager.languageLib.GetLanaguage(_productPirceWX);
        }
    }

    public string productPriceIOS
    {
        get
        {
            return StaticDataManager.languageLib.GetLanaguage(_productPriceIOS);
        }
    }

    public string productPriceMIGU
    {
        get
        {
            return StaticDataManager.languageLib.GetLanaguage(_productPriceMIGU);
        }
    }
}

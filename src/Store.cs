/*
 * Defines a product record and a singleton store that holds three server-supplied shop lists and a
 * fixed product table, and routes the server's order-transaction replies. Game data for id 9999
 * builds the product table, and the Set*ListData methods fill the shop lists and their id lists.
 * DealOrderTransaction classifies a reply by product id. It either confirms the purchase with the
 * server through DealSolvoraProduct, or it passes the reply to ShowAuthLimit. ShowAuthLimit checks
 * the result code, then ReqSdkBuy fills in product details from Config and SdkBuy calls the
 * platform SDK. The lists must be filled before replies arrive, or the ids match nothing.
 */
namespace Fish
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// prodType defaults to 1 and decides routing in Store.DealOrderTransaction. Type 2 goes
    /// through the result-code checks and the SDK purchase, and other types go to the server buy
    /// request.
    /// </summary>
    public class StoreProduct
    {
        public string id = "";
        public string displayName = "";
        public int prodType = 1;
        public int innerId;
        public int solvoraFeeContent;
        public int price;

        public StoreProduct()
        {
        }

        public StoreProduct(string id_, int prodType_, int price_)
        {
            this.id = id_;
            this.prodType = prodType_;
            this.price = price_;
        }
    }

    public class Store
    {
        public int isPenny;
        public static Store inst = new Store();
        /// <summary>
        /// Full shop entries as sent by the server; each has a matching id list below that
        /// DealOrderTransaction uses for membership tests.
        /// </summary>
        public List<MsgStoreConfigFishUpdate.StoreChip> chipShopLists = new List<MsgStoreConfigFishUpdate.StoreChip>();
        public List<MsgStoreConfigFishUpdate.StoreDiamond> diamondShopLists = new List<MsgStoreConfigFishUpdate.StoreDiamond>();
        public List<MsgStoreConfigFishUpdate.StoreConch> conchShopLists = new List<MsgStoreConfigFishUpdate.StoreConch>();

        /// <summary>
        /// Rebuilt from the matching shop list by the Set*ListData methods; only the ids are kept.
        /// </summary>
        public List<string> chipProductList = new List<string>();
        public List<string> diamondProductList = new List<string>();
        public List<string> conchProductList = new List<string>();
        /// <summary>
        /// Fixed product table keyed by product id, filled only by InitProduct.
        /// </summary>
        public Dictionary<string, StoreProduct> normalProductList = new Dictionary<string, StoreProduct>();
        /// <summary>
        /// Creates a new instance only if inst has been set to null; otherwise it returns the one
        /// made by the field initializer.
        /// </summary>
        public static Store Inst
        {
            get
            {
                if (inst == null)
                {
                    inst = new Store();
                }
                return inst;
            }
        }

        /// <summary>
        /// Only game id 9999 updates the penny flag and rebuilds the product table, so the table
        /// stays empty until that message arrives.
        /// </summary>
        public void SetGameData(MsgGameData data)
        {
            if (data.gameId == 9999)
            {
                this.isPenny = data.gdata.penny;
                this.InitProduct();
            }
        }
       
        /// <summary>
        /// Clears before adding because Dictionary.Add throws on a duplicate key; each id below
        /// must therefore be distinct, and a second call rebuilds the same table.
        /// </summary>
        public void InitProduct()
        {
            this.normalProductList.Clear();

            // This entry and the GIFTSTORE group use prodType 2, so DealOrderTransaction sends
            // them through ShowAuthLimit and on to the SDK purchase.
            var product0 = new StoreProduct("TY28P000610102", 2, 6);
            this.normalProductList.Add(product0.id, product0);

            var product2 = new StoreProduct("TY28_TEXMEMBER30", 1, 28);
            this.normalProductList.Add(product2.id, product2);

            var product3 = new StoreProduct("TY28TEXGUF0198001", 1, 198);
            this.normalProductList.Add(product3.id, product3);
            
            var product4 = new StoreProduct("TY28GIFTSTORE12101", 2, 30);
            this.normalProductList.Add(product4.id, product4);
            
            var product5 = new StoreProduct("TY28GIFTSTORE12202", 2, 98);
            this.normalProductList.Add(product5.id, product5);
            
            var product6 = new StoreProduct("TY28GIFTSTORE12203", 2, 198);
            this.normalProductList.Add(product6.id, product6);
            
            var product7 = new StoreProduct("TY28GIFTSTORE12204", 2, 328);
            this.normalProductList.Add(product7.id, product7);
            
            var product8 = new StoreProduct("TY28GIFTSTORE12205", 2, 648);
            this.normalProductList.Add(product8.id, product8);
            
            var product9 = new StoreProduct("TY28GIFTSTORE12206", 2, 12);
            this.normalProductList.Add(product9.id, product9);
            
            var product10 = new StoreProduct("TY28GIFTSTORE12207", 2, 30);
            this.normalProductList.Add(product10.id, product10);
            
            var product11 = new StoreProduct("TY28GIFTSTORE12208", 2, 98);
            this.normalProductList.Add(product11.id, product11);
            
            var product12 = new StoreProduct("TY28GIFTSTORE12209", 2, 1);
            this.normalProductList.Add(product12.id, product12);
            
            // The TEX gift-store group repeats the GIFTSTORE suffixes and prices with prodType 1,
            // so these products take the server buy request through DealSolvoraProduct instead.
            var product13 = new StoreProduct("TY28TEXGIFTSTORE12101", 1, 30);
            this.normalProductList.Add(product13.id, product13);
            
            var product14 = new StoreProduct("TY28TEXGIFTSTORE12202", 1, 98);
            this.normalProductList.Add(product14.id, product14);
            
            var product15 = new StoreProduct("TY28TEXGIFTSTORE12203", 1, 198);
            this.normalProductList.Add(product15.id, product15);
            
            var product16 = new StoreProduct("TY28TEXGIFTSTORE12204", 1, 328);
            this.normalProductList.Add(product16.id, product16);
            
            var product17 = new StoreProduct("TY28TEXGIFTSTORE12205", 1, 648);
            this.normalProductList.Add(product17.id, product17);
            
            var product18 = new StoreProduct("TY28TEXGIFTSTORE12206", 1, 12);
            this.normalProductList.Add(product18.id, product18);
            
            var product19 = new StoreProduct("TY28TEXGIFTSTORE12207", 1, 30);
            this.normalProductList.Add(product19.id, product19);
            
            var product20 = new StoreProduct("TY28TEXGIFTSTORE12208", 1, 98);
            this.normalProductList.Add(product20.id, product20);
            
            var product21 = new StoreProduct("TY28TEXGIFTSTORE12209", 1, 1);
            this.normalProductList.Add(product21.id, product21);

            // From here to the end every entry has prodType 1 and so takes the DealSolvoraProduct
            // path.
            var product25 = new StoreProduct("TY28BKRPTEX01", 1, 6);
            this.normalProductList.Add(product25.id, product25);
            
            var product26 = new StoreProduct("TY28BKRPTEX02", 1, 12);
            this.normalProductList.Add(product26.id, product26);
            
            var product27 = new StoreProduct("TY28BKRPTEX03", 1, 30);
            this.normalProductList.Add(product27.id, product27);
            
            var product28 = new StoreProduct("TY28BKRPTEX04", 1, 98);
            this.normalProductList.Add(product28.id, product28);
            
            var product29 = new StoreProduct("TY28BKRPTEX05", 1, 198);
            this.normalProductList.Add(product29.id, product29);
            
            var product30 = new StoreProduct("TY28BKRPTEX06", 1, 328);
            this.normalProductList.Add(product30.id, product30);
            
            var product31 = new StoreProduct("TY28BKRPTEX07", 1, 648);
            this.normalProductList.Add(product31.id, product31);
           
            var product32 = new StoreProduct("TY28WS009810001", 1, 98);
            this.normalProductList.Add(product32.id, product32);
            
            var product33 = new StoreProduct("TY28WS019810001", 1, 198);
            this.normalProductList.Add(product33.id, product33);
            
            var product34 = new StoreProduct("TY28WS032810001", 1, 328);
            this.normalProductList.Add(product34.id, product34);
            
            var product35 = new StoreProduct("TY28WS064810001", 1, 648);
            this.normalProductList.Add(product35.id, product35);
            
            var product36 = new StoreProduct("TY28WH009810001", 1, 98);
            this.normalProductList.Add(product36.id, product36);
            
            var product37 = new StoreProduct("TY28WH019810001", 1, 198);
            this.normalProductList.Add(product37.id, product37);
            
            var product38 = new StoreProduct("TY28WH032810001", 1, 328);
            this.normalProductList.Add(product38.id, product38);
            
            var product39 = new StoreProduct("TY28WH064810001", 1, 648);
            this.normalProductList.Add(product39.id, product39);
            
            var product40 = new StoreProduct("TY28WO009810001", 1, 98);
            this.normalProductList.Add(product40.id, product40);
            
            var product41 = new StoreProduct("TY28WO019810001", 1, 198);
            this.normalProductList.Add(product41.id, product41);
            
            var product42 = new StoreProduct("TY28WO032810001", 1, 328);
            this.normalProductList.Add(product42.id, product42);
            
            var product43 = new StoreProduct("TY28WO064810001", 1, 648);
            this.normalProductList.Add(product43.id, product43);
            
            var product44 = new StoreProduct("TY28PG006010001", 1, 6);
            this.normalProductList.Add(product44.id, product44);
            
            var product45 = new StoreProduct("TY28PG012010001", 1, 12);
            this.normalProductList.Add(product45.id, product45);
            
            var product46 = new StoreProduct("TY28PG030010001", 1, 30);
            this.normalProductList.Add(product46.id, product46);
            
            var product47 = new StoreProduct("TY28PG098010001", 1, 98);
            this.normalProductList.Add(product47.id, product47);
            
            var product48 = new StoreProduct("TY28PG198010001", 1, 198);
            this.normalProductList.Add(product48.id, product48);
            
            var product49 = new StoreProduct("TY28PG328010001", 1, 328);
            this.normalProductList.Add(product49.id, product49);
            
            var product50 = new StoreProduct("TY28PG648010001", 1, 648);
            this.normalProductList.Add(product50.id, product50);
        }

        /// <summary>
        /// Keeps a reference to the passed list, not a copy, and rebuilds the id list from it;
        /// later changes to items show in chipShopLists but not in chipProductList.
        /// </summary>
        public void SetChipListData(List<MsgStoreConfigFishUpdate.StoreChip> items)
        {
            this.chipShopLists = items;
            this.chipProductList.Clear();
            for (int i = 0; i < items.Count; i++)
            {
                this.chipProductList.Add(items[i].id);
            }
        }

        /// <summary>
        /// Same pattern as the chip version: the list reference is kept and the id list is rebuilt
        /// from it.
        /// </summary>
        public void SetDiamondListData(List<MsgStoreConfigFishUpdate.StoreDiamond> items)
        {
            this.diamondShopLists = items;
            this.diamondProductList.Clear();
            for (int j = 0; j < items.Count; j++)
            {
                this.diamondProductList.Add(items[j].id);
            }
        }

        /// <summary>
        /// Same as the chip version; the loop reads through conchShopLists, which is the same list
        /// object as items.
        /// </summary>
        public void SetConchListData(List<MsgStoreConfigFishUpdate.StoreConch> items)
        {
            this.conchShopLists = items;
            this.conchProductList.Clear();
            for (int i = 0; i < this.conchShopLists.Count; i++)
            {
                this.conchProductList.Add(this.conchShopLists[i].id);
            }
        }

        /// <summary>
        /// Inner id 10808 returns a fixed id without searching. Otherwise the first conch entry
        /// with a matching innerId wins, and null means no match, which StoreEx.Buy treats as
        /// nothing to buy.
        /// </summary>
        public string GetConchProdId(int innerId)
        {
            if (innerId == 10808)
            {
                return "TY28T000102";
            }
            for (int i = 0; i < this.conchShopLists.Count; i++)
            {
                MsgStoreConfigFishUpdate.StoreConch conch = this.conchShopLists[i];
                if (conch.innerId == innerId)
                {
                    return conch.id;
                }
            }
            return null;
        }

        /// <summary>
        /// Checks the chip, diamond, normal-table and conch ids in that order, and the first match
        /// decides the path; an id in none of them is dropped with no message.
        /// </summary>
        public void DealOrderTransaction(MsgStoreFishOrderTransaction result)
        {
            if (this.chipProductList.Contains(result.prodId))
            {
                this.DealSolvoraProduct(result);
            }
            else if (this.diamondProductList.Contains(result.prodId))
            {
                this.DealSolvoraProduct(result);
            }
            else if (this.normalProductList.ContainsKey(result.prodId))
            {
                // Within the fixed table, prodType 2 products need the code checks and the SDK
                // purchase, while other types are confirmed with the server directly.
                if (this.normalProductList[result.prodId].prodType == 2)
                {
                    this.ShowAuthLimit(result);
                }
                else
                {
                    this.DealSolvoraProduct(result);
                }
            }
            else if (this.conchProductList.Contains(result.prodId) || (result.prodId == "TY28T000102"))
            {
                this.ShowAuthLimit(result);
            }
        }

        /// <summary>
        /// Display name and price come from Config, not from normalProductList, and the result is
        /// passed straight to the SDK call.
        /// </summary>
        public void ReqSdkBuy(string prodId, string orderId)
        {
            StoreProduct product = this.SupplementProductConf(prodId);
            this.SdkBuy(prodId, orderId, product);
        }

        /// <summary>
        /// The fourteen listed ids use buyCoinDirect and every other id uses payDiamond. The two
        /// calls take the display name and the quantity "1" in swapped positions, so each call must
        /// keep its own argument order. The price is passed as its decimal string, so 98 becomes
        /// "98".
        /// </summary>
        public void SdkBuy(string prodId, string orderId, StoreProduct product)
        {
            switch (prodId)
            {
                case "TY28C000610101":
                case "TY28C001210102":
                case "TY28C003010103":
                case "TY28C009810104":
                case "TY28C019810105":
                case "TY28C032810106":
                case "TY28C064810107":
                case "TY28C000611101":
                case "TY28C001211102":
                case "TY28C003011103":
                case "TY28C009811104":
                case "TY28C019811105":
                case "TY28C032811106":
                case "TY28C064811107":
                    Framework4Unity.Instance.sdkInterface.buyCoinDirect(prodId, product.displayName, "1", product.price.ToString(), "", orderId, 0, Me.userId);
                    break;

                default:
                    // When reached from ReqSdkBuy, product is never null, but a product missing
                    // from Config arrives with an empty name and price 0.
                    Framework4Unity.Instance.sdkInterface.payDiamond(prodId, "1", product.displayName, product.price.ToString(), "", orderId, 0, Me.userId);
                    break;
            }
        }

        /// <summary>
        /// A zero code means the order was accepted, and the purchase is sent to the server with
        /// the same product and order id. Any other code shows its text from errorInfo, or shows
        /// nothing if that code has no entry.
        /// </summary>
        public void DealSolvoraProduct(MsgStoreFishOrderTransaction result)
        {
            if (result.code == 0)
            {
                NetSender.StoreFishBuy(result.prodId, result.orderId);
            }
            else
            {
                string tip;
                if (result.errorInfo.TryGetValue(result.code, out tip))
                {
                    MessageBox.Inst.Show(tip);
                }
            }
        }

        /// <summary>
        /// A zero code goes on to the SDK purchase through ReqSdkBuy. The next three branches
        /// handle fixed codes, and any other code falls back to errorInfo as DealSolvoraProduct
        /// does.
        /// </summary>
        private void ShowAuthLimit(MsgStoreFishOrderTransaction result)
        {
            if (result.code == 0)
            {
                this.ReqSdkBuy(result.prodId, result.orderId);
            }
            else if (result.code == 30300)
            {
                // Raises the certification_tip event with the argument 2 for listeners to act on.
                EventCenter.Trigger("certification_tip", new object[] { 2 });
            }
            else if (result.code == 30301)
            {
                // Codes 30301, 30302 and 30303 show fixed notices built into the client, so any
                // errorInfo text for these codes is never shown.
                MessageBox.Inst.Show("根据国家新闻出版署《关于防止未成年人沉迷网络游戏的通知》要求，您未满8周岁，无法进行充值");
            }
            else if ((result.code == 30302) || (result.code == 30303))
            {
                MessageBox.Inst.Show("根据国家新闻出版署《关于防止未成年人沉迷网络游戏的通知》要求，您的充值金额已达上限，无法继续充值");
            }
            else
            {
                string tip;
                if (result.errorInfo.TryGetValue(result.code, out tip))
                {
                    MessageBox.Inst.Show(tip);
                }
            }
        }

        /// <summary>
        /// Returns a new product even when Config has no entry, keeping the defaults: empty id and
        /// name, prodType 1 and price 0.
        /// </summary>
        private StoreProduct SupplementProductConf(string productId)
        {
            StoreProduct product = new StoreProduct();
            Config.ProductConf conf = Config.GetProduct(productId);
            if (conf != null)
            {
                product.displayName = conf.displayName;
                product.id = conf.id;
                product.price = conf.price;
                product.prodType = conf.prodType;
            }
            return product;
        }
    }
}

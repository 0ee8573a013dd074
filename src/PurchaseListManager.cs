/*
 * Loads the purchase list from the server, then asks the native layer for store purchase details.
 * On a successful list fetch, it stores the items and subscribes to the native receiver before
 * requesting the data. The native JSON reply is parsed from its ItemList entry into
 * PurchaseDetailModel objects. Each parsed detail is attached by productId to the matching server
 * item through SetMarketData. A failed parse retries the native request, up to three attempts,
 * while no list has been parsed yet.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;
using President;
using President.Models;

namespace President
{
    public class PurchaseListManager : Singleton<PurchaseListManager>
    {
        public List<PurchaseDetailModel> nativeList
        {
            get { return m_nativeList; }
        }

        public List<PurchaseModel> purchaseList
        {
            get { return m_purchaseList; }
        }

        public PurchaseListResult purchaseResult
        {
            get { return m_purchaseResult; }
        }

        public List<string> productIds
        {
            // Built fresh from purchaseList on each read.
            get {  return purchaseList.Select(x => x.productId).ToList(); }
        }

        private List<PurchaseDetailModel> m_nativeList;
        private List<PurchaseModel> m_purchaseList;
        private PurchaseListResult m_purchaseResult;
        private int retry;

        private const string ANDROID_LIST_KEY = "ItemList";

        public void SetListData()
        {
            CheckDB();
        }

        private void CheckDB()
        {
            HttpManager.I.PurchaseList((e, m) => 
                {
                    // On a server error nothing is stored or retried.
                    if (!e.hasError)
                    {
                        m_purchaseResult = m;
                        m_purchaseList = m_purchaseResult.items;
                        // Resetting here gives each successful list fetch three native attempts.
                        retry = 0;
                        CheckNative();
                    }

                }
            );
        }

        private void CheckNative()
        {
            // Attempts 0, 1 and 2 run; after the third failed parse the native request stops.
            if (retry < 3)
            {
                // Subscribed once per attempt and removed as soon as a reply arrives, so each
                // request is handled once.
                SingletonBehaviour<NativeReceiver>.Instance.OnReceivePurchaseDetail += DeserializeNative;
                Native.Instance.GetPurchaseData();
            }
        }

        private void DeserializeNative(string json)
        {
            SingletonBehaviour<NativeReceiver>.Instance.OnReceivePurchaseDetail -= DeserializeNative;

            if (!string.IsNullOrEmpty(json))
            {
                try
                {
                    var dict = MiniJSON.Json.Deserialize(json) as Dictionary<string, object>;
                    // The native reply is a JSON object whose item array sits under ItemList.
                    m_nativeList = ObjSerializer.Deserialize<List<PurchaseDetailModel>>(new DeserializationRoot(dict[ANDROID_LIST_KEY]));
                }
                catch(Exception ex)
                { 
                    ex.DetectUnsupportedException();
                    // A failed parse retries only when no list was parsed earlier; otherwise the
                    // earlier list is used for the matching below.
                    if(m_nativeList == null)
                    {
                        retry ++;
                        CheckNative();
                        return;
                    }
                }

                foreach (var n in nativeList)
                {
                    // The first server item with the same productId receives the market data;
                    // native entries with no match are ignored.
                    var d = purchaseList.Find((x) => x.productId == n.productId);

                    if (d != null)
                    {
                        d.SetMarketData(n);
                    }
                }
            }
        }
    }
}

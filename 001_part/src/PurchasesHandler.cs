/*
 * Starts store purchases through PurchaseManager and handles its completion callback. On success
 * it either runs the coin multiplier action, adds a fixed coin amount, moves a pending gifted item
 * into its target entity and inventory, or applies a store reward and shows a popup. If the "GUI"
 * object is missing when a popup is due, the popup is queued and shown in LateUpdate once the
 * object is found. Start must run before any callback arrives, because it subscribes BuyCoinsDone
 * and creates the queue.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Talvovik.EntitySystem;
using Talvovik.Mechanics;

public class PurchasesHandler : MonoBehaviour
{
    /// <summary>
    /// Cached "GUI" object. It can be null when Start runs; LateUpdate keeps searching for it while
    /// popups are queued.
    /// </summary>
    GameObject GUIPopUp;
    PurchaseManager purchaseMgr;
    /// <summary>
    /// Popups waiting for the GUI object. BuyCoinsDone adds to it and LateUpdate empties it.
    /// </summary>
    private IList<PendingNotification> pendingList;

    // Use this for initialization
    void Start()
    {
        purchaseMgr = PurchaseManager.Instance;
        // Without this subscription BuyCoinsDone is never called, so no purchase result would be
        // applied.
        purchaseMgr.purchaseEventHandler += BuyCoinsDone;
        GUIPopUp = GameObject.Find("GUI");
        pendingList = new List<PendingNotification>();
    }

    void LateUpdate()
    {
        // Nothing happens on frames with an empty queue. Otherwise the object is searched for by
        // name until it appears, and all queued popups are shown on the first frame it is known.
        if (pendingList.Count > 0)
        {
            if (GUIPopUp != null)
            {
                foreach (PendingNotification notification in pendingList)
                {
                    GUIPopUp.GetComponent<PurchasedObjectPopUpManager>().LaunchPurchasedPopup(notification.storeEntity, notification.itemEntity);
                }
                // The list is cleared after the loop rather than inside it, because removing items
                // during a foreach over a List throws.
                pendingList.Clear();
            }
            else
                GUIPopUp = GameObject.Find("GUI");
        }
    }

    /// <summary>
    /// Store and item entity pair kept for a delayed popup. The constructor takes the store entity
    /// first, so both arguments can be IEntity and still not be swapped.
    /// </summary>
    private class PendingNotification
    {
        public IEntity itemEntity;
        public IEntity storeEntity;

        public PendingNotification(IEntity storeent,IEntity itement)
        {
            itemEntity = itement;
            storeEntity = storeent;
        }

    }

    /// <summary>
    /// The analytics "selected" event is sent only when Purchase reports that the purchase started.
    /// </summary>
    public void DoPurchase(IPurchaseable purchaseable)
    {            
        Debug.Log("Trying to purchase: " + purchaseable.ProductID);
        bool sucessfulPurchaseStart = purchaseMgr.Purchase(purchaseable.ProductID);
        if (sucessfulPurchaseStart)
            AnalyticsManager.Instance.RegisterEvent("business.store.item.selected:productid=" + purchaseable.ProductID);
    }

    /// <summary>
    /// PurchaseManager calls this on completion. It first looks for a PendingPurchases child whose
    /// name contains the product id. The match is a substring match and only the first match
    /// counts, so product "tier50" also matches a child named "tier50x".
    /// </summary>
    void BuyCoinsDone(string productId, PurchaseManager.PurchaseResult result)
    {
        IEntity purchaseables = EntitySystem.FindEntity("PurchaseableItems");
        IEntity list = EntitySystem.FindEntity("Stats/Attributes/PendingPurchases");
        IEntity donationTarget = null;
        bool isSubscribedToDominion = false;
        foreach (IEntity child in list.Childs)
        {
            if (child.Name.Contains(productId))
            {
                isSubscribedToDominion = true;
                donationTarget = child;
                break;
            }
        }

        // The fixed product ids are checked before the pending match. A pending entry whose name
        // contains, say, "coinsX2" therefore gets the multiplier action and no item transfer, but
        // it is still removed at the end.
        if (result == PurchaseManager.PurchaseResult.SUCCESSFUL)
        {
            AnalyticsManager.Instance.RegisterEvent("business.store.item.successful:productid=" + productId);
            TalvovikManager talvovikMgr = TalvovikManager.Instance;

            if (productId == "coinsX2")
            {
                talvovikMgr.doAction("ActionMultiplyCoinsX2");
            }
            else if (productId == "tier01v1")
            {
                // Coins are added straight to the "Coins" attribute, for example 10000 for
                // tier01v1. These amounts must match the titles shown in
                // VirtualGoodsScrollerManager.
                talvovikMgr.attributes["Coins"].Value += 10000;
            }
            else if (productId == "tier04v1")
            {
                talvovikMgr.attributes["Coins"].Value += 45000;
            }
            else if (productId == "tier06v1")
            {
                talvovikMgr.attributes["Coins"].Value += 95000;
            }
            else if (productId == "tier16v1")
            {
                talvovikMgr.attributes["Coins"].Value += 300000;
            }
            else if (productId == "tier50")
            {
                talvovikMgr.attributes["Coins"].Value += 1500000;
            }
            else if (isSubscribedToDominion)
            {
                Debug.Log("On list" + donationTarget.Name);
                // Gift path: the pending entry's description text is the path of the receiving
                // entity, and its first child is the gifted item. That item is moved from the
                // pending entry to the receiver, and a new entity with the same name and a
                // BaseStat of 1 is created for the inventory.
                IEntity entity = EntitySystem.FindEntity(donationTarget.Get<IDescription>().Text);
                IEntity donatedEntity = donationTarget.GetChild(0);
                donationTarget.Deatach(donatedEntity);
                entity.Atach(donatedEntity);
                IEntity someEntity = EntitySystem.CreateEntity(donatedEntity.Name);
                IStat stat = new BaseStat(1);
                someEntity.Add(stat);
                Debug.Log("Equip Item " + donatedEntity.Name);
                IList<string> path = GameObject.Find("GameMechanics").GetComponent<GameMechanics>().getEntityPathInList(donatedEntity);
                IEntity inventory = EntitySystem.FindEntity(GameObject.Find("GameMechanics").GetComponent<GameMechanics>().inventoryEntity);
                // The last path element is skipped, so the walk stops at the parent. For path [A,
                // B, C] the new entity is attached under inventory/A/B.
                for (int i = 0; i < path.Count - 1; i++)
                {
                    Debug.Log("path part is " + path[i]);
                    inventory = inventory.FindChild(path[i]);
                }
                inventory.Atach(someEntity);
                GameObject.Find("GameMechanics").GetComponent<GameMechanics>().CopyColoredPattern(donatedEntity, someEntity);
                GameObject.Find("Pet").GetComponent<EquipmentManager>().SaveEquipment(donatedEntity, string.Empty);
                GameObject.Find("Pet").GetComponent<EquipmentManager>().LoadEquipment();
            }
            else if (purchaseables != null)
            {
                // Generic products: a PurchaseableItems child is named by product id. Its
                // description text is appended to "Store" and "Items" to find the store and item
                // entities. The reward is applied now, and the popup is shown now or queued.
                IEntity purchaseableEntity = purchaseables.FindChild(productId);
                if (purchaseableEntity != null)
                {
                    IEntity storeEntity = EntitySystem.FindEntity("Store" + purchaseableEntity.Get<IDescription>().Text);
                    Debug.Log("The purchased item matches with" + storeEntity.Name);
                    IEntity entity = EntitySystem.FindEntity("Items" + purchaseableEntity.Get<IDescription>().Text);

                    RewardSystem.applyReward(storeEntity.Get<IReward>());
                    if (GUIPopUp != null)
                        GUIPopUp.GetComponent<PurchasedObjectPopUpManager>().LaunchPurchasedPopup(storeEntity, entity);
                    else
                        pendingList.Add(new PendingNotification(storeEntity, entity));
                }
                else
                {
                    Debug.Log("El productID " + productId + "no existe en purchaseable items");
                }

            }
            else
            {
                Debug.Log("Purchaseable items no está definido");
            }
            // The game is saved only on success, after whichever branch ran.
            talvovikMgr.Save();
        }
        else if (result == PurchaseManager.PurchaseResult.CANCELLED)
            AnalyticsManager.Instance.RegisterEvent("business.store.item.cancelled:productid=" + productId);
        // The matched pending entry is removed whatever the result, so a cancelled or failed gift
        // also discards it. On success its child was already moved out.
        if (isSubscribedToDominion)
        {
            list.Deatach(donationTarget);
            EntitySystem.RemoveEntity(donationTarget);
        }
    }
}

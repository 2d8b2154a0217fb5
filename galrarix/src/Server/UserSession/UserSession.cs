/*
 * Keeps per-user session state on the server. A session Item is filled in by ValidateUser, which
 * stamps created and expires and copies each product in core.product.items into the session's
 * ProductList, syncing four process events per product. List holds the sessions behind a lock and
 * looks them up by ID using a cached last index. CleanUp drops expired sessions at most once every
 * 120 seconds, and Remove first runs each product's pending logoff event through a Resolver. Mount
 * and UnMount add or drop a product by mountID across every session, and the second namespace
 * holds plain holders for OAuth, feed key, detail editing, password and validation cache data.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;

namespace galrarix.Server.UserSession
{
    //---------------------------------------------------------------------------
    [System.Serializable]
    [System.Xml.Serialization.XmlType(Namespace = "Schema.UserSession", TypeName = "ProductItemProcessEventsItem")]

    public class ProductItemProcessEventsItem
    {
        /// <summary>
        /// Always records the active flag first, so an inactive event returns early and module and
        /// processItem keep whatever they held before, which is null on a fresh item.
        /// </summary>
        public void Sync(galrarix.Schema.Process.Event processEvent)
        {
            active = processEvent.Active();
            if (!active)
            {//-- Only sync and initialize if the event is active.
                return;
            }
            //-- Module is included so we can reference the core module cName collection to help resolve generally but also because we dont want to overwride the root processItem's module.
            module = processEvent.module;

            //-- When a process item has been included in an active process then copy it over as it will require a little bit earlier on
            processItem = processEvent.processItem;
        }
        public bool active;
        /// <summary>
        /// Remove runs a product's logoff event only while this is false.
        /// </summary>
        public bool initialized;
        public string values = "";
        /// <summary>
        /// Not written to XML, so after an XML round trip module and processItem are null.
        /// </summary>
        [XmlIgnore]
        public galrarix.Schema.Process.Module module;
        [XmlIgnore]
        public galrarix.Schema.Process.Item processItem;
    }
    //---------------------------------------------------------------------------
    [System.Serializable]
    [System.Xml.Serialization.XmlType(Namespace = "Schema.UserSession", TypeName = "ProductItemProcessEvents")]
    public class ProductItemProcessEvents
    {
        /// <summary>
        /// ValidateUser syncs all four events, but List.Remove only ever reads onUserLogoff.
        /// </summary>
        public ProductItemProcessEventsItem onUserValidation = new ProductItemProcessEventsItem();
        public ProductItemProcessEventsItem onUserLogon = new ProductItemProcessEventsItem();
        public ProductItemProcessEventsItem onUserLogoff = new ProductItemProcessEventsItem();
        public ProductItemProcessEventsItem onUserSuperField = new ProductItemProcessEventsItem();
    }

    //---------------------------------------------------------------------------
    [System.Serializable]
    [System.Xml.Serialization.XmlType(Namespace = "Schema.UserSession", TypeName = "ProductItem")]
    public class ProductItem
    {
        /// <summary>
        /// Assigns codeSub directly, so a null argument replaces the "" default and makes
        /// codeUnique throw when it reads Length.
        /// </summary>
        public ProductItem(Guid ID, string code, string codeSub, Guid mountID)
        {
            this.ID = ID;
            this.code = code;
            this.codeSub = codeSub;
            this.mountID = mountID;
        }
        public bool initialized = false;
        public Guid ID;
        public Guid mountID;
        /// <summary>
        /// Joins the two codes only when codeSub is non-empty: code "A" with codeSub "" gives "A",
        /// with codeSub "x" gives "A:x".
        /// </summary>
        public string codeUnique {
            get
            {
                if (codeSub.Length == 0)
                {
                    return code;
                }
                return code + ":" + codeSub;
            }
        }
        public string code = "";
        public string codeSub = "";
        public ProductItemProcessEvents processEvents = new ProductItemProcessEvents();
        public galrarix.Schema.State.List stateValues = new galrarix.Schema.State.List();
    }

    //---------------------------------------------------------------------------
    [System.Serializable]
    [System.Xml.Serialization.XmlType(Namespace = "Schema.UserSession", TypeName = "ProductList")]
    public class ProductList
    {
        /// <summary>
        /// Linear scan that returns the first item with a matching mountID; on no match the out
        /// value is null and the result false.
        /// </summary>
        public bool FindMountID(Guid ID, out ProductItem xitem)
        {
            for (int c = 0; c < items.Count; c++)
            {
                if (items[c].mountID.Equals(ID) == true)
                {
                    xitem = items[c];
                    return true;
                }
            }
            xitem = null;
            return false;
        }
        /// <summary>
        /// Removes only the first matching item, so if a mountID was added twice one copy stays.
        /// </summary>
        public bool RemoveMountID(Guid ID)
        {
            for (int c = 0; c < items.Count; c++)
            {
                if (items[c].mountID.Equals(ID) == true)
                {
                    ProductItem item = items[c];
                    items.Remove(item);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Serializes each entry as a ProductItem element directly, with no wrapping list element.
        /// </summary>
        [XmlElement("ProductItem")]
        public List<ProductItem> items = new List<ProductItem>();
    }






    //---------------------------------------------------------------------------
    [System.Serializable]
    [System.Xml.Serialization.XmlType(Namespace = "Schema.UserSession", TypeName = "ItemClient")]
    public class ItemClient
    {
        public App.AppID appID;
        public string userAccount = "";
        public string machineName = "";
    }
    //---------------------------------------------------------------------------
    [System.Serializable]
    [System.Xml.Serialization.XmlType(Namespace = "Schema.UserSession", TypeName = "Item")]
    public class Item
    {
        public galrarix.Server.User.Item user;
        /// <summary>
        /// Generated per instance; Transfer reports it as userSessionID and List.FindID matches on
        /// it.
        /// </summary>
        public Guid ID = Guid.NewGuid();
        public bool cultureCodeIsDifferent = false;
        public System.DateTime created;
        public System.DateTime expires;
        public double expiresAfterMinutes = 0.0d;
       
        public System.DateTime lastLogWriteTime;
        /// <summary>
        /// Set at construction, so a HeartBeat within the first 60 seconds of the session returns
        /// false without logging.
        /// </summary>
        private DateTime _sessionHeartBeatLastAccess = DateTime.Now;
        public bool siteSetupMode = false;


        /// <summary>
        /// Throttles heartbeat log entries to one per 60 seconds: last access at 10:00:00 and a
        /// call at 10:00:30 gives 10:01:00 later than now, so it returns false; a call at 10:01:05
        /// moves the timestamp and writes the entry. The timestamp moves even when userLog is null,
        /// true is returned only when an entry was written, and any exception yields false.
        /// </summary>
        public bool HeartBeat(Core core)
        {
            try
            {
                if (_sessionHeartBeatLastAccess.AddSeconds(60d).CompareTo(DateTime.Now) > 0)
                {
                    return false;
                }
                _sessionHeartBeatLastAccess = DateTime.Now;

                if (userLog != null)
                {
                    userLog.WriteLogonHeatBeatEntry(core);
                    return true;
                }
                return false;
            }
            catch
            {
                return false;
            }
        }

        public galrarix.Schema.Dictionary.LanguageItem language = new galrarix.Schema.Dictionary.LanguageItem();
        public string cultureCode = "";  //-- can be different to active user in certain circumstances.
        public string cultureCodeMatch = "";
        public string tableEventsProcessedCache = "";
        public ItemClient client = new ItemClient();

        public galrarix.Server.UserLog.Item userLog; 

        public galrarix.Query.SecurityRole.UserSession securityRoles;
        public ProductList product = new ProductList();

        public string channelUserSessionId = ""; //-- If the user session is linked to a web service then this must be non empty.
        public string userAuthHeader = ""; //-- If the user session was logged on with a app token then we have a users auth headers ready for the gateway side.
        public string userWinGroups = ""; //-- csv like list of windows groups that the user is a member of.
        public bool isPublic = false;
        public int statsQueryCount = 0; //-- The total number of queries processed when which is one of the stas.
        public galrarix.Schema.GeneralList.List _valueStoreList;

        /// <summary>
        /// Guards only this session's ValidateUser; it is a separate lock from the one in List.
        /// </summary>
        private object lockThis = new object();

        /// <summary>
        /// Passes 0, which ValidateUser treats as no explicit expiry.
        /// </summary>
        public bool ValidateUser(Core core, string code, string password)
        {
            return ValidateUser(core, code, password, 0.0d);
        }

        /// <summary>
        /// On failed credentials it returns false before touching created, expires or product. For
        /// a positive value such as 30 with created at 09:00, expires is 09:30. For zero or a
        /// negative value expires is three days out, and List.CleanUp skips such sessions entirely,
        /// so they are never removed by expiry.
        /// </summary>
        public bool ValidateUser(Core core, string code, string password, double expiresAfterMinutes)
        {
            lock (lockThis)
            {
                if (core.server.user.ValidateUser(code, password, false,  out user) == false)
                {
                    return false;
                }
                created = DateTime.Now;
                this.expiresAfterMinutes = expiresAfterMinutes; // 0 = no expiry
                if (expiresAfterMinutes <= 0.0d)
                {
                    expires = created.AddDays(3.0d); //- its effectivly saying no expiry on any references to this user.
                }
                else
                {
                    expires = created.AddMinutes(expiresAfterMinutes);
                }
                // Appends without clearing product.items, so each successful call on the same
                // session adds another full set of product entries.
                foreach (galrarix.Schema.Product.Item uitem in core.product.items)
                {
                    galrarix.Server.UserSession.ProductItem pitem = new galrarix.Server.UserSession.ProductItem(uitem.ID, uitem.code, uitem.codeSub, uitem.mountID);
                    pitem.processEvents.onUserValidation.Sync(uitem.processEvents.onUserValidation);
                    pitem.processEvents.onUserLogon.Sync(uitem.processEvents.onUserLogon);
                    pitem.processEvents.onUserLogoff.Sync(uitem.processEvents.onUserLogoff);
                    pitem.processEvents.onUserSuperField.Sync(uitem.processEvents.onUserSuperField);
                    product.items.Add(pitem);
                }
            }
            return true;
        }
        /// <summary>
        /// Reads user without a null check, so it needs a successful ValidateUser first; successful
        /// is set to true unconditionally.
        /// </summary>
        public void Transfer(galrarix.Types.User.Details userDetails)
        {
            userDetails.successful = true;
            userDetails.userCode = user.code;
            userDetails.userID = user.ID;
            userDetails.password = user.password;
            userDetails.email = user.email;
            userDetails.description = user.description;
            userDetails.isAdmin = user.adminRights;
            userDetails.languageCode = user.languageCode;
            userDetails.userSessionID = ID;
            userDetails.groupID = user.groupID;
            userDetails.windowsUser = user.windowsUser;
        }
    }

    //---------------------------------------------------------------------------
    public class List
    {
        /// <summary>
        /// Remove uses the core's product list to find the product matching each session product's
        /// mountID.
        /// </summary>
        public List(Core core)
        {
            _core = core;
        }

        /// <summary>
        /// Walks backwards because Remove deletes from items and shifts the later entries. Sessions
        /// with expiresAfterMinutes of zero or less are never removed here. The session whose ID
        /// matches leaveThisIdAlong gets 15 more minutes instead of removal, and Guid.Empty turns
        /// that exemption off. The list lock is not held for the walk, and any exception silently
        /// ends the pass after the timestamp was already updated.
        /// </summary>
        public void CleanUp(Guid leaveThisIdAlong)
        {
            try
            {
                if (items.Count == 0)
                {
                    return;
                }
                if (_lastCleanUpDateTime != null)
                {
                    // Throttle: a last pass at 10:00:00 and a call at 10:01:30 compares 10:00:00
                    // with 09:59:30, so it returns; a call at 10:02:10 compares against 10:00:10
                    // and runs.
                    if (_lastCleanUpDateTime > DateTime.Now.AddSeconds(-120.0d))
                    {
                        return;
                    }
                }
                _lastCleanUpDateTime = DateTime.Now;
                DateTime now = DateTime.Now;
                for (int c = items.Count - 1; c >= 0; c--)
                {
                    if (items[c].expiresAfterMinutes <= 0)
                    {
                        continue;
                    }
                    if (items[c].expires < now)
                    {
                        if (leaveThisIdAlong.Equals(Guid.Empty) == false)
                        {
                            if (items[c].ID.Equals(leaveThisIdAlong) == true)
                            {
                                items[c].expires = DateTime.Now.AddMinutes(15.0d);
                                continue;
                            }
                        }
                        Remove(items[c]);
                    }
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Reads and writes items with no lock, and is left out of XML.
        /// </summary>
        [XmlIgnore]
        public Item this[int index]
        {
            get
            {
                return items[index];
            }
            set
            {
                items[index] = value;
            }
        }
        /// <summary>
        /// Always returns true and does not check for a session already in the list.
        /// </summary>
        public bool Add(Item xitem)
        {
            lock (lockThis)
            {
                items.Add(xitem);
                return true;
            }
        }

        /// <summary>
        /// For each session product whose logoff event is active but not initialized, it finds the
        /// first core product with the same mountID and executes the logoff event. That call gets a
        /// resolver carrying the core product, the session product and the session. One resolver is
        /// reused across products, with its fields overwritten each time. If execution throws, the
        /// search goes on to any later core product with the same mountID. Every exception is
        /// swallowed, so the session is removed whatever the events do.
        /// </summary>
        public bool Remove(Item xitem)
        {
            //------------------------------------------------------------------------
            //-- Trigger any outstanding user events before kicking them out of the system.
            //------------------------------------------------------------------------
            try
            {
                galrarix.Library.Resolver localresolver = null;
                foreach (galrarix.Server.UserSession.ProductItem up in xitem.product.items)
                {
                    //-- when closing down we only bother with the logoff event.
                    if (up.processEvents.onUserLogoff.active == true)
                    {
                        if (up.processEvents.onUserLogoff.initialized == false)
                        {
                            //-- Lets find a module with the same mountid as the current product item.
                            foreach (galrarix.Schema.Product.Item cp in _core.product.items)
                            {
                                if (cp.mountID.Equals(up.mountID) == true)
                                {
                                    try
                                    {
                                        if (localresolver == null)
                                        {
                                            localresolver = new galrarix.Library.Resolver();
                                        }
                                        //-- Here we have to setup an initial resolver to help with the process event handler for a user.
                                        localresolver._productItem = cp;
                                        localresolver._userSessionProductItem = up;
                                        localresolver._userSession = xitem; //-- This will be the only time this resolver is configured with a session when we are logging off.
                                        cp.ProcessEventExecuteUserSession(up.processEvents.onUserLogoff, xitem, null, localresolver);
                                        break;
                                    }
                                    catch
                                    {
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
            }
            // The lock covers only the removal, so logoff events run outside it; the result is
            // true even when the session was not in the list.
            lock (lockThis)
            {
                items.Remove(xitem);
                return true;
            }
        }

        /// <summary>
        /// Discards the found item and returns only whether the ID exists.
        /// </summary>
        public bool FindID(Guid ID)
        {
            Item item;
            return FindID(ID, out item);
        }
        /// <summary>
        /// Returns the first session whose channel ID matches. Sessions default to "", so a ""
        /// argument matches the first session not linked to a channel. A hit also primes the cached
        /// index, so a following FindID for that session takes the fast path.
        /// </summary>
        public bool FindChannelID(string ChannelID , out Item xitem)
        {
            xitem = null;
            lock (lockThis)
            {
                for (int c = 0; c < items.Count; c++)
                {
                    if (items[c].channelUserSessionId != null)
                    {
                        if (items[c].channelUserSessionId.Equals(ChannelID) == true)
                        {
                            xitem = items[c];
                            _findIDLastIndexMatch = c;
                            return true;
                        }
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Tries three stages in order. First comes the cached index from the last hit, which is
        /// checked against the ID, so a stale index after removals just falls through. Next come
        /// the last 50 entries, where most lookups are expected to land. Last is a full scan from
        /// index 0 when the list is longer than 50. With 120 sessions it scans 70 to 119 and then 0
        /// to 119. The stages repeat some checks but the result is the same.
        /// </summary>
        public bool FindID(Guid ID, out Item xitem)
        {
            lock (lockThis)
            {
                int pos = _findIDLastIndexMatch;
                if (pos >= 0)
                {
                    if (pos < items.Count)
                    {
                        try
                        {
                            if (items[pos].ID.Equals(ID) == true)
                            {
                                xitem = items[pos];
                                return true;
                            }
                        }
                        catch
                        {
                            // Clearing the cache here stops a failing index from being tried again
                            // on the next call.
                            _findIDLastIndexMatch = -1;
                        }
                    }
                }
                try
                {
                    //-- Lets just check through the last 50 as this should cut the time down for
                    //-- the routines that essentially ask for a user using FindID very regularly.
                    int startpos = items.Count - 50;
                    if (startpos < 0)
                    {
                        startpos = 0;
                    }
                    for (int c = startpos; c < items.Count; c++)
                    {
                        if (items[c].ID.Equals(ID) == true)
                        {
                            xitem = items[c];
                            _findIDLastIndexMatch = c;
                            return true;
                        }
                    }

                    //-- If not found above then search the list.
                    if (startpos != 0)
                    {
                        for (int c = 0; c < items.Count; c++)
                        {
                            if (items[c].ID.Equals(ID) == true)
                            {
                                xitem = items[c];
                                _findIDLastIndexMatch = c;
                                return true;
                            }
                        }
                    }
                }
                catch
                {
                    // Fallback after an exception in the indexed scans; a hit here does not update
                    // the cached index.
                    try
                    {
                        foreach (Item item in items)
                        {
                            if (item.ID.Equals(ID) == true)
                            {
                                xitem = item;
                                return true;
                            }
                        }

                    }
                    catch
                    {
                    }
                }
                xitem = null;
                return false;
            }
        }
        /// <summary>
        /// Adds a fresh ProductItem to every session without syncing its process events, so its
        /// events stay inactive and Remove never runs logoff for it. It does not check for an
        /// existing mountID, so mounting twice gives duplicates.
        /// </summary>
        public bool Mount(galrarix.Schema.Product.Item productItem)
        {
            lock (lockThis)
            {
                foreach (Item item in items)
                {
                    item.product.items.Add(new ProductItem(productItem.ID, productItem.code, productItem.codeSub, productItem.mountID));
                }
                return true;
            }
        }
        /// <summary>
        /// Removes the first entry with this mountID from each session; the result only says
        /// whether any sessions exist, not whether anything was removed.
        /// </summary>
        public bool UnMount(galrarix.Schema.Product.Item productItem)
        {
            lock (lockThis)
            {
                foreach (Item item in items)
                {
                    item.product.RemoveMountID(productItem.mountID);
                }
                return items.Count > 0;
            }
        }

        /// <summary>
        /// Starting at construction time means the first CleanUp pass can run no sooner than 120
        /// seconds after the list is created.
        /// </summary>
        private DateTime _lastCleanUpDateTime = DateTime.Now;
        internal Core _core;
        /// <summary>
        /// -1 means no cached index; FindID and FindChannelID set it on a hit.
        /// </summary>
        private int _findIDLastIndexMatch = -1;
        private object lockThis = new object();
        public List<Item> items = new List<Item>();
    }
}

namespace galrarix.Server.User
{
    //---------------------------------------------------------------------------------
    public class SyncClientOAuthDetails
    {
        public string category = "Azure";
        public string clientId = "";
        public string clientSecret = "";
        public string tenantId = "";
        public string scope = "";
        public string authorityUri = "";
        public string redirectUri = "";
        public string options = "";
        public string other = ""; //-- Json object that contains the og.

        /// <summary>
        /// Returns true only when category equals "Azure", matched case-sensitively, and options
        /// contains the "[MicrosoftSignIn]" token; category defaults to "Azure", so options alone
        /// decides for a default object.
        /// </summary>
        public bool ShowOathWindow()
        {
            if(category.Equals("Azure"))
            {
                if (options.Contains("[MicrosoftSignIn]"))
                {
                    return true;
                }
            }
            return false;
        }
    }


    //---------------------------------------------------------------------------------
    public class FeedKeyEdit
    {
        /// <summary>
        /// Bundles the editing context with the feed key list and the key being edited; stores the
        /// references as given.
        /// </summary>
        public FeedKeyEdit(DetailsEdit userDetails, galrarix.Types.Security.FeedKeyList feedKeyList, galrarix.Types.Security.FeedKey feedKey)
        {
            this.userDetails = userDetails;
            this.feedKeyList = feedKeyList;
            this.feedKey = feedKey;
         }
        public DetailsEdit userDetails;
        public galrarix.Types.Security.FeedKeyList feedKeyList;
        public galrarix.Types.Security.FeedKey feedKey;   
    }





    //---------------------------------------------------------------------------
    public class DetailsEdit
    {
        /// <summary>
        /// Server-side form: sets core and item and leaves the gateway fields at their defaults.
        /// </summary>
        public DetailsEdit(Core core, Item userItem, Localization localization)
        {
            this.core = core;
            this.item = userItem;
            this.localization = localization;
            return;
        }

        /// <summary>
        /// Gateway form: core and item stay null, so ToString returns "" for objects built this
        /// way.
        /// </summary>
        public DetailsEdit(object gatewayObj, Guid userSessionID, string serviceCode, galrarix.Types.User.Item itemGateway, Localization localization, bool allowLookup)
        {
            this.gatewayObj = gatewayObj;          //--coreGateway
            this.userSessionID = userSessionID; //--gatewayUserSessionId
            this.serviceCode = serviceCode;     //-- serviceCode
            this.itemGateway = itemGateway;     //--Gateway User Item
            this.localization = localization;   //--Localization Object gained from Incoming Request
            this.allowLookup = allowLookup;     //--Allow Lookup if item exists in the lookup tables, if no then the details will be passed along instead.
        }

        /// <summary>
        /// Falls back to "" when no user item is attached.
        /// </summary>
        public override string ToString()
        {
            if (item == null)
            {
                return "";
            }
            return item.code;
        }

        /// <summary>
        /// Only the gateway constructor sets this; the server-side constructor keeps the default
        /// true.
        /// </summary>
        public bool allowLookup = true;

        public Core core;

        public object gatewayObj;
        public Item item;
        public galrarix.Types.User.Item itemGateway;
        public Localization localization;
        public string serviceCode = "";
        public Guid userSessionID = Guid.Empty;
    }

    //------------------------------------------
  
    public class PasswordDetails
    {
        /// <summary>
        /// lastChanged uses UTC, while the session timestamps above use local DateTime.Now.
        /// </summary>
        public PasswordDetails()
        {
           this.lastChanged = System.DateTime.UtcNow;
        }

        public bool complexity;
        public bool changeNextLogon;
        public int miniumLength;
        public int miniumAgeInDays;
        public int historyCount;
        public System.DateTime lastChanged;
        public bool notifyPwdChange;
        public bool notifySignInApp;
        public bool notifySignInWeb;

        public string bufferRaw = ""; 
        public string historyBuffer = "";
    }

    //--------------------------------------------------------------------------
    public class ItemValidateCache
    {
        public string userHash = "";
        public Item userItem;
        public DateTime lastAccess;
        /// <summary>
        /// Defaults to false, so a new cache entry reads as not found until set.
        /// </summary>
        public bool found = false;
    }

}

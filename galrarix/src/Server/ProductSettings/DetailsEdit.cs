/*
 * DetailsEdit carries the inputs for editing a product's detail settings, built in one of four
 * ways. Either a Core with a Schema product item or a gateway object with a service code and a
 * Types product item is combined with either user and group items plus a user-group item, or with
 * a single other item. Only the two other-item constructors check the category, accepting Global
 * or Other and throwing for anything else. Fields a constructor does not assign stay null, except
 * serviceCode, which stays empty, and the allow flags, which start true.
 */
namespace galrarix.Server.ProductSettings
{
    public class DetailsEdit
    {
        public  Core core;
        public  Category category;
        public  UserGroup.Item userGroupItem;
        public  galrarix.Types.UserGroup.Item userGroupItemGateway;
        public  Item user;
        public  Item group;
        public  Item other;
        public  galrarix.Schema.Product.Item productItem;
        public  galrarix.Types.Product.Item productItemGateway;
        public  System.Guid userSessionID;
        public  object gatewayObj;
        public  string serviceCode = "";
        public  bool allowLookup = true;
        /// <summary>
        /// No constructor assigns this, so it stays true unless set from outside.
        /// </summary>
        public  bool allowUserGroupEdit = true;
        public DetailsEdit(Category category,Core core,System.Guid userSessionID,galrarix.Schema.Product.Item productItem, UserGroup.Item userGroupItem,Item user,Item group, bool allowLookup)
        {
            this.category = category;
            this.core = core;
            this.userGroupItem = userGroupItem;
            this.user = user;
            this.group = group;
            this.userSessionID = userSessionID;
            this.productItem = productItem;
            this.allowLookup = allowLookup;
        }
        public DetailsEdit(Category category, Core core, System.Guid userSessionID, galrarix.Schema.Product.Item productItem, Item other, bool allowLookup)
        {
            this.category = category;
            this.core = core;
            this.userSessionID = userSessionID;
            this.productItem = productItem;
            this.allowLookup = allowLookup;
            // Any category other than Global or Other reaches the throw below, so no instance is
            // produced for it.
            if (category==Category.Global || category==Category.Other)
            {
                // The other item's property is synced to productItem before it is stored, and only
                // once the category has passed the check.
                other.property.Sync(productItem);
                this.other = other;
                return;
            }
                
            throw new System.Exception("category not supported "+category.ToString());
        }
        /// <summary>
        /// This gateway variant leaves core and productItem null, and it accepts any category.
        /// </summary>
        public DetailsEdit(Category category, object gateway,System.Guid userSessionID,string serviceCode, galrarix.Types.Product.Item productItemGateway, galrarix.Types.UserGroup.Item userGroupItemGateway, Item user, Item group,bool allowLookup)
        {
            this.category = category;
            this.gatewayObj=gateway;
            this.userSessionID = userSessionID;
            this.serviceCode = serviceCode;
            this.productItemGateway = productItemGateway;
            this.userGroupItemGateway = userGroupItemGateway;
            this.user = user;
            this.group = group;
            this.allowLookup = allowLookup;

        }
        public DetailsEdit(Category category, object gateway, System.Guid userSessionID, string serviceCode, galrarix.Types.Product.Item productItemGateway,Item other, bool allowLookup)
        {
            this.category = category;
            this.gatewayObj = gateway;
            this.userSessionID = userSessionID;
            this.serviceCode = serviceCode;
            this.productItemGateway = productItemGateway;
            this.allowLookup = allowLookup;
            // Unlike the Core variant, this one stores the other item without syncing it to the
            // product item.
            if (category == Category.Global || category == Category.Other)
            {
                this.other = other;
                return;
            }
            throw new System.Exception("category not supported " + category.ToString());

        }


    }
}

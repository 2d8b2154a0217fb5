/*
 * Builds the runtime product settings from the group level and the user level.
 * MergeUserGroupLevels copies the group items, then overlays each selected user item onto the copy
 * with the same productID. It returns false after logging when the list sizes differ or any
 * exception occurs, a null runtime or group included.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace galrarix.Server.ProductSettings
{
    public class Details
    {
        public List runtime = null;
        public List user = null;
        public List group = null;

        public bool MergeUserGroupLevels()
        {
            try
            {
                // With no user level, runtime takes the group's list object itself rather than a
                // copy, so changes to one appear in the other.
                if( user == null)
                {
                    runtime.items = group.items;
                    return true;
                }

                // Lists of unequal length are refused before runtime is changed.
                if( user.items.Count != group.items.Count)
                {
                    Debug.Log.ShowError(GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "user and group items mismatch");
                    return false;
                }

                runtime.items = group.items.ConvertAll(item => item.Clone());
                for (int i = 0; i < user.items.Count; i++)
                {
                    if (user.items[i].processStatus == Schema.ProcessStatus.Selected)
                    {
                        for (int j = 0; j < runtime.items.Count; j++)
                        {
                            if(runtime.items[j].productID.Equals(user.items[i].productID))
                            {
                                // If AppPermissions(99) holds, only the category, credentials and
                                // that permission move into the group copy. Otherwise the user's
                                // own item replaces it: with group items A and B and a selected
                                // user item B, runtime becomes A followed by the user's B.
                                if(user.items[i].AppPermissions(99))
                                {
                                    runtime.items[j].category = Category.User;
                                    runtime.items[j].userName = user.items[i].userName;
                                    runtime.items[j].password = user.items[i].password;
                                    runtime.items[j].AppPermissions(99, true);
                                    break;
                                }

                                runtime.items[j] = user.items[i];
                                break;
                            }
                        }
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                Debug.Log.ShowError(GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }
    }
}

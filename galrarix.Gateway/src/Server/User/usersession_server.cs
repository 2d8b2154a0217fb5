/*
 * Keeps an in-memory list of session entries, each pairing a Guid with user details, and searches
 * it by Guid with a linear scan.
 */
using System;
using System.Collections.Generic;

namespace galrarix.Gateway.Server.User;

public class SessionItem 
{
  public System.Guid ID;
  public galrarix.Types.User.Details userDetails;

  public SessionItem(System.Guid ID, galrarix.Types.User.Details userDetails)
  {
    this.ID = ID;
    this.userDetails = userDetails;
  }
}

public class SessionList
{
  public List<SessionItem> items = new List<SessionItem>();

  public void Add(System.Guid ID, galrarix.Types.User.Details userDetails)
  { 
    items.Add(new SessionItem(ID, userDetails)); 
  }  

  /// <summary>
  /// The entry's ID is taken from the details' own userSessionID. Neither overload rejects an ID
  /// already in the list.
  /// </summary>
  public void Add(galrarix.Types.User.Details userDetails)
  {
      items.Add(new SessionItem(userDetails.userSessionID, userDetails));
  }

  /// <summary>
  /// Returns the first entry whose ID matches. If an ID was added twice, the later entries are
  /// never returned.
  /// </summary>
  public bool FindID(Guid ID, out SessionItem xitem)
  { 
    for (int indx = 0; indx < items.Count; indx++)
    {
      if (items[indx].ID.Equals(ID))
      {
        xitem = items[indx];
        return true;
      }
    }

    // On a miss the out value is null, so check the bool before using it.
    xitem = null;
    return false;
  }

  public bool FindID(Guid ID)
  {
    for (int indx = 0; indx < items.Count; indx++)    
      if (items[indx].ID.Equals(ID))       
        return true;       

    return false;
  }
}

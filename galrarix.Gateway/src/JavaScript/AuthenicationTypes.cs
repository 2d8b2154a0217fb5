/*
 * Exposes named authentication entries to scripts so they can look one up, save it or remove it,
 * each scoped by the session and service code in the shared context. Find parses the stored entry
 * through the gateway query layer and then enforces the entry's rules on allowed source, expiry
 * and assigned users. It skips those rules when the caller supplies the entry's protect password,
 * and otherwise blanks the protect fields before returning. Update and Delete both call Find
 * first, so the same rules gate writes, then re-read the creator through ProtectUserGet and refuse
 * a change by a non-admin who is not that creator.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace galrarix.Gateway.JavaScript
{
  public class AuthenicationTypes
  {
    /// <summary>
    /// Supplies the gateway, session id and service code used by every call below; it is set once
    /// by the constructor.
    /// </summary>
    AppContext context;

    public AuthenicationTypes(AppContext context)
    {
      this.context = context;
    }

    

    /// <summary>
    /// Passes an empty protect password, so the protection checks in the two-argument overload
    /// always run.
    /// </summary>
    public Library.AuthenticationTypes Find(string name)
    {
      return this.Find(name, "");
    }

    public Library.AuthenticationTypes Find(string name, string protectPassword)
    {
      // if passed an empty string simulate name not found
      if (name == null || name.Length == 0)
        return null;
      // For example, " AuthRef:MyAuth " becomes "MyAuth" after trimming and stripping the first
      // prefix.
      string trimmedName = name.Trim();

      // groom out auth ref data passed in a one string like a URL [ First:39a2a6a0-60a9-4e16-9107-e960c5edf33a ], [ internal:ScriptDatabase_ServicePrincipal ], [ codeSecure: ... ]
      trimmedName = Library.Strings.ReplaceFirst(trimmedName, "AuthRef:", "").Trim();
      // A value such as "AuthRef:" alone is empty once the prefix is stripped, and is treated as
      // not found.
      if (trimmedName.Length == 0)
        return null;

      Library.AuthenticationTypes auth = new Library.AuthenticationTypes();
      string errorMessage;
      // A parse failure throws the query layer's own message; it sits outside the try, so it is
      // not wrapped with the corrupt prefix below.
      if (trimmedName.Length > 0 && !context.gateway.query.AuthenticationParseGet(context.userSessionID, context.serviceCode, trimmedName, out auth, out errorMessage))
        throw new Exception(errorMessage);

      try
      {
        if (trimmedName.Length > 0)
        {
          // validate auth because not all vars may be provided
          auth.AuthTypeGet(); // throws exception is case not convertable

        }
        // A matching protect password skips the source, expiry and assigned-user checks and also
        // the scrubbing. An entry with no protect password never matches, because the length test
        // fails, so its checks always run.
        if (!(auth.protectPwd.Length > 0 && auth.protectPwd.Equals(protectPassword)))
        {
          if (auth.protectSource.Length > 0 && !auth.IsProtectSourceValid("JavaScript"))
          {
            throw new Exception(
              "Authentication Permissions: " + trimmedName
              + "\r\nRestricted Context: " + auth.protectSource
              + "\r\nCurrent: JavaScript"
              + "\r\n\r\nThe context restrictions do not allow it to be used here.");
          }
          if (auth.HasExpired())
          {
            throw new Exception(
              "Authentication Permissions: " + trimmedName
              + "\r\nExpired: " + auth.expiresOnUtc
              + "\r\n\r\nSelect a Authentication Name that is still valid.");
          }

          // An empty assigned-users list lets any user through, and admins pass without their user
          // and group ids being looked up.
          if (auth.protectAssignUsers.Length > 0)
          {
            bool permissionUserIsAdmin = this.context.gateway.server.user.GetCurrentUserIsAdmin(this.context.userSessionID);
            if (!permissionUserIsAdmin)
            {
              System.Guid permissionUserID = this.context.gateway.server.user.GetCurrentUserID(this.context.userSessionID);
              System.Guid permissionUserGroupID = this.context.gateway.server.user.GetCurrentUserGroupID(this.context.userSessionID);
              if (!auth.IsAssignedUsersValid(permissionUserID, permissionUserGroupID, permissionUserIsAdmin))
              {
                throw new Exception(
                  "Authentication Name Failed: " + trimmedName
                  + "\r\n\r\nThe current user or user group has not been included in the Assigned Users list.  Ask the creator of the Shared Authentication Name to give access by adding the current User Account to the Assigned Users list."
                  + "\r\nCurrent User: " + this.context.gateway.server.user.GetCurrentUserCode(this.context.userSessionID)
                );
              }

            }
          }

          auth.protectPwd = ""; // always scrub - only administrator can see and that will be the password not the name
          auth.protectUser = ""; // always scrub - only administrator can see and that will be the name of the creator

        }
        return auth;
      }
      catch (Exception ex)
      {
        // Every exception from the try, including the permission messages above, is rethrown with
        // this prefix but keeps its original text, so Update can still match words such as
        // Permissions.
        throw new Exception("Error Authentication Name: " + trimmedName + " is corrupt\r\n" + ex.Message);
      }
    }


    public bool Update(/*required*/ string name, /*required*/ galrarix.Library.AuthenticationTypes auth)
    {
      return this.Update(name, auth, "");
    }
    public bool Update(/*required*/ string name, /*required*/ galrarix.Library.AuthenticationTypes auth, string password)
    {
      if (name == null)
        return false;
      if (auth == null)
        return false;

      // clean it up, like a code in the db actually 32 bytes
      auth.name = auth.NameGroom(name);

      if (name.Trim().Length == 0)
        return false; // can't store an empty name


      // check var lengths
      if (name.Length > auth.NameLengthLimit())
        throw new Exception("Error Authentication Name: " + name + " too long max=" + auth.NameLengthLimit());

      if (auth.expiresOnUtc.Length > 0)
      {
        if (auth.expiresOnUtc != null && auth.expiresOnUtc.Length > 0 && !Library.Data.IsDate(auth.expiresOnUtc))
          throw new Exception("Error Authentication Name: " + name + " invalid expiresOnUtc date");
        // Replaces the caller's text with the value parsed by ValDateTime, stored through
        // ExpiresOnUtcSet.
        auth.ExpiresOnUtcSet(Library.Data.ValDateTime(auth.expiresOnUtc));
      }

      if (auth.AuthTypeGet() == galrarix.Library.AuthenticationTypes.AuthType.None)
        throw new Exception("Error Invalid Authenication Type: " + auth.authType + " some valid values are authType=[Basic,Windows,AzureGraph]");

      galrarix.Library.AuthenticationTypes existingItem = null;
      // Find runs the read checks here, and its errors are swallowed, so a missing or unreadable
      // entry is simply written. A non-admin still gets the error when it mentions Permissions or
      // Assigned Users, which includes an expired entry because that message also begins with
      // Authentication Permissions.
      try
      {
        existingItem = this.Find(name, password);
      }
      catch (Exception ex)
      {
        if ((ex.Message.Contains("Permissions") || ex.Message.Contains("Assigned Users")) && !this.context.gateway.server.user.GetCurrentUserIsAdmin(this.context.userSessionID))
          throw new Exception(ex.Message);
      }
      // Find blanks protectUser, so the creator is re-read from the stored entry before the
      // edit-lock test.
      if (existingItem != null)
        existingItem.protectUser = this.ProtectUserGet(name);

      // if its a general user and the account is protected then only the source user can write and overwrite it - unless a password is supplied
      if (
                existingItem != null
                && existingItem.protectUser != null
                && existingItem.protectUser.Length > 0
                && !existingItem.protectUser.Equals(this.context.gateway.server.user.GetCurrentUserCode(this.context.userSessionID), StringComparison.OrdinalIgnoreCase) // a general user - only the creator account allowed
                && !this.context.gateway.server.user.GetCurrentUserIsAdmin(this.context.userSessionID) // admins are allowed to overwrite and will be subject to audit log
      )
      {
        throw new Exception("Error Authentication Name: " + name + " is edit locked by creator account " + existingItem.protectUser);
      }

      // Writes the serialized entry under the key built by SystemKey, with replace set so an
      // existing value is overwritten.
      return this.context.gateway.server.settings.Update(//
        this.context.userSessionID, //
        this.context.serviceCode, //
        "", //
        auth.SystemKey(name), //
        true, // replace
        auth.SerializeWriteString());  //
    }

    public bool Delete(/*required*/ string name)
    {
      return this.Delete(name, "");
    }
    public bool Delete(/*required*/ string name, string password)
    {
      if (name == null)
        return false;

      // clean it up, like a code in the db actually 32 bytes
      name = new Library.AuthenticationTypes().NameGroom(name);

      if (name.Trim().Length == 0)
        return false; // can't store an empty name

      try
      {
        // Unlike in Update, any failure from Find or from the lock test propagates, rethrown with
        // only its message.
        galrarix.Library.AuthenticationTypes existingItem = this.Find(name, password);
        existingItem.protectUser = this.ProtectUserGet(name);
        // if its a general user and the account is protected then only the source user can write and overwrite it - unless a password is supplied
        if (
          existingItem.protectUser.Length > 0
          && !existingItem.protectUser.Equals(this.context.gateway.server.user.GetCurrentUserCode(this.context.userSessionID), StringComparison.OrdinalIgnoreCase) // a general user - only the creator account allowed
          && !this.context.gateway.server.user.GetCurrentUserIsAdmin(this.context.userSessionID) // admins are allowed to overwrite and will be subject to audit log
        )
        {
          throw new Exception("Error Authentication Name: " + name + " is edit locked by creator account " + existingItem.protectUser);
        }
      }
      catch (Exception ex)
      {
        throw new Exception(ex.Message);
      }

      // Removes the setting under the same SystemKey that Update writes, built from the groomed
      // name.
      return this.context.gateway.server.settings.Remove(//
        this.context.userSessionID, //
        this.context.serviceCode, //
        "", //
        new galrarix.Library.AuthenticationTypes().SystemKey(name));
    }

    /// <summary>
    /// Returns the creator code from the stored entry without Find's checks or scrubbing, stripping
    /// the AuthRef: prefix the same way. A failed parse or a missing value yields an empty string,
    /// which the callers treat as not locked.
    /// </summary>
    private string ProtectUserGet(string name)
    {
      Library.AuthenticationTypes raw;
      string errorMessage;
      string trimmedName = Library.Strings.ReplaceFirst(name.Trim(), "AuthRef:", "").Trim();
      if (!context.gateway.query.AuthenticationParseGet(context.userSessionID, context.serviceCode, trimmedName, out raw, out errorMessage) || raw == null || raw.protectUser == null)
        return "";
      return raw.protectUser;
    }


  }
}

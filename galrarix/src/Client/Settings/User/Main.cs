/*
 * Stores per-user values in the current-user registry under Software\<project
 * name>\UserSettings\<group>\<key>. Update and Find both build that root path on their first call
 * and create each group folder once per instance. They then refuse blank group or key names and
 * write or read the trimmed key. On an exception they log and show the error and return false.
 */
using System;
using galrarix.Library;
using static galrarix.Library.WinRegistry;
using galrarix.Debug;

namespace galrarix.Client.Settings.User
{
    public class Main
    {


        /// <summary>
        /// Stays empty until _CheckInitialise runs; once it is non-empty, no more root folders are
        /// created. A caller that sets it first skips creation.
        /// </summary>
        public string _root = "";


        /// <summary>
        /// Creates Software\&lt;project name&gt; and its UserSettings subfolder in the current-user
        /// registry, extending _root one level per folder created.
        /// </summary>
        void _CheckInitialise()
        {
            try
            {
                if (_root.Length > 0)
                {
                    return;
                }


                _root = "Software";

                RegFolderCreate(WinRegistry.RegCatetory.CurrentUser, _root, galrarix.Core.environment.projectName);

                _root = _root + "\\" + galrarix.Core.environment.projectName;
                RegFolderCreate(WinRegistry.RegCatetory.CurrentUser, _root, "UserSettings");

                _root = _root + "\\UserSettings";


            }
            catch (Exception ex)
            {

                Log.ShowError(GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Bracketed group names already created, e.g. "[Grid][Layout]".
        /// </summary>
        string _groupCheckedList = "";

        void _CreateGroupCheck(string group)
        {
            try
            {
                if (group.Trim().Length == 0)
                {
                    return;
                }


                if (_groupCheckedList.Length > 0)
                {
                    // The brackets keep "Grid" from matching inside "[GridX]".
                    if (_groupCheckedList.Contains("[" + group + "]"))
                    {
                        return;
                    }
                }

                _groupCheckedList = _groupCheckedList + "[" + group + "]";



                // Relies on _root set by _CheckInitialise, so callers run that first; the group
                // name is trimmed here.
                RegFolderCreate(WinRegistry.RegCatetory.CurrentUser, _root, group.Trim());

            }
            catch (Exception ex)
            {

                Log.ShowError(GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Returns RegCommit's result; false for a blank group or key name, or when an exception is
        /// logged.
        /// </summary>
        public bool Update(string group, string keyName, object value)
        {
            try
            {
                _CheckInitialise();

                _CreateGroupCheck(group);
                
                if(group.Trim().Length==0)
                {
                    return false;
                }

                if(keyName.Trim().Length==0)
                {
                    return false;
                }

                string regPath = _root + "\\" + group.Trim();
                return RegCommit(RegCatetory.CurrentUser, regPath, keyName.Trim(), value);

            }
            catch (Exception ex)
            {

                Log.ShowError(GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Calls the object overload, then formats whatever came back, the stored value or the
        /// default, with Strings.FormatObject.
        /// </summary>
        public bool Find(string group, string keyName, out string value, string defaultValue)
        {

            value = defaultValue;

            object val = value;
            object d = defaultValue;

            bool status = Find(group, keyName, out val, d);

            value = Strings.FormatObject(val);

            return (status);
        }

        public bool Find(string group, string keyName, out object value, object defaultValue)
        {
            // Set first, so every early false return hands back the default value.
            value = defaultValue;
            try
            {
                _CheckInitialise();

                _CreateGroupCheck(group);

                if (group.Trim().Length == 0)
                {
                    return false;
                }

                if (keyName.Trim().Length == 0)
                {
                    return false;
                }

                string regPath = _root + "\\" + group.Trim();
                return RegFind(RegCatetory.CurrentUser, regPath, keyName.Trim(), out value, defaultValue);

            }
            catch (Exception ex)
            {

                Log.ShowError(GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }


    }
}

/*
 * Keeps a query command and its parameter defaults in a workbook's storage under a storage name,
 * and edits them through the shared query dialogue. EditQueryCommand loads the stored parameter
 * values and reads or creates the command. It asks the user for "@" parameter values, then opens
 * the dialogue without blocking. When the dialogue raises the static CommandChanged event, the
 * handler writes the command and parameters back to storage, clears caches and unsubscribes. Both
 * constructors subscribe to that event, so every live instance hears each change until it
 * unsubscribes or is disposed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using galrarix.Query.Command;

namespace galrarix.XLAddin
{
    /// <summary>
    /// Pairs a name with serialized command text; the shown code only stores and returns the two
    /// values.
    /// </summary>
    class namedCommand
    {
        private string _name;
        public string Name { get { return _name; } set { _name = value; } }
        private string _XMLBuffer;
        public string XMLBuffer { get { return _XMLBuffer; } set { _XMLBuffer = value; } }
        public namedCommand(string name, string XMLBuffer)
        {
            _XMLBuffer = XMLBuffer;
            _name = name;
        }
    }

    class NamedQuery : IDisposable
    {
        private Workbook _wbk;
        private Dictionary<string, object> _parameterValues;
        private string _storageName = "";
        /// <summary>
        /// Null until passed to the constructor or read from storage on the first edit.
        /// </summary>
        private galrarix.Query.Command.Item _command;

        public override string ToString()
        {
            return _wbk.Name + ":" + _storageName;
        }

        public NamedQuery(Workbook wbk, string StorageName)
        {
            _wbk = wbk;
            _storageName = StorageName;
            QueryDialogueStatic.CommandChanged += new QueryDialogueStatic.CommandChangeHandler(QueryDialogueStatic_CommandChanged);
        }

        public NamedQuery(Workbook wbk, string StorageName, galrarix.Query.Command.Item command)
        {
            _wbk = wbk;
            _storageName = StorageName;
            _command = command;
            QueryDialogueStatic.CommandChanged += new QueryDialogueStatic.CommandChangeHandler(QueryDialogueStatic_CommandChanged);
        }

        /// <summary>
        /// With no values nothing is written, so any entry stored earlier under the same key is
        /// left unchanged. The key is the storage name plus ":Parameters", e.g. "Sales:Parameters".
        /// </summary>
        public static void SaveStoredParameters(Dictionary<string, object> parameterValues, Workbook wbk, string storageName)
        {
            if (parameterValues == null || parameterValues.Count == 0) return;
            MemoryStream buffer = new MemoryStream();
            System.Runtime.Serialization.Formatters.Binary.BinaryFormatter formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            formatter.Serialize(buffer, parameterValues);
            // Rewinds the buffer so storage reads the serialized bytes from the start.
            buffer.Position = 0;
            wbk.Storage.SetBinaryData(storageName + ":Parameters", buffer, false, StorageType.ParameterDefaultValues);
            buffer.Close();
        }

        /// <summary>
        /// Returns null when no entry exists or it is empty. Otherwise it returns the deserialized
        /// dictionary, with the binder limiting which types may appear in it.
        /// </summary>
        public static Dictionary<string, object> LoadStoredParameters(Workbook wbk, string storageName)
        {
            MemoryStream buffer = new MemoryStream();
            System.Runtime.Serialization.Formatters.Binary.BinaryFormatter formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            formatter.Binder = new StoredParametersBinder();
            Dictionary<string, object> parameterValues = null;
            buffer.Position = 0;
            if (wbk.Storage.TryGetBinaryData(storageName + ":Parameters", StorageType.ParameterDefaultValues, buffer))
            {
                if (buffer.Length > 0)
                {
                    buffer.Position = 0;
                    parameterValues = (Dictionary<string, object>)formatter.Deserialize(buffer);
                }
            }
            buffer.Close();
            return parameterValues;
        }

        /// <summary>
        /// Any type that cannot be resolved or that fails IsAllowed throws SerializationException,
        /// which stops deserialization.
        /// </summary>
        private sealed class StoredParametersBinder : System.Runtime.Serialization.SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                Type type = Type.GetType(typeName + ", " + assemblyName, false);
                if (type == null || !IsAllowed(type))
                    throw new System.Runtime.Serialization.SerializationException("Type not allowed in stored parameters: " + typeName);
                return type;
            }

            private static bool IsAllowed(Type type)
            {
                // Arrays are judged by their element type, recursively, so int[][] passes and
                // object[] does not.
                if (type.IsArray) return IsAllowed(type.GetElementType());
                if (type.IsPrimitive || type == typeof(string) || type == typeof(decimal) || type == typeof(DateTime) || type == typeof(DBNull)) return true;
                if (type == typeof(Dictionary<string, object>) || type == typeof(KeyValuePair<string, object>)) return true;
                // Admits only the core library's GenericEqualityComparer types, such as the
                // comparer a serialized dictionary can record.
                return type.Assembly == typeof(object).Assembly && type.Namespace == "System.Collections.Generic" && type.Name.StartsWith("GenericEqualityComparer");
            }
        }

        /// <summary>
        /// Returns null when no command text is stored under _storageName. Otherwise it returns the
        /// result of SerializeStringRead on a fresh Item.
        /// </summary>
        private galrarix.Query.Command.Item GetCommand()
        {
            galrarix.Query.Command.Item command = new Query.Command.Item();
            string commandbuffer = "";
            if (_wbk.Storage.TryGetValue(_storageName, StorageType.QueryCommand, out commandbuffer)) 
            {
                return command.SerializeStringRead(commandbuffer);
            }
            else
            {
                return null;
            }
        }

        private bool ShowDefineQueryParameters(galrarix.Query.Command.Item command)
        {
            if (StaticCore.Gateway(true) == null) return false;
            if (_parameterValues == null || _parameterValues.Count == 0) return true;
            // Because command is passed by ref, Validate may replace only this local reference;
            // _command keeps the object it held.
            StaticCore.Gateway(true).query.Validate(StaticCore.UserSessionID, ref command, galrarix.Query.ValidLevel.All, galrarix.Query.ValidDetails.None);
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            object defaultValue = "";
            foreach (galrarix.Query.Command.FilterItem fi in command.filter.items)
            {
                foreach (galrarix.Query.Command.FilterValue fv in fi.items)
                {
                    if (fv.value.StartsWith("@"))
                    {
                        // A missing key sets defaultValue to null, which the next line turns into
                        // "".
                        _parameterValues.TryGetValue(fv.value, out defaultValue);
                        if(defaultValue == null) defaultValue = "";
                        if (!parameters.ContainsKey(fv.value)) parameters.Add(fv.value, defaultValue);
                    }
                }
            }
            if (parameters.Count > 0)
            {
                Forms.QueryParameters frm = new Forms.QueryParameters(parameters);
                // The dialog is modal and owned by Excel's window. On OK, the entries of
                // parameters replace the old contents of _parameterValues; on cancel the caller
                // stops the edit.
                if (frm.ShowDialog(StaticCore.ExcelIWin32Window) == DialogResult.OK)
                {
                    _parameterValues.Clear();
                    foreach (KeyValuePair<string, object> kvp in parameters)
                    {
                        _parameterValues.Add(kvp.Key, kvp.Value);
                    }
                }
                else 
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Opens the editor in Detail mode only when no query dialogue form exists.
        /// </summary>
        public void EditQueryCommand()
        {
            if (QueryDialogueStatic.FormIsNull)
            {
                EditQueryCommand(galrarix.Query.QueryMode.Detail);
            }
        }

        public void EditQueryCommand(galrarix.Query.QueryMode queryMode)
        {
            if (_wbk.Name == null) return;
            if (StaticCore.Gateway(true) == null) return;
            if (_storageName == "") return;

            // Reloaded on every call, so the prompt shows the latest stored defaults.
            _parameterValues = LoadStoredParameters(_wbk, _storageName);

            // Storage is read only while _command is null, so later calls reuse the command
            // already held.
            if (_command == null) _command = GetCommand();
            if (_command != null)
            {
                if (!ShowDefineQueryParameters(_command)) return;
                if (_command == null) return;
            }
            else
            {
                // Without a stored command, editing starts from an empty command and the parameter
                // prompt is skipped.
                _command = new galrarix.Query.Command.Item();
            }

            try
            {
                QueryDialogueStatic.TargetCell = null; //Must be null as dialogue has dependacy on validity of range object, also should not be commit out
                QueryDialogueStatic.Command = _command;

                galrarix.Types.Query.Resolver.Delegate resolver = new galrarix.Types.Query.Resolver.Delegate(ExcelReferenceResolver.ResolveValues, "=", "'=", "{=");

                bool UseLocalDataset = false;
                // A local dataset is used only when the global flag is on and the dialogue's
                // formula type is one of the two local-dataset kinds.
                if (Functions._UseLocalDataset 
                    && (QueryDialogueStatic.FormulaType == FormulaBuilder.FormulaType.mdLocalDataset || QueryDialogueStatic.FormulaType == FormulaBuilder.FormulaType.mdLocalDatasetDL))
                {
                    UseLocalDataset = true;
                }

                if (UseLocalDataset)
                {
                    if(QueryDialogueStatic.Command.options == null) QueryDialogueStatic.Command.options = new Query.Command.Options();
                    // Replaces any existing hints, e.g. storage name "Sales" gives
                    // "<LqDsName:Sales/>".
                    QueryDialogueStatic.Command.options.hints = "<LqDsName:" + _storageName + "/>";
                }

                Form frm = QueryDialogueStatic.QueryDialogueForm(resolver, queryMode, UseLocalDataset);
                // The suffix is added on Load, after the form has set its own title.
                frm.Load += (sender, e) => { frm.Text += " - " + _storageName; };
                // Show does not block, so this method returns at once; the edited command arrives
                // later through CommandChanged.
                frm.Show(StaticCore.ExcelIWin32Window);
            }

            catch (Exception ex)
            {
                // Any failure while opening is reported to the user as the full exception text.
                MessageBox.Show(ex.ToString());
            }
        }

        /// <summary>
        /// A non-null StorageName argument replaces this instance's own name as the key to write
        /// under.
        /// </summary>
        private void QueryDialogueStatic_CommandChanged(galrarix.Query.Command.Item command, string StorageName)
        {
            _command = command;

            var prevCalc = StaticCore.Excel.Calculation;
            try
            {
                // Calculation stays manual while storage and caches change. The finally block
                // restores the previous mode even when the empty catch swallows an error.
                StaticCore.Excel.Calculation = ExcelWrapper.XLCalculation.xlCalculationManual;
                string storageName = _storageName;
                if (StorageName != null) storageName = StorageName;

                _wbk.Storage.SetValue(storageName, _command.SerializeStringWrite(), false, StorageType.QueryCommand);

                if (StaticCore.NamedCommands.ContainsKey(storageName))
                {
                    // Drops any cached named command under this key and clears the query table
                    // register.
                    StaticCore.NamedCommands.Remove(storageName);
                }
                StaticCore.QueryTableRegister.Clear();
                SaveStoredParameters(_parameterValues, _wbk, storageName);
                Functions.RecalcCacheCleanupKey(Functions.BuildFunctionKey(_wbk.GUID, _storageName));
            }
            catch { }
            finally
            {
                StaticCore.Excel.Calculation = prevCalc;
            }

            // Refreshes the stored-query list only when the manager form is open and visible.
            if (StaticCore.QueryManagerForm != null && StaticCore.QueryManagerForm.Visible) StaticCore.QueryManagerForm.PopulateStoredQueries();

            // Removing a new delegate with the same target and method detaches the existing
            // subscription, so this instance handles only the first change after it subscribes.
            QueryDialogueStatic.CommandChanged -= new QueryDialogueStatic.CommandChangeHandler(QueryDialogueStatic_CommandChanged);
        }

        #region Dispose
        void IDisposable.Dispose()
        {
            // Detaches the same handler; nothing happens if it was already removed after a change.
            QueryDialogueStatic.CommandChanged -= new QueryDialogueStatic.CommandChangeHandler(QueryDialogueStatic_CommandChanged);
        }
        #endregion
    }
}

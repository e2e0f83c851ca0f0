namespace com.Quabenor.Desktop.Database.Engine.TableManagers.Core
{
    using System;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using com.Quabenor.Desktop.Database.Engine.Attributes;
    using com.Quabenor.Desktop.Database.Engine.DataWriters;
    using com.Quabenor.Desktop.Database.Engine.Models;
    using com.Quabenor.Desktop.Database.Engine.QueryManagement;
    using com.Quabenor.Desktop.Database.Engine.QueryManagement.Filters;

    /// <summary>
    ///     Provides all the base functionality for a derived table manager 
    /// </summary>
    /// <typeparam name="AllowedQueryType">Query object type allowed to execute on this table manager</typeparam>
    /// <typeparam name="ModelType">Model type this table manager manages</typeparam>
    public abstract class BaseTable<AllowedQueryType, ModelType> where AllowedQueryType : IQueryFilter
                                                                 where ModelType : class, IModel
    {
        #region Constants

        /// <summary>
        /// File extension for table files.
        /// </summary>
        public const string TableExtension = ".EDB";

        #endregion

        #region Properties

        /// <summary>
        ///     Persistence options this manager uses to save and load the table
        /// </summary>
        public DatabasePersistenceOptions PersistenceOptions { get; protected set; }

        #endregion

        #region Private fields

        /// <summary>
        ///     The TableBeforeUpdateEvent
        /// </summary>
        private TableBeforeUpdateEvent<ModelType> _tableBeforeUpdateEvent;

        /// <summary>
        ///     The TableAfterUpdateEvent
        /// </summary>
        private TableAfterUpdateEvent<ModelType> _tableAfterUpdateEvent;

        #endregion

        #region Events

        /// <summary>
        ///     Event that gets raised BEFORE an update happens. Action is provided to the delegate so that custom actions can be
        ///     performed
        /// </summary>
        public event TableBeforeUpdateEvent<ModelType> TableBeforeUpdate
        {
            // Synchronized locks this instance, so concurrent add and remove calls cannot lose
            // each other's delegate combine.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                _tableBeforeUpdateEvent += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                _tableBeforeUpdateEvent -= value;
            }
        }

        /// <summary>
        ///     Event that gets raised AFTER an update happens. Action is provided to the delegate so that custom actions can be
        ///     performed
        /// </summary>
        public event TableAfterUpdateEvent<ModelType> TableAfterUpdate
        {
            // Same instance lock as the before-update event accessors.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                _tableAfterUpdateEvent += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                _tableAfterUpdateEvent -= value;
            }
        }

        #endregion

        #region Public class methods

        /// <summary>
        ///     Executes a query against this table manager
        /// </summary>
        /// <param name="query">Query to execute</param>
        /// <returns>QueryResult object with query results</returns>
        public abstract ResultSet<ModelType> ExecuteQuery(AllowedQueryType query);

        /// <summary>
        ///     Returns true if the query returns rows, false otherwise
        /// </summary>
        /// <param name="query">Query to execute</param>
        /// <returns>True if rows, false otherwise</returns>
        public abstract bool HasRows(AllowedQueryType query);

        /// <summary>
        ///     Determines whether this instance has rows.
        /// </summary>
        /// <returns><c>true</c> if this instance has rows; otherwise, <c>false</c>.</returns>
        public abstract bool HasRows();

        #endregion

        #region Protected and Internal class methods

        /// <summary>
        ///     Implementation specific compression enable
        /// </summary>
        /// <returns>True if supported, false otherwise</returns>
        protected virtual bool AllowsCompression()
        {
            // Called from the BaseTable constructor, so an override runs before the derived
            // constructor body and must not rely on fields that body sets.
            return false;
        }

        /// <summary>
        ///     Initializes a new instance of the BaseTable class
        /// </summary>
        /// <param name="persistenceOptions">Options the derived table should use with the storage engine</param>
        protected BaseTable(DatabasePersistenceOptions persistenceOptions)
        {
            // Each option is a bit flag; a flag counts as set when masking leaves anything other
            // than None.
            bool compressData = ((persistenceOptions & DatabasePersistenceOptions.Compress) !=
                                 DatabasePersistenceOptions.None);

            if (compressData)
            {
                // A Compress request is silently dropped for implementations that do not allow it,
                // rather than failing.
                if (!this.AllowsCompression())
                {
                    // Compression is only used by implementations that allow it
                    compressData = false;
                }
            }

            bool encryptData = ((persistenceOptions & DatabasePersistenceOptions.Encrypt) !=
                                DatabasePersistenceOptions.None);

            bool readOnlyData = ((persistenceOptions & DatabasePersistenceOptions.ReadOnly) !=
                                 DatabasePersistenceOptions.None);

            bool backupWrite = ((persistenceOptions & DatabasePersistenceOptions.BackupWrite) !=
                                DatabasePersistenceOptions.None);

            //*************************
            // Persistence Options logic
            //*************************

            // Based on options, decide which engine to use for the table manager engine
            if (persistenceOptions == DatabasePersistenceOptions.None)
            {
                // With no options there is no persistence engine. The same happens when flags are
                // set but none of LowBinary, Binary or XML is among them.
                this._dataReaderWriter = null;
            }

            // The format checks run in order LowBinary, Binary, XML and each overwrites the
            // previous one. If several format flags are set, XML wins, then Binary. LowBinary
            // differs from Binary only in the fourth constructor argument.
            if ((persistenceOptions & DatabasePersistenceOptions.LowBinary) != DatabasePersistenceOptions.None)
            {
                this._dataReaderWriter = new AsyncBinaryDataReaderWriter(
                    encryptData,
                    readOnlyData,
                    compressData,
                    true,
                    backupWrite);
            }

            if ((persistenceOptions & DatabasePersistenceOptions.Binary) != DatabasePersistenceOptions.None)
            {
                this._dataReaderWriter = new AsyncBinaryDataReaderWriter(
                    encryptData,
                    readOnlyData,
                    compressData,
                    false,
                    backupWrite);
            }

            if ((persistenceOptions & DatabasePersistenceOptions.XML) != DatabasePersistenceOptions.None)
            {
                this._dataReaderWriter = new XMLDataReaderWriter(encryptData, readOnlyData, compressData, backupWrite);
            }

            // Stores the options exactly as given, including a Compress flag that was dropped
            // above.
            this.PersistenceOptions = persistenceOptions;
        }

        /// <summary>
        ///     Returns the missing required field in modelToValidate, or null if all fields ok
        /// </summary>
        /// <param name="modelToValidate">Model to validate</param>
        /// <returns>Missing required field name if present, or null if all ok</returns>
        protected string GetMissingRequiredField(ModelType modelToValidate)
        {
            // Test model
            PropertyInfo[] pi = modelToValidate.GetType().GetProperties(
                BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);

            // DeclaredOnly skips inherited properties; only those declared on the model's runtime
            // type are checked.
            foreach (PropertyInfo info in pi)
            {
                var att = info.GetCustomAttributes(typeof(FieldDefinition), false);
                // Every checked property must carry exactly one FieldDefinition. A missing or
                // duplicate attribute throws here rather than being skipped.
                if (att == null || att.Length != 1)
                {
                    throw new MissingFieldAttributeException(
                        info.Name,
                        string.Format(
                            "Missing FieldAttribute in model '{0}' field '{1}'", modelToValidate.GetType().Name,
                            info.Name));
                }

                var fieldDef = (FieldDefinition)att[0];

                if ((fieldDef.FieldType & FieldDefinitionType.Required) != FieldDefinitionType.None)
                {
                    // Find field
                    object value = info.GetValue(modelToValidate, null);
                    // Only null counts as missing, so value-type properties always pass, and so
                    // does an empty string. Returns the first missing field in the order
                    // GetProperties yields.
                    if (value == null)
                    {
                        return info.Name;
                    }
                }
            }

            return null;
        }

        /// <summary>
        ///     Validates the field definitions
        /// </summary>
        /// <param name="modelTypeToValidate">Model to validate</param>
        protected static void ValidateFields(Type modelTypeToValidate)
        {
            // Test model
            PropertyInfo[] pi = modelTypeToValidate.GetProperties(
                BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
            // A type with no declared public properties passes without any checks.
            if (pi == null || pi.Length < 1)
            {
                return;
            }

            foreach (PropertyInfo info in pi)
            {
                var att = info.GetCustomAttributes(typeof(FieldDefinition), false);
                // Same rule as GetMissingRequiredField: exactly one FieldDefinition on every
                // declared public property.
                if (att == null || att.Length != 1)
                {
                    throw new MissingFieldAttributeException(
                        info.Name,
                        string.Format(
                            "Missing FieldAttribute in model '{0}' field '{1}'", modelTypeToValidate.Name, info.Name));
                }

                var fieldDef = (FieldDefinition)att[0];

                // A primary key cannot also be Optional.
                if ((fieldDef.FieldType & FieldDefinitionType.PrimaryKey) != FieldDefinitionType.None)
                {
                    if ((fieldDef.FieldType & FieldDefinitionType.Optional) != FieldDefinitionType.None)
                    {
                        throw new InvalidFieldAttributeException(
                            info.Name,
                            string.Format(
                                "Cannot specify both PrimaryKey and Optional in model '{0}' field '{1}'",
                                modelTypeToValidate.Name, info.Name));
                    }
                }

                // A primary key cannot also be a ForeignKey.
                if ((fieldDef.FieldType & FieldDefinitionType.PrimaryKey) != FieldDefinitionType.None)
                {
                    if ((fieldDef.FieldType & FieldDefinitionType.ForeignKey) != FieldDefinitionType.None)
                    {
                        throw new InvalidFieldAttributeException(
                            info.Name,
                            string.Format(
                                "Cannot specify both PrimaryKey and ForeignKey in model '{0}' field '{1}'",
                                modelTypeToValidate.Name, info.Name));
                    }
                }

                // Check if foreign key and has field info if type is ForeignKey 
                if ((fieldDef.FieldType & FieldDefinitionType.ForeignKey) != FieldDefinitionType.None &&
                    (string.IsNullOrEmpty(fieldDef.ForeignKeyFieldName) || fieldDef.ForeignKeyTable == null))
                {
                    throw new InvalidFieldAttributeException(
                        info.Name,
                        string.Format(
                            "ForeignKey was specified by FieldName and/or TableName was not specified in model '{0}' field '{1}'",
                            modelTypeToValidate.Name, info.Name));
                }

                // Each key or index field needs a non-empty Name, checked after the combination
                // rules above.
                if ((fieldDef.FieldType & FieldDefinitionType.ForeignKey) == FieldDefinitionType.ForeignKey ||
                    (fieldDef.FieldType & FieldDefinitionType.PrimaryKey) == FieldDefinitionType.PrimaryKey ||
                    (fieldDef.FieldType & FieldDefinitionType.Index) == FieldDefinitionType.Index)
                {
                    if (string.IsNullOrEmpty(fieldDef.Name))
                    {
                        throw new InvalidFieldAttributeException(
                            info.Name,
                            string.Format(
                                "Must provide a name when using PrimaryKey,ForeignKey or index in model '{0}' field '{1}'",
                                modelTypeToValidate.Name, info.Name));
                    }
                }
            }
        }

        /// <summary>
        ///     Raises the object before update event
        /// </summary>
        /// <param name="updateArguments">Event arguments</param>
        protected void DoTableBeforeUpdateEvent(BeforeUpdateEventArguments<ModelType> updateArguments)
        {
            // Null arguments are rejected even when there are no subscribers.
            if (updateArguments == null)
            {
                throw new ArgumentNullException("updateArguments");
            }

            // Copying to a local first means a concurrent remove between the null check and the
            // call cannot make the call fail with a null delegate.
            TableBeforeUpdateEvent<ModelType> before = this._tableBeforeUpdateEvent;
            if (before != null)
            {
                before(updateArguments);
            }
        }

        /// <summary>
        ///     Raises the object after update event
        /// </summary>
        /// <param name="updateArguments">Event arguments</param>
        protected void DoTableAfterUpdateEvent(AfterUpdateEventArguments<ModelType> updateArguments)
        {
            if (updateArguments == null)
            {
                throw new ArgumentNullException("updateArguments");
            }

            // Same local-copy pattern as the before-update event.
            TableAfterUpdateEvent<ModelType> after = this._tableAfterUpdateEvent;
            if (after != null)
            {
                after(updateArguments);
            }
        }

        #endregion

        #region Internal methods

        /// <summary>
        ///     Reader/write methods for the persistence engine
        /// </summary>
        protected IDataReaderWriter _dataReaderWriter;

        #endregion
    }
}

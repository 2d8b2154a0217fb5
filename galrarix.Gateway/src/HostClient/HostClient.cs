namespace galrarix.Gateway.HostClient {
    using System;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class HostClient : System.ServiceModel.ClientBase<Host>, Host {
        
        public HostClient() {
        }
        
        public HostClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public HostClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public HostClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public HostClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public bool QueryPublishCommit(System.Guid userSessionID, byte[] publishItemStream) {
            return base.Channel.QueryPublishCommit(userSessionID, publishItemStream);
        }
        
        public bool QueryPublishDelete(System.Guid userSessionID, string group, string code) {
            return base.Channel.QueryPublishDelete(userSessionID, group, code);
        }
        
        public bool QueryPublishListFastOptionsGet(out byte[] publishListStream, System.Guid userSessionID, bool showHidden, string options) {
            return base.Channel.QueryPublishListFastOptionsGet(out publishListStream, userSessionID, showHidden, options);
        }
        
        public System.Guid QueryPublishListFastGetAsync(System.Guid userSessionID, bool showHidden, string options) {
            return base.Channel.QueryPublishListFastGetAsync(userSessionID, showHidden, options);
        }
        
        public bool QueryPublishListFastGet(out byte[] publishListStream, System.Guid userSessionID) {
            return base.Channel.QueryPublishListFastGet(out publishListStream, userSessionID);
        }
        
        public bool QueryPublishReportPack(out byte[] publishListStream, out string errorMessage, System.Guid userSessionID, byte[] queryItemStream, byte[] doThisTableHierarchyStream, string groupPrefix, string title, string author, string urlDefaultReport, string tableCodeList, string attributes) {
            return base.Channel.QueryPublishReportPack(out publishListStream, out errorMessage, userSessionID, queryItemStream, doThisTableHierarchyStream, groupPrefix, title, author, urlDefaultReport, tableCodeList, attributes);
        }
        
        public bool QueryPublishThemeDefaultGet(out string theme, out string other, System.Guid userSessionID) {
            return base.Channel.QueryPublishThemeDefaultGet(out theme, out other, userSessionID);
        }
        
        public bool QueryPublishThemeDefaultSet(System.Guid userSessionID, string theme, string other) {
            return base.Channel.QueryPublishThemeDefaultSet(userSessionID, theme, other);
        }
        
        public bool QueryPublishThemeColorDefaultGet(out string themeColor, out string other, System.Guid userSessionID, string mode) {
            return base.Channel.QueryPublishThemeColorDefaultGet(out themeColor, out other, userSessionID, mode);
        }
        
        public bool QueryPublishThemeColorDefaultSet(System.Guid userSessionID, string mode, string themeColor, string other) {
            return base.Channel.QueryPublishThemeColorDefaultSet(userSessionID, mode, themeColor, other);
        }
        
        public System.Guid QueryPublishListGetAsync(System.Guid userSessionID, bool showHidden, string options) {
            return base.Channel.QueryPublishListGetAsync(userSessionID, showHidden, options);
        }
        
        public bool QueryPublishListGet(out byte[] publishListStream, System.Guid userSessionID) {
            return base.Channel.QueryPublishListGet(out publishListStream, userSessionID);
        }
        
        public bool QueryPublishGet(out byte[] publishItemStream, System.Guid userSessionID, string group, string code) {
            return base.Channel.QueryPublishGet(out publishItemStream, userSessionID, group, code);
        }
        
        public bool SecurityRoleDelete(out string errorMessage, System.Guid userSessionID, string codeUnique, string options) {
            return base.Channel.SecurityRoleDelete(out errorMessage, userSessionID, codeUnique, options);
        }
        
        public bool SecurityRoleCommit(out string errorMessage, System.Guid userSessionID, byte[] itemStream, string options) {
            return base.Channel.SecurityRoleCommit(out errorMessage, userSessionID, itemStream, options);
        }
        
        public bool SecurityRoleFind(out byte[] itemStream, out string errorMessage, System.Guid userSessionID, string codeUnique, string options) {
            return base.Channel.SecurityRoleFind(out itemStream, out errorMessage, userSessionID, codeUnique, options);
        }
        
        public bool SecurityRoleListGet(out byte[] listStream, out string errorMessage, System.Guid userSessionID, string options) {
            return base.Channel.SecurityRoleListGet(out listStream, out errorMessage, userSessionID, options);
        }
        
        public bool SecurityRoleUpdateCodePath(out string errorMessage, System.Guid userSessionID, byte[] listStream, string codePathMatch, string options) {
            return base.Channel.SecurityRoleUpdateCodePath(out errorMessage, userSessionID, listStream, codePathMatch, options);
        }
        
        public bool FilterMapDelete(out string errorMessage, System.Guid userSessionID, string codeUnique, string options) {
            return base.Channel.FilterMapDelete(out errorMessage, userSessionID, codeUnique, options);
        }
        
        public bool FilterMapCommit(out string errorMessage, System.Guid userSessionID, byte[] itemStream, string options) {
            return base.Channel.FilterMapCommit(out errorMessage, userSessionID, itemStream, options);
        }
        
        public bool FilterMapFind(out byte[] itemStream, out string errorMessage, System.Guid userSessionID, string codeUnique, string options) {
            return base.Channel.FilterMapFind(out itemStream, out errorMessage, userSessionID, codeUnique, options);
        }
        
        public bool FilterMapListGet(out byte[] listStream, out string errorMessage, System.Guid userSessionID, string options) {
            return base.Channel.FilterMapListGet(out listStream, out errorMessage, userSessionID, options);
        }
        
        public bool FilterMapUpdateCodePath(out string errorMessage, System.Guid userSessionID, byte[] listStream, string codePathMatch, string options) {
            return base.Channel.FilterMapUpdateCodePath(out errorMessage, userSessionID, listStream, codePathMatch, options);
        }

        public bool AnnotationsRename(out string errorMessage, System.Guid userSessionID, string oldCodeUnique, string newCodeUnique, string options) {
            return base.Channel.AnnotationsRename(out errorMessage, userSessionID, oldCodeUnique, newCodeUnique, options);
        }

        public bool AnnotationsDelete(out string errorMessage, System.Guid userSessionID, string codeUnique, double previousDays, int lineNo, string options) {
            return base.Channel.AnnotationsDelete(out errorMessage, userSessionID, codeUnique, previousDays, lineNo, options);
        }

        public bool AnnotationsCommit(out string errorMessage, System.Guid userSessionID, byte[] annotationItemStream, string options) {
            return base.Channel.AnnotationsCommit(out errorMessage, userSessionID, annotationItemStream, options);
        }
        
        public object ExpressionExecute(System.Guid userSessionID, string buffer, byte[] queryItemStream, string options) {
            return base.Channel.ExpressionExecute(userSessionID, buffer, queryItemStream, options);
        }
        
        public bool QuerySqlExecuteAsync(out string errorMessage, System.Guid userSessionID, string productCode, string sqlCmd, string sqlGoSep, int timeoutOverride) {
            return base.Channel.QuerySqlExecuteAsync(out errorMessage, userSessionID, productCode, sqlCmd, sqlGoSep, timeoutOverride);
        }
        
        public bool QuerySqlExecute(out string errorMessage, System.Guid userSessionID, string productCode, string sqlCmd, string sqlGoSep) {
            return base.Channel.QuerySqlExecute(out errorMessage, userSessionID, productCode, sqlCmd, sqlGoSep);
        }
        
        public bool QuerySqlQueryToArray(out string errorMessage, out object[] ds, System.Guid userSessionID, string serviceCode, string productCode, string sqlCmd) {
            return base.Channel.QuerySqlQueryToArray(out errorMessage, out ds, userSessionID, serviceCode, productCode, sqlCmd);
        }
        
        public bool ValidateFilePath(out string errorMessage, System.Guid userSessionID, string path, bool applyFolderLocationCheck) {
            return base.Channel.ValidateFilePath(out errorMessage, userSessionID, path, applyFolderLocationCheck);
        }
        
        public bool QuerySplitListGet(out byte[] splitListStream, System.Guid userSessionID, byte[] queryItemStream, byte[] drillItemStream, string resolvedTitle, string options) {
            return base.Channel.QuerySplitListGet(out splitListStream, userSessionID, queryItemStream, drillItemStream, resolvedTitle, options);
        }
        
        public bool QueryValidate(out byte[] queryItemStreamValidated, System.Guid userSessionID, byte[] queryItemStream, galrarix.Query.ValidLevel validLevel, int upToIndexout, galrarix.Query.ValidDetails validDetails) {
            return base.Channel.QueryValidate(out queryItemStreamValidated, userSessionID, queryItemStream, validLevel, upToIndexout, validDetails);
        }
        
        public bool QueryValidateEditMode(out byte[] queryItemStreamValidated, System.Guid userSessionID, byte[] queryItemStream, galrarix.Query.ValidLevel validLevel, int upToIndexout, galrarix.Query.ValidDetails validDetails, bool editQueryMode) {
            return base.Channel.QueryValidateEditMode(out queryItemStreamValidated, userSessionID, queryItemStream, validLevel, upToIndexout, validDetails, editQueryMode);
        }
        
        public bool QueryValidateByStreamWithStatus(out galrarix.Query.Status.Item queryStatus, System.Guid userSessionID, byte[] queryItemStream, galrarix.Query.ValidLevel validLevel, int upToIndexout, galrarix.Query.ValidDetails validDetails) {
            return base.Channel.QueryValidateByStreamWithStatus(out queryStatus, userSessionID, queryItemStream, validLevel, upToIndexout, validDetails);
        }
        
        public bool QueryExecuteBlockNextPage(out byte[] rowListStream, System.Guid blockID, int pageNo) {
            return base.Channel.QueryExecuteBlockNextPage(out rowListStream, blockID, pageNo);
        }
        
        public void QueryExecuteBlockClose(System.Guid blockID) {
            base.Channel.QueryExecuteBlockClose(blockID);
        }
        
        public bool QueryExecuteBlockGetError(out string errorMessage, System.Guid blockID) {
            return base.Channel.QueryExecuteBlockGetError(out errorMessage, blockID);
        }
        
        public bool ResponsePole(out bool result, out byte[] data, System.Guid id) {
            return base.Channel.ResponsePole(out result, out data, id);
        }
        
        public bool ResponseKillJob(System.Guid id) {
            return base.Channel.ResponseKillJob(id);
        }
        
        public System.Guid QueryExecuteByBlockAsync(byte[] queryPacketStream) {
            return base.Channel.QueryExecuteByBlockAsync(queryPacketStream);
        }
        
        public bool QueryExecuteByBlock(out byte[] resultPacketStream, byte[] queryPacketStream) {
            return base.Channel.QueryExecuteByBlock(out resultPacketStream, queryPacketStream);
        }
        
        public bool QueryExecute(out byte[] resultPacketStream, byte[] queryPacketStream) {
            return base.Channel.QueryExecute(out resultPacketStream, queryPacketStream);
        }
        
        public bool QueryExecuteByByteArrayCompress(out bool compressedData, out bool encryptedData, out byte[] dataResultsStream, out galrarix.Query.Status.Item queryStatus, System.Guid userSessionID, byte[] queryItemStream, bool preloadResults) {
            return base.Channel.QueryExecuteByByteArrayCompress(out compressedData, out encryptedData, out dataResultsStream, out queryStatus, userSessionID, queryItemStream, preloadResults);
        }
        
        public System.Guid QueryExecuteSingleRowByStreamAsync(out byte[] dataPacketSingleRowStream, System.Guid userSessionID, byte[] queryItemStream) {
            return base.Channel.QueryExecuteSingleRowByStreamAsync(out dataPacketSingleRowStream, userSessionID, queryItemStream);
        }
        
        public bool QueryExecuteSingleRowByStream(out byte[] dataRowStream, out galrarix.Query.Status.Item queryStatus, System.Guid userSessionID, byte[] queryItemStream) {
            return base.Channel.QueryExecuteSingleRowByStream(out dataRowStream, out queryStatus, userSessionID, queryItemStream);
        }
        
        public System.Guid QueryExecuteBatchAsync(System.Guid userSessionID, byte[] queryListStream) {
            return base.Channel.QueryExecuteBatchAsync(userSessionID, queryListStream);
        }
        
        public bool QueryExecuteBatch(out byte[] batchListStream, System.Guid userSessionID, byte[] queryListStream) {
            return base.Channel.QueryExecuteBatch(out batchListStream, userSessionID, queryListStream);
        }
        
        public bool QueryLookupCategoryGet(out galrarix.Query.Status.Item queryStatus, out galrarix.Schema.Field.ItemLookupCategory lookupCategory, out string lookupOptions, System.Guid userSessionID, byte[] queryItemStream, int filterIndex) {
            return base.Channel.QueryLookupCategoryGet(out queryStatus, out lookupCategory, out lookupOptions, userSessionID, queryItemStream, filterIndex);
        }
        
        public bool QueryLookupValidate(out galrarix.Query.Status.Item queryStatus, System.Guid userSessionID, byte[] queryItemStream, int filterIndex) {
            return base.Channel.QueryLookupValidate(out queryStatus, userSessionID, queryItemStream, filterIndex);
        }
        
        public System.Guid QueryLookupExecuteAsync(System.Guid userSessionID, byte[] seedQueryItemStream, int filterIndex, bool userRefreshMode) {
            return base.Channel.QueryLookupExecuteAsync(userSessionID, seedQueryItemStream, filterIndex, userRefreshMode);
        }
        
        public bool QueryLookupExecute(out bool compressedData, out bool encryptedData, out byte[] lookupQueryItemStream, out byte[] dataResultsStream, out galrarix.Query.Status.Item queryStatus, System.Guid userSessionID, byte[] seedQueryItemStream, int filterIndex, bool userRefreshMode) {
            return base.Channel.QueryLookupExecute(out compressedData, out encryptedData, out lookupQueryItemStream, out dataResultsStream, out queryStatus, userSessionID, seedQueryItemStream, filterIndex, userRefreshMode);
        }
        
        public byte[] ResourceFileGet(galrarix.Schema.Resource.ResourceRequest resourceRequest) {
            return base.Channel.ResourceFileGet(resourceRequest);
        }
        
        public byte[] IncludeFileGet(galrarix.Schema.Resource.ResourceRequest resourceRequest) {
            return base.Channel.IncludeFileGet(resourceRequest);
        }
        
        public string Ping(string buffer) {
            return base.Channel.Ping(buffer);
        }
        
        public string Ping2(out string version, out string versionBuild) {
            return base.Channel.Ping2(out version, out versionBuild);
        }
        
        public string ServiceDetailsGet(out string version, out string versionBuild) {
            return base.Channel.ServiceDetailsGet(out version, out versionBuild);
        }
        
        public bool ServiceDataModelUpload(out string errorMessage, System.Guid adminUserSessionID, string fileName, byte[] compressedfileBuffer) {
            return base.Channel.ServiceDataModelUpload(out errorMessage, adminUserSessionID, fileName, compressedfileBuffer);
        }
        
        public bool ServiceRestart(out string errorMessage, System.Guid adminUserSessionID, bool commandModeRestart) {
            return base.Channel.ServiceRestart(out errorMessage, adminUserSessionID, commandModeRestart);
        }
        
        public bool ServiceStartup(out string errorMessage, out string externalServiceUrl, out string externalApplicationUrl, out string externalRestUrl) {
            return base.Channel.ServiceStartup(out errorMessage, out externalServiceUrl, out externalApplicationUrl, out externalRestUrl);
        }
        
        public string ServiceCheck() {
            return base.Channel.ServiceCheck();
        }
        
        public bool ServiceShutdown() {
            return base.Channel.ServiceShutdown();
        }
        
        public bool ServiceTestPermissions(out string errorMessage) {
            return base.Channel.ServiceTestPermissions(out errorMessage);
        }
        
        public string ServiceAuthentication(byte[] buffer) {
            return base.Channel.ServiceAuthentication(buffer);
        }

        public bool ServiceManifestGet(out byte[] manifestStream) {
            return base.Channel.ServiceManifestGet(out manifestStream);
        }

        public bool ServiceManifestFilesGet(ref byte[] manifestStream) {
            return base.Channel.ServiceManifestFilesGet(ref manifestStream);
        }
        
        public byte[] ServiceBrandingGet() {
            return base.Channel.ServiceBrandingGet();
        }
        
        public bool SolutionHierarchyGet(out byte[] solutionHierarchyStream, System.Guid userSessionID, string productCode, string ModuleCode, bool showHiddenSolutions, galrarix.Schema.Solution.HostEnvironment hostEnvironment) {
            return base.Channel.SolutionHierarchyGet(out solutionHierarchyStream, userSessionID, productCode, ModuleCode, showHiddenSolutions, hostEnvironment);
        }
        
        public bool TableItemGet(out byte[] tableItemStream, System.Guid userSessionID, byte[] queryItemStream) {
            return base.Channel.TableItemGet(out tableItemStream, userSessionID, queryItemStream);
        }
        
        public bool TableItemDetailedGet(out byte[] tableItemStream, System.Guid userSessionID, byte[] queryItemStream) {
            return base.Channel.TableItemDetailedGet(out tableItemStream, userSessionID, queryItemStream);
        }
        
        public string TableLoadDataOrderGet(System.Guid userSessionID, string productCode, string tableCommaList, bool showWritebackAttr) {
            return base.Channel.TableLoadDataOrderGet(userSessionID, productCode, tableCommaList, showWritebackAttr);
        }
        
        public bool TableHierarchyGet(out byte[] tableHierarchyStream, System.Guid userSessionID, byte[] queryItemStream, bool showHiddenTables) {
            return base.Channel.TableHierarchyGet(out tableHierarchyStream, userSessionID, queryItemStream, showHiddenTables);
        }
        
        public bool UserTwoFactorMeta(out string attributes, string other) {
            return base.Channel.UserTwoFactorMeta(out attributes, other);
        }
        
        public bool UserTwoFactorActive(out string errorMessage, out string twoFABuf, byte[] buffer) {
            return base.Channel.UserTwoFactorActive(out errorMessage, out twoFABuf, buffer);
        }
        
        public bool UserTwoFactorValidate(out string errorMessage, byte[] buffer) {
            return base.Channel.UserTwoFactorValidate(out errorMessage, buffer);
        }
        
        public bool UserTwoFactorUpdate(out string errorMessage, byte[] buffer) {
            return base.Channel.UserTwoFactorUpdate(out errorMessage, buffer);
        }
        
        public bool UserValidate(byte[] buffer) {
            return base.Channel.UserValidate(buffer);
        }
        
        public bool UserValidateWithPasswordChangeCheck(out bool passwordChangeRequired, byte[] buffer) {
            return base.Channel.UserValidateWithPasswordChangeCheck(out passwordChangeRequired, buffer);
        }
        
        public bool UserValidateByText(string code, string password) {
            return base.Channel.UserValidateByText(code, password);
        }
        
        public bool UserPasswordCheckRules(out string errorMessage, byte[] buffer) {
            return base.Channel.UserPasswordCheckRules(out errorMessage, buffer);
        }
        
        public bool UserChangePassword(byte[] buffer) {
            return base.Channel.UserChangePassword(buffer);
        }
        
        public bool UserChangePasswordByText(string code, string oldPassword, string newPassword) {
            return base.Channel.UserChangePasswordByText(code, oldPassword, newPassword);
        }
        
        public bool UserIsAdmin(byte[] buffer) {
            return base.Channel.UserIsAdmin(buffer);
        }
        
        public bool UserIsAdminByText(string code) {
            return base.Channel.UserIsAdminByText(code);
        }
        
        public string UserLanguageCode(byte[] buffer) {
            return base.Channel.UserLanguageCode(buffer);
        }
        
        public bool UserSyncBasedOnOAuthDialog(out byte[] dataStream, byte[] buffer) {
            return base.Channel.UserSyncBasedOnOAuthDialog(out dataStream, buffer);
        }
        
        public bool UserWriteLogReportStatistics(System.Guid userSessionID, string reportCode) {
            return base.Channel.UserWriteLogReportStatistics(userSessionID, reportCode);
        }
        
        public bool UserWriteLog(System.Guid userSessionID, galrarix.Server.UserLog.Item.Category category, System.Guid customID, string details) {
            return base.Channel.UserWriteLog(userSessionID, category, customID, details);
        }
        
        public bool UserListGet(out byte[] listStream, System.Guid userSessionID) {
            return base.Channel.UserListGet(out listStream, userSessionID);
        }
        
        public bool UserGroupListGet(out byte[] listStream, System.Guid userSessionID) {
            return base.Channel.UserGroupListGet(out listStream, userSessionID);
        }
        
        public byte[] UserSessionCreate(byte[] buffer) {
            return base.Channel.UserSessionCreate(buffer);
        }
        
        public byte[] UserSessionCreateWithID(byte[] buffer) {
            return base.Channel.UserSessionCreateWithID(buffer);
        }
        
        public bool LicenseCheck(out string errorMessage, string userCode, string languageCode, galrarix.App.AppID appID, string winUserName, string winDomainName, string machineName, string other) {
            return base.Channel.LicenseCheck(out errorMessage, userCode, languageCode, appID, winUserName, winDomainName, machineName, other);
        }
        
        public bool UserSessionClose(System.Guid userSessionID) {
            return base.Channel.UserSessionClose(userSessionID);
        }
        
        public bool WritebackDisplayListGet(out byte[] displayListStream, System.Guid userSessionID, byte[] queryItemStream) {
            return base.Channel.WritebackDisplayListGet(out displayListStream, userSessionID, queryItemStream);
        }
        
        public bool WritebackDisplayListGet2(out byte[] displayListStream, System.Guid userSessionID, byte[] queryItemStream) {
            return base.Channel.WritebackDisplayListGet2(out displayListStream, userSessionID, queryItemStream);
        }
        
        public bool WritebackExecute(out byte[] statusListStream, System.Guid userSessionID, byte[] dataListStream) {
            return base.Channel.WritebackExecute(out statusListStream, userSessionID, dataListStream);
        }
        
        public System.Guid WritebackExecuteAsync(System.Guid userSessionID, byte[] dataListStream) {
            return base.Channel.WritebackExecuteAsync(userSessionID, dataListStream);
        }
        
        public bool WritebackExecute2(out byte[] statusListStream, System.Guid userSessionID, byte[] dataListStream) {
            return base.Channel.WritebackExecute2(out statusListStream, userSessionID, dataListStream);
        }
        
        public bool WritebackExecuteBatch(out byte[] statusBatchListStream, System.Guid userSessionID, byte[] dataListStream) {
            return base.Channel.WritebackExecuteBatch(out statusBatchListStream, userSessionID, dataListStream);
        }
        
        public bool WritebackExecuteBatch2(out byte[] statusBatchListStream, System.Guid userSessionID, byte[] dataListStream) {
            return base.Channel.WritebackExecuteBatch2(out statusBatchListStream, userSessionID, dataListStream);
        }
        
        public bool WritebackSettingsUpdate(System.Guid userSessionID, byte[] tableSettingsStream) {
            return base.Channel.WritebackSettingsUpdate(userSessionID, tableSettingsStream);
        }
        
        public bool WritebackSettingsFind(out byte[] tableSettingsStream, System.Guid userSessionID, string productCode, string tableCode) {
            return base.Channel.WritebackSettingsFind(out tableSettingsStream, userSessionID, productCode, tableCode);
        }
        
        public bool CustomTableCreateBase(out byte[] tableItemStream, out string errorMessage, System.Guid userSessionID, byte[] parmsStream) {
            return base.Channel.CustomTableCreateBase(out tableItemStream, out errorMessage, userSessionID, parmsStream);
        }
        
        public bool CustomTableCommit(System.Guid userSessionID, byte[] customTableItemStream) {
            return base.Channel.CustomTableCommit(userSessionID, customTableItemStream);
        }
        
        public bool CustomFieldCommit(System.Guid userSessionID, byte[] customFieldItemStream) {
            return base.Channel.CustomFieldCommit(userSessionID, customFieldItemStream);
        }
        
        public bool CustomTableDelete(System.Guid userSessionID, byte[] customTableItemStream) {
            return base.Channel.CustomTableDelete(userSessionID, customTableItemStream);
        }
        
        public bool CustomFieldDelete(System.Guid userSessionID, byte[] customFieldItemStream) {
            return base.Channel.CustomFieldDelete(userSessionID, customFieldItemStream);
        }
        
        public galrarix.Schema.CustomTable.Status CustomTableValidate(out string errorMessage, System.Guid userSessionID, string productCode, string tableCode) {
            return base.Channel.CustomTableValidate(out errorMessage, userSessionID, productCode, tableCode);
        }
        
        public galrarix.Schema.CustomTable.Status CustomTableRuntimeTableUpdate(out string errorMessage, System.Guid userSessionID, byte[] customTableItemStream, bool removeMode) {
            return base.Channel.CustomTableRuntimeTableUpdate(out errorMessage, userSessionID, customTableItemStream, removeMode);
        }
        
        public System.Guid CustomTableProductImageGetAsync(System.Guid userSessionID, string productCode, string clientVersionBuild) {
            return base.Channel.CustomTableProductImageGetAsync(userSessionID, productCode, clientVersionBuild);
        }
        
        public galrarix.Schema.CustomTable.Status CustomTableProductImageGet(out byte[] productItemStream, out string errorMessage, System.Guid userSessionID, string productCode, string clientVersionBuild) {
            return base.Channel.CustomTableProductImageGet(out productItemStream, out errorMessage, userSessionID, productCode, clientVersionBuild);
        }
        
        public bool CustomTableListGet(out byte[] customTableListStream, out string errorMessage, System.Guid userSessionID) {
            return base.Channel.CustomTableListGet(out customTableListStream, out errorMessage, userSessionID);
        }
        
        public bool CustomFieldListGet(out byte[] customFieldListStream, out string errorMessage, System.Guid userSessionID, string productCode, string tableCode) {
            return base.Channel.CustomFieldListGet(out customFieldListStream, out errorMessage, userSessionID, productCode, tableCode);
        }
        
        public bool FormDesignerDelete(out string errorMessage, System.Guid userSessionID, string idUnique, string options) {
            return base.Channel.FormDesignerDelete(out errorMessage, userSessionID, idUnique, options);
        }
        
        public bool FormDesignerDeleteDataConditional(out string errorMessage, System.Guid userSessionID, string idUnique, System.DateTime dateStart, System.DateTime dateEnd, string createdBy, string submissionCode, string other, string options) {
            return base.Channel.FormDesignerDeleteDataConditional(out errorMessage, userSessionID, idUnique, dateStart, dateEnd, createdBy, submissionCode, other, options);
        }
        
        public bool FormDesignerCommit(out string errorMessage, System.Guid userSessionID, byte[] itemStream, string options) {
            return base.Channel.FormDesignerCommit(out errorMessage, userSessionID, itemStream, options);
        }
        
        public bool FormDesignerFind(out byte[] itemStream, out string errorMessage, System.Guid userSessionID, string idUnique, bool getFieldArrays, bool getStats, bool getData, string options) {
            return base.Channel.FormDesignerFind(out itemStream, out errorMessage, userSessionID, idUnique, getFieldArrays, getStats, getData, options);
        }
        
        public bool FormDesignerListGet(out byte[] listStream, out string errorMessage, System.Guid userSessionID, bool getFieldArrays, bool getStats, bool getData, string options) {
            return base.Channel.FormDesignerListGet(out listStream, out errorMessage, userSessionID, getFieldArrays, getStats, getData, options);
        }
        
        public galrarix.Schema.Language.ListSelection LanguagesActiveGet() {
            return base.Channel.LanguagesActiveGet();
        }
        
        public bool SellarenlisedQueryDatabaseTablesRefreshAllData(out string errorMessage, System.Guid userSessionID, System.Guid mqDbItemID) {
            return base.Channel.SellarenlisedQueryDatabaseTablesRefreshAllData(out errorMessage, userSessionID, mqDbItemID);
        }
        
        public bool SellarenlisedQueryDatabaseShrink(out string errorMessage, System.Guid userSessionID, System.Guid mqDbItemID) {
            return base.Channel.SellarenlisedQueryDatabaseShrink(out errorMessage, userSessionID, mqDbItemID);
        }
        
        public bool SellarenlisedQueryDatabaseUpdate(out string errorMessage, System.Guid userSessionID, byte[] updateDbItemStream) {
            return base.Channel.SellarenlisedQueryDatabaseUpdate(out errorMessage, userSessionID, updateDbItemStream);
        }
        
        public bool SellarenlisedQueryDatabaseLastModifiedGet(out string errorMessage, out System.DateTime lastModified, System.Guid userSessionID, System.Guid mqDbItemID) {
            return base.Channel.SellarenlisedQueryDatabaseLastModifiedGet(out errorMessage, out lastModified, userSessionID, mqDbItemID);
        }
        
        public bool SellarenlisedQueryDatabaseLastModifiedSet(out string errorMessage, System.Guid userSessionID, System.Guid mqDbItemID) {
            return base.Channel.SellarenlisedQueryDatabaseLastModifiedSet(out errorMessage, userSessionID, mqDbItemID);
        }
        
        public bool SellarenlisedQueryDatabaseCreate(out string errorMessage, System.Guid userSessionID, byte[] newDbItemStream) {
            return base.Channel.SellarenlisedQueryDatabaseCreate(out errorMessage, userSessionID, newDbItemStream);
        }
        
        public bool SellarenlisedQueryDatabaseDelete(out string errorMessage, System.Guid userSessionID, System.Guid mqDatabaseId, string mqDatabaseCode) {
            return base.Channel.SellarenlisedQueryDatabaseDelete(out errorMessage, userSessionID, mqDatabaseId, mqDatabaseCode);
        }
        
        public bool SellarenlisedQueryDatabaseIsDisabled(System.Guid userSessionID) {
            return base.Channel.SellarenlisedQueryDatabaseIsDisabled(userSessionID);
        }
        
        public string SellarenlisedQueryDatabaseRestrictionList(System.Guid userSessionID) {
            return base.Channel.SellarenlisedQueryDatabaseRestrictionList(userSessionID);
        }
        
        public bool SellarenlisedQueryDatabaseListGet(out byte[] dbListStream, out string errorMessage, System.Guid userSessionID) {
            return base.Channel.SellarenlisedQueryDatabaseListGet(out dbListStream, out errorMessage, userSessionID);
        }
        
        public bool SellarenlisedQueryTableListGet(out byte[] mqDbItemStream, out string errorMessage, System.Guid userSessionID, System.Guid mqDbId) {
            return base.Channel.SellarenlisedQueryTableListGet(out mqDbItemStream, out errorMessage, userSessionID, mqDbId);
        }
        
        public bool SellarenlisedQueryTableDelete(out string errorMessage, System.Guid userSessionID, System.Guid mqDatabaseId, System.Guid mqTableId) {
            return base.Channel.SellarenlisedQueryTableDelete(out errorMessage, userSessionID, mqDatabaseId, mqTableId);
        }
        
        public bool SellarenlisedQueryTableDataCleardown(out string errorMessage, System.Guid userSessionID, System.Guid mqDatabaseId, System.Guid mqTableId) {
            return base.Channel.SellarenlisedQueryTableDataCleardown(out errorMessage, userSessionID, mqDatabaseId, mqTableId);
        }
        
        public bool SellarenlisedQueryTableOptionsSet(out string errorMessage, System.Guid userSessionID, System.Guid mqDatabaseId, System.Guid mqTableId, string options, string options2) {
            return base.Channel.SellarenlisedQueryTableOptionsSet(out errorMessage, userSessionID, mqDatabaseId, mqTableId, options, options2);
        }
        
        public System.Guid SellarenlisedQueryTableUpdateAsync(System.Guid userSessionID, System.Guid mqDatabaseId, byte[] mqTableItemStream, byte[] newSeedQueryItemStream, bool newMode, bool forceDataRefresh) {
            return base.Channel.SellarenlisedQueryTableUpdateAsync(userSessionID, mqDatabaseId, mqTableItemStream, newSeedQueryItemStream, newMode, forceDataRefresh);
        }
        
        public bool SellarenlisedQueryTableUpdate(out string errorMessage, System.Guid userSessionID, System.Guid mqDatabaseId, byte[] mqTableItemStream, byte[] newSeedQueryItemStream, bool newMode, bool forceDataRefresh) {
            return base.Channel.SellarenlisedQueryTableUpdate(out errorMessage, userSessionID, mqDatabaseId, mqTableItemStream, newSeedQueryItemStream, newMode, forceDataRefresh);
        }
        
        public bool SchedulerTaskTriggerDelete(out string errorMessage, System.Guid userSessionID, string codeUnique, string options) {
            return base.Channel.SchedulerTaskTriggerDelete(out errorMessage, userSessionID, codeUnique, options);
        }
        
        public bool SchedulerTaskLastRunGet(out string runUniqueId, out System.DateTime lastRunStartUtc, out System.DateTime lastRunFinishUtc, System.Guid userSessionID, string codeUnique, System.DateTime defaultIfNotFound) {
            return base.Channel.SchedulerTaskLastRunGet(out runUniqueId, out lastRunStartUtc, out lastRunFinishUtc, userSessionID, codeUnique, defaultIfNotFound);
        }
        
        public bool SchedulerTaskLastRunStartSet(System.Guid userSessionID, string codeUnique, string runUniqueId, System.DateTime runStartTimeUtc, string triggerLocation, string userAccount, string attrbutes) {
            return base.Channel.SchedulerTaskLastRunStartSet(userSessionID, codeUnique, runUniqueId, runStartTimeUtc, triggerLocation, userAccount, attrbutes);
        }
        
        public bool SchedulerTaskLastRunFinishSet(System.Guid userSessionID, string codeUnique, string runUniqueId, System.DateTime runStartTimeUtc, System.DateTime runFinishTimeUtc, bool killed, string errorMessage) {
            return base.Channel.SchedulerTaskLastRunFinishSet(userSessionID, codeUnique, runUniqueId, runStartTimeUtc, runFinishTimeUtc, killed, errorMessage);
        }
        
        public bool SchedulerTaskDelete(out string errorMessage, System.Guid userSessionID, string codeUnique, string options) {
            return base.Channel.SchedulerTaskDelete(out errorMessage, userSessionID, codeUnique, options);
        }
        
        public bool SchedulerHistoryDelete(out string errorMessage, System.Guid userSessionID, string codeUnique) {
            return base.Channel.SchedulerHistoryDelete(out errorMessage, userSessionID, codeUnique);
        }
        
        public bool SchedulerHistoryDeleteExt(out string errorMessage, System.Guid userSessionID, string codeUnique, double clearMinutes, string options) {
            return base.Channel.SchedulerHistoryDeleteExt(out errorMessage, userSessionID, codeUnique, clearMinutes, options);
        }
        
        public bool SchedulerHistoryCommit(out string errorMessage, System.Guid userSessionID, byte[] historyItemStream) {
            return base.Channel.SchedulerHistoryCommit(out errorMessage, userSessionID, historyItemStream);
        }
        
        public bool SchedulerTaskPermissions(out bool licenseIsOK, out bool licenseIsDemo, out bool myMachineIsServer, out bool allowServerSide, out bool allowServerSideCommandLine, out string allowServerSideFolder, out string other, System.Guid userSessionID, string myMachineName) {
            return base.Channel.SchedulerTaskPermissions(out licenseIsOK, out licenseIsDemo, out myMachineIsServer, out allowServerSide, out allowServerSideCommandLine, out allowServerSideFolder, out other, userSessionID, myMachineName);
        }
        
        public bool SchedulerTaskCommit(out string errorMessage, System.Guid userSessionID, string options, byte[] taskItemStream) {
            return base.Channel.SchedulerTaskCommit(out errorMessage, userSessionID, options, taskItemStream);
        }
        
        public bool SchedulerTaskGet(out byte[] taskItemStream, System.Guid userSessionID, string codeUnique, string options) {
            return base.Channel.SchedulerTaskGet(out taskItemStream, userSessionID, codeUnique, options);
        }
        
        public bool SchedulerTaskExecuteOnServer(out string errorMessage, System.Guid userSessionID, string codeUnique, string args, string options) {
            return base.Channel.SchedulerTaskExecuteOnServer(out errorMessage, userSessionID, codeUnique, args, options);
        }
        
        public bool SchedulerListGet(out byte[] taskListStream, bool getDetails, string options, System.Guid userSessionID) {
            return base.Channel.SchedulerListGet(out taskListStream, getDetails, options, userSessionID);
        }
        
        public bool ServerSettingsCompanyGet(out byte[] itemStream, System.Guid userSessionID) {
            return base.Channel.ServerSettingsCompanyGet(out itemStream, userSessionID);
        }
        
        public bool ServerSettingsFind(out byte[] itemStream, System.Guid userSessionID, string code) {
            return base.Channel.ServerSettingsFind(out itemStream, userSessionID, code);
        }
        
        public bool ServerSettingsFindLike(out byte[] listStream, System.Guid userSessionID, string code) {
            return base.Channel.ServerSettingsFindLike(out listStream, userSessionID, code);
        }
        
        public bool ServerSettingsRemove(System.Guid userSessionID, string code) {
            return base.Channel.ServerSettingsRemove(userSessionID, code);
        }
        
        public bool ServerSettingsUpdate(System.Guid userSessionID, string code, bool encrypt, byte[] itemStream) {
            return base.Channel.ServerSettingsUpdate(userSessionID, code, encrypt, itemStream);
        }
        
        public bool ServerWebhookFind(out byte[] itemStream, System.Guid userSessionID, string findThis, string findMode, string options) {
            return base.Channel.ServerWebhookFind(out itemStream, userSessionID, findThis, findMode, options);
        }
        
        public bool SiteSetupSyncBasedOnProductCheck(out string errorMessag, System.Guid userSessionID, string other) {
            return base.Channel.SiteSetupSyncBasedOnProductCheck(out errorMessag, userSessionID, other);
        }
        
        public bool SiteSetupUserAccessCheck(System.Guid userSessionID, string other) {
            return base.Channel.SiteSetupUserAccessCheck(userSessionID, other);
        }
        
        public bool SiteSetupSettingsUserAccessCheck(System.Guid userSessionID, string other) {
            return base.Channel.SiteSetupSettingsUserAccessCheck(userSessionID, other);
        }
        
        public string SiteSetupProtectUserList(System.Guid userSessionID, string other) {
            return base.Channel.SiteSetupProtectUserList(userSessionID, other);
        }
        
        public bool SiteSetupTwoFactorAuthEnabled(System.Guid userSessionID, string other) {
            return base.Channel.SiteSetupTwoFactorAuthEnabled(userSessionID, other);
        }
        
        public bool SiteSetupLicenseUsersCurrentClear(System.Guid userSessionID, string other) {
            return base.Channel.SiteSetupLicenseUsersCurrentClear(userSessionID, other);
        }
        
        public bool SiteSetupLicenseClear(System.Guid userSessionID, string productCode, byte[] dataStream, string other) {
            return base.Channel.SiteSetupLicenseClear(userSessionID, productCode, dataStream, other);
        }
        
        public bool SiteSetupCompanyDetailsGet(out byte[] dataStream, System.Guid userSessionID, string other) {
            return base.Channel.SiteSetupCompanyDetailsGet(out dataStream, userSessionID, other);
        }
        
        public bool SiteSetupCompanyDetailsSet(out string errorMessage, System.Guid userSessionID, byte[] dataStream, string other) {
            return base.Channel.SiteSetupCompanyDetailsSet(out errorMessage, userSessionID, dataStream, other);
        }
        
        public bool SiteSetupSyncUserProductGet(out byte[] dataStream, System.Guid userSessionID, string other) {
            return base.Channel.SiteSetupSyncUserProductGet(out dataStream, userSessionID, other);
        }
        
        public bool SiteSetupSyncUserProductSet(out string errorMessage, System.Guid userSessionID, byte[] dataStream, string other) {
            return base.Channel.SiteSetupSyncUserProductSet(out errorMessage, userSessionID, dataStream, other);
        }
        
        public bool SiteSetupUserGroupGet(out byte[] dataStream, out string errorMessage, System.Guid userSessionID, System.Guid userGroupID, string other) {
            return base.Channel.SiteSetupUserGroupGet(out dataStream, out errorMessage, userSessionID, userGroupID, other);
        }
        
        public bool SiteSetupUserGroupSet(out string errorMessage, out bool alreadyExists, System.Guid userSessionID, byte[] dataStream, string other) {
            return base.Channel.SiteSetupUserGroupSet(out errorMessage, out alreadyExists, userSessionID, dataStream, other);
        }
        
        public bool SiteSetupUserGroupAdd(out string errorMessage, out bool alreadyExists, System.Guid userSessionID, byte[] dataStream, string other) {
            return base.Channel.SiteSetupUserGroupAdd(out errorMessage, out alreadyExists, userSessionID, dataStream, other);
        }
        
        public bool SiteSetupUserGroupDelete(out string errorMessage, out bool notPossible, System.Guid userSessionID, System.Guid userGroupID, string other) {
            return base.Channel.SiteSetupUserGroupDelete(out errorMessage, out notPossible, userSessionID, userGroupID, other);
        }
        
        public bool SiteSetupUserGroupAlreadyExists(System.Guid userSessionID, string userGroupCode, string other) {
            return base.Channel.SiteSetupUserGroupAlreadyExists(userSessionID, userGroupCode, other);
        }
        
        public bool SiteSetupUserListGet(out byte[] dataStream, out string errorMessage, System.Guid userSessionID, string other) {
            return base.Channel.SiteSetupUserListGet(out dataStream, out errorMessage, userSessionID, other);
        }
        
        public bool SiteSetupUserGet(out byte[] dataStream, out string errorMessage, System.Guid userSessionID, System.Guid userID, string other) {
            return base.Channel.SiteSetupUserGet(out dataStream, out errorMessage, userSessionID, userID, other);
        }
        
        public bool SiteSetupUserAlreadyExists(System.Guid userSessionID, string userCode, string other) {
            return base.Channel.SiteSetupUserAlreadyExists(userSessionID, userCode, other);
        }
        
        public bool SiteSetupUserAdd(out string errorMessage, out bool alreadyExists, System.Guid userSessionID, byte[] dataStream, string other) {
            return base.Channel.SiteSetupUserAdd(out errorMessage, out alreadyExists, userSessionID, dataStream, other);
        }
        
        public bool SiteSetupUserDelete(out string errorMessage, out bool notPossible, System.Guid userSessionID, System.Guid userID, string other) {
            return base.Channel.SiteSetupUserDelete(out errorMessage, out notPossible, userSessionID, userID, other);
        }
        
        public bool SiteSetupUserClone(out string errorMessage, out System.Guid userCloneID, System.Guid userSessionID, System.Guid userID, string other) {
            return base.Channel.SiteSetupUserClone(out errorMessage, out userCloneID, userSessionID, userID, other);
        }
        
        public bool SiteSetupUserSet(out string errorMessage, out bool alreadyExists, System.Guid userSessionID, byte[] dataStream, string other) {
            return base.Channel.SiteSetupUserSet(out errorMessage, out alreadyExists, userSessionID, dataStream, other);
        }
        
        public bool SiteSetupUserOrGroupProductSettingsGet(out byte[] dataStreamProductSettings, out byte[] dataStreamUserGroup, out string errorMessage, System.Guid userSessionID, System.Guid userOrGroupID, bool isUser, string other) {
            return base.Channel.SiteSetupUserOrGroupProductSettingsGet(out dataStreamProductSettings, out dataStreamUserGroup, out errorMessage, userSessionID, userOrGroupID, isUser, other);
        }
        
        public bool SiteSetupConfigureModeSet(out string errorMessage, System.Guid userSessionID, bool active, string other) {
            return base.Channel.SiteSetupConfigureModeSet(out errorMessage, userSessionID, active, other);
        }
        
        public string SiteSetupLicenseNamedListGet(out string errorMessage, System.Guid userSessionID, bool webChannel, string other) {
            return base.Channel.SiteSetupLicenseNamedListGet(out errorMessage, userSessionID, webChannel, other);
        }
        
        public bool SiteSetupLicenseNamedListSet(out string errorMessage, System.Guid userSessionID, bool webChannel, string list, string other) {
            return base.Channel.SiteSetupLicenseNamedListSet(out errorMessage, userSessionID, webChannel, list, other);
        }
        
        public bool SiteSetupLicenseGet(out byte[] dataStream, out string errorMessage, System.Guid userSessionID, byte[] dataStreamLic, string other) {
            return base.Channel.SiteSetupLicenseGet(out dataStream, out errorMessage, userSessionID, dataStreamLic, other);
        }
        
        public bool SiteSetupLicenseSet(out string errorMessage, System.Guid userSessionID, byte[] dataStream, string other) {
            return base.Channel.SiteSetupLicenseSet(out errorMessage, userSessionID, dataStream, other);
        }
        
        public bool SiteSetupProductSettingsSet(out string errorMessage, System.Guid userSessionID, byte[] dataStream, string productCode, string mode, string other) {
            return base.Channel.SiteSetupProductSettingsSet(out errorMessage, userSessionID, dataStream, productCode, mode, other);
        }
        
        public bool SiteSetupProductSettingsRemove(out string errorMessage, System.Guid userSessionID, byte[] dataStream, string productCode, string other) {
            return base.Channel.SiteSetupProductSettingsRemove(out errorMessage, userSessionID, dataStream, productCode, other);
        }
        
        public bool SiteSetupProductSettingsGet(out string errorMessage, out byte[] dataStream, System.Guid userSessionID, string productCode, string mode, string other) {
            return base.Channel.SiteSetupProductSettingsGet(out errorMessage, out dataStream, userSessionID, productCode, mode, other);
        }
        
        public bool SiteSetupProductUserMappingListGet(out byte[] dataStream, out string errorMessage, System.Guid userSessionID, string productCode, string other) {
            return base.Channel.SiteSetupProductUserMappingListGet(out dataStream, out errorMessage, userSessionID, productCode, other);
        }
        
        public bool SiteSetupProductListGet(out byte[] dataStream, out string errorMessage, System.Guid userSessionID, string serviceCode, bool connectedOnly, string other) {
            return base.Channel.SiteSetupProductListGet(out dataStream, out errorMessage, userSessionID, serviceCode, connectedOnly, other);
        }
        
        public string SiteSetupPropertyGet(out string errorMessage, System.Guid userSessionID, string propKey, string other) {
            return base.Channel.SiteSetupPropertyGet(out errorMessage, userSessionID, propKey, other);
        }
        
        public string SiteSetupVersion(bool siteSetupApiMode, string other) {
            return base.Channel.SiteSetupVersion(siteSetupApiMode, other);
        }
        
        public byte[] QueryExecuteJava(string userSessionID, string queryXml, string options) {
            return base.Channel.QueryExecuteJava(userSessionID, queryXml, options);
        }
        
        public string UserSessionCreateJava(string userToken) {
            return base.Channel.UserSessionCreateJava(userToken);
        }
        
        public bool FieldTechInfoGet(out byte[] fieldTechInfoItemStream, System.Guid userSessionID, string productCode, System.Guid tableID, System.Guid fieldID) {
            return base.Channel.FieldTechInfoGet(out fieldTechInfoItemStream, userSessionID, productCode, tableID, fieldID);
        }
        
        public bool FieldItemGet(out byte[] fieldItemStream, string productCode, string tableCode, string fieldCode) {
            return base.Channel.FieldItemGet(out fieldItemStream, productCode, tableCode, fieldCode);
        }
        
        public bool FieldListGet(out byte[] fieldListStream, System.Guid userSessionID, byte[] queryItemStream, bool showHiddenFields, bool mandatoryFilters, bool isRootTable) {
            return base.Channel.FieldListGet(out fieldListStream, userSessionID, queryItemStream, showHiddenFields, mandatoryFilters, isRootTable);
        }
        
        public bool FieldHierarchyJoinGet(out byte[] fieldHierarchyStream, System.Guid userSessionID, byte[] queryItemStream, bool showHiddenFields, bool populateFieldDetails, galrarix.Types.Field.Item fieldTypeItem) {
            return base.Channel.FieldHierarchyJoinGet(out fieldHierarchyStream, userSessionID, queryItemStream, showHiddenFields, populateFieldDetails, fieldTypeItem);
        }
        
        public bool FieldHierarchyGet(out byte[] fieldHierarchyStream, System.Guid userSessionID, byte[] queryItemStream, bool showHiddenFields, bool isRootTable, bool populateFieldDetails) {
            return base.Channel.FieldHierarchyGet(out fieldHierarchyStream, userSessionID, queryItemStream, showHiddenFields, isRootTable, populateFieldDetails);
        }
        
        public bool Test() {
            return base.Channel.Test();
        }
        
        public bool ProcessExecute(out byte[] processStatusStream, byte[] callProcessStream) {
            return base.Channel.ProcessExecute(out processStatusStream, callProcessStream);
        }
        
        public int ProductCountGet() {
            return base.Channel.ProductCountGet();
        }
        
        public bool ProductTableCodesAreHidden(System.Guid userSessionID, string productCode) {
            return base.Channel.ProductTableCodesAreHidden(userSessionID, productCode);
        }
        
        public bool ProductWritebackDefaultIsUpdate(System.Guid userSessionID, string productCode) {
            return base.Channel.ProductWritebackDefaultIsUpdate(userSessionID, productCode);
        }
        
        public bool ProductItemGet(out byte[] productTypeItemStream, System.Guid userSessionID, string productCode) {
            return base.Channel.ProductItemGet(out productTypeItemStream, userSessionID, productCode);
        }
        
        public System.Guid ProductListGetAsync(System.Guid userSessionID, bool connectedOnly) {
            return base.Channel.ProductListGetAsync(userSessionID, connectedOnly);
        }
        
        public bool ProductListGet(out byte[] productTypeListStream, System.Guid userSessionID, bool connectedOnly) {
            return base.Channel.ProductListGet(out productTypeListStream, userSessionID, connectedOnly);
        }
        
        public bool PublishTemplateCommit(System.Guid userSessionID, byte[] itemStream) {
            return base.Channel.PublishTemplateCommit(userSessionID, itemStream);
        }
        
        public bool PublishTemplateDelete(System.Guid userSessionID, string code) {
            return base.Channel.PublishTemplateDelete(userSessionID, code);
        }
        
        public bool PublishTemplateGet(out byte[] itemStream, System.Guid userSessionID, string code) {
            return base.Channel.PublishTemplateGet(out itemStream, userSessionID, code);
        }
        
        public bool PublishTemplateListGet(out byte[] listStream, bool getLineDetails, System.Guid userSessionID) {
            return base.Channel.PublishTemplateListGet(out listStream, getLineDetails, userSessionID);
        }
        
        public bool ReportRowsCommit(System.Guid userSessionID, byte[] headerItemStream) {
            return base.Channel.ReportRowsCommit(userSessionID, headerItemStream);
        }
        
        public bool ReportRowsDelete(System.Guid userSessionID, string code) {
            return base.Channel.ReportRowsDelete(userSessionID, code);
        }
        
        public bool ReportRowsGet(out byte[] headerItemStream, System.Guid userSessionID, string code) {
            return base.Channel.ReportRowsGet(out headerItemStream, userSessionID, code);
        }
        
        public bool ReportRowsListGet(out byte[] headerListStream, bool getLineDetails, System.Guid userSessionID) {
            return base.Channel.ReportRowsListGet(out headerListStream, getLineDetails, userSessionID);
        }
        
        public bool DashPageGet(out byte[] dashPageItemStream, System.Guid userSessionID, string group, string code) {
            return base.Channel.DashPageGet(out dashPageItemStream, userSessionID, group, code);
        }
        
        public bool DashPageCommit(System.Guid userSessionID, byte[] dashPageItemStream) {
            return base.Channel.DashPageCommit(userSessionID, dashPageItemStream);
        }
        
        public bool DashPageDelete(System.Guid userSessionID, string group, string code) {
            return base.Channel.DashPageDelete(userSessionID, group, code);
        }

        public bool DashPageListGet(out byte[] dashPageListStream, System.Guid userSessionID) {
            return base.Channel.DashPageListGet(out dashPageListStream, userSessionID);
        }

    }
}

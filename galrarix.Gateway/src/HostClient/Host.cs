namespace galrarix.Gateway.HostClient {
    using System.ServiceModel;


    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="HostClient.Host")]
    public interface Host {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/QueryPublishCommit", ReplyAction="http://tempuri.org/Host/QueryPublishCommitResponse")]
        bool QueryPublishCommit(System.Guid userSessionID, byte[] publishItemStream);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/QueryPublishDelete", ReplyAction="http://tempuri.org/Host/QueryPublishDeleteResponse")]
        bool QueryPublishDelete(System.Guid userSessionID, string group, string code);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/QueryPublishListFastOptionsGet", ReplyAction="http://tempuri.org/Host/QueryPublishListFastOptionsGetResponse")]
        bool QueryPublishListFastOptionsGet(out byte[] publishListStream, System.Guid userSessionID, bool showHidden, string options);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/QueryPublishListFastGetAsync", ReplyAction="http://tempuri.org/Host/QueryPublishListFastGetAsyncResponse")]
        System.Guid QueryPublishListFastGetAsync(System.Guid userSessionID, bool showHidden, string options);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/QueryPublishListFastGet", ReplyAction="http://tempuri.org/Host/QueryPublishListFastGetResponse")]
        bool QueryPublishListFastGet(out byte[] publishListStream, System.Guid userSessionID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/QueryPublishReportPack", ReplyAction="http://tempuri.org/Host/QueryPublishReportPackResponse")]
        bool QueryPublishReportPack(out byte[] publishListStream, out string errorMessage, System.Guid userSessionID, byte[] queryItemStream, byte[] doThisTableHierarchyStream, string groupPrefix, string title, string author, string urlDefaultReport, string tableCodeList, string attributes);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/QueryPublishThemeDefaultGet", ReplyAction="http://tempuri.org/Host/QueryPublishThemeDefaultGetResponse")]
        bool QueryPublishThemeDefaultGet(out string theme, out string other, System.Guid userSessionID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/QueryPublishThemeDefaultSet", ReplyAction="http://tempuri.org/Host/QueryPublishThemeDefaultSetResponse")]
        bool QueryPublishThemeDefaultSet(System.Guid userSessionID, string theme, string other);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/QueryPublishThemeColorDefaultGet", ReplyAction="http://tempuri.org/Host/QueryPublishThemeColorDefaultGetResponse")]
        bool QueryPublishThemeColorDefaultGet(out string themeColor, out string other, System.Guid userSessionID, string mode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/QueryPublishThemeColorDefaultSet", ReplyAction="http://tempuri.org/Host/QueryPublishThemeColorDefaultSetResponse")]
        bool QueryPublishThemeColorDefaultSet(System.Guid userSessionID, string mode, string themeColor, string other);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/QueryPublishListGetAsync", ReplyAction="http://tempuri.org/Host/QueryPublishListGetAsyncResponse")]
        System.Guid QueryPublishListGetAsync(System.Guid userSessionID, bool showHidden, string options);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/QueryPublishListGet", ReplyAction="http://tempuri.org/Host/QueryPublishListGetResponse")]
        bool QueryPublishListGet(out byte[] publishListStream, System.Guid userSessionID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/QueryPublishGet", ReplyAction="http://tempuri.org/Host/QueryPublishGetResponse")]
        bool QueryPublishGet(out byte[] publishItemStream, System.Guid userSessionID, string group, string code);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/SecurityRoleDelete", ReplyAction="http://tempuri.org/Host/SecurityRoleDeleteResponse")]
        bool SecurityRoleDelete(out string errorMessage, System.Guid userSessionID, string codeUnique, string options);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/SecurityRoleCommit", ReplyAction="http://tempuri.org/Host/SecurityRoleCommitResponse")]
        bool SecurityRoleCommit(out string errorMessage, System.Guid userSessionID, byte[] itemStream, string options);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/SecurityRoleFind", ReplyAction="http://tempuri.org/Host/SecurityRoleFindResponse")]
        bool SecurityRoleFind(out byte[] itemStream, out string errorMessage, System.Guid userSessionID, string codeUnique, string options);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/SecurityRoleListGet", ReplyAction="http://tempuri.org/Host/SecurityRoleListGetResponse")]
        bool SecurityRoleListGet(out byte[] listStream, out string errorMessage, System.Guid userSessionID, string options);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/SecurityRoleUpdateCodePath", ReplyAction="http://tempuri.org/Host/SecurityRoleUpdateCodePathResponse")]
        bool SecurityRoleUpdateCodePath(out string errorMessage, System.Guid userSessionID, byte[] listStream, string codePathMatch, string options);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/FilterMapDelete", ReplyAction="http://tempuri.org/Host/FilterMapDeleteResponse")]
        bool FilterMapDelete(out string errorMessage, System.Guid userSessionID, string codeUnique, string options);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/FilterMapCommit", ReplyAction="http://tempuri.org/Host/FilterMapCommitResponse")]
        bool FilterMapCommit(out string errorMessage, System.Guid userSessionID, byte[] itemStream, string options);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/FilterMapFind", ReplyAction="http://tempuri.org/Host/FilterMapFindResponse")]
        bool FilterMapFind(out byte[] itemStream, out string errorMessage, System.Guid userSessionID, string codeUnique, string options);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/FilterMapListGet", ReplyAction="http://tempuri.org/Host/FilterMapListGetResponse")]
        bool FilterMapListGet(out byte[] listStream, out string errorMessage, System.Guid userSessionID, string options);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/FilterMapUpdateCodePath", ReplyAction="http://tempuri.org/Host/FilterMapUpdateCodePathResponse")]
        bool FilterMapUpdateCodePath(out string errorMessage, System.Guid userSessionID, byte[] listStream, string codePathMatch, string options);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/AnnotationsRename", ReplyAction="http://tempuri.org/Host/AnnotationsRenameResponse")]
        bool AnnotationsRename(out string errorMessage, System.Guid userSessionID, string oldCodeUnique, string newCodeUnique, string options);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/AnnotationsDelete", ReplyAction="http://tempuri.org/Host/AnnotationsDeleteResponse")]
        bool AnnotationsDelete(out string errorMessage, System.Guid userSessionID, string codeUnique, double previousDays, int lineNo, string options);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/AnnotationsCommit", ReplyAction="http://tempuri.org/Host/AnnotationsCommitResponse")]
        bool AnnotationsCommit(out string errorMessage, System.Guid userSessionID, byte[] annotationItemStream, string options);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/ExpressionExecute", ReplyAction="http://tempuri.org/Host/ExpressionExecuteResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(galrarix.Server.UserLog.Item.Category))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(galrarix.Query.Status.Item))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(galrarix.Query.Status.Category))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(galrarix.Query.Status.Constraint))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(galrarix.Types.Field.Item))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(galrarix.Schema.Solution.HostEnvironment))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(galrarix.Query.ValidLevel))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(galrarix.Query.ValidDetails))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(galrarix.Schema.CustomTable.Status))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(galrarix.Schema.Language.ListSelection))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(galrarix.Schema.Language.Item[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(galrarix.Schema.Language.Item))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(galrarix.Schema.Resource.ResourceRequest))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(galrarix.Schema.Resource.Category))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(App.AppID))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(galrarix.Schema.Field.ItemLookupCategory))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(galrarix.Schema.Field.ItemAttributes))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(galrarix.Schema.Field.ItemBehaviour))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(galrarix.Schema.Field.FilterBehaviour))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(galrarix.Schema.Field.FilterMandatory))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(galrarix.Schema.Field.FilterRestrictions))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(galrarix.Schema.Field.FilterValidationMethod))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(galrarix.Schema.Field.OutputBehaviour))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(galrarix.Schema.Field.OutputShowTotal))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(galrarix.Schema.Field.OutputMode))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(galrarix.Schema.Field.OutputRestrictions))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(galrarix.Schema.Field.Category))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(galrarix.Schema.Field.CalDataType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(galrarix.Schema.Field.CalDataTypeBase))]
        object ExpressionExecute(System.Guid userSessionID, string buffer, byte[] queryItemStream, string options);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/QuerySqlExecuteAsync", ReplyAction="http://tempuri.org/Host/QuerySqlExecuteAsyncResponse")]
        bool QuerySqlExecuteAsync(out string errorMessage, System.Guid userSessionID, string productCode, string sqlCmd, string sqlGoSep, int timeoutOverride);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/QuerySqlExecute", ReplyAction="http://tempuri.org/Host/QuerySqlExecuteResponse")]
        bool QuerySqlExecute(out string errorMessage, System.Guid userSessionID, string productCode, string sqlCmd, string sqlGoSep);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/QuerySqlQueryToArray", ReplyAction="http://tempuri.org/Host/QuerySqlQueryToArrayResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(galrarix.Server.UserLog.Item.Category))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(galrarix.Query.Status.Item))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(galrarix.Query.Status.Category))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(galrarix.Query.Status.Constraint))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(galrarix.Types.Field.Item))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(galrarix.Schema.Solution.HostEnvironment))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(galrarix.Query.ValidLevel))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(galrarix.Query.ValidDetails))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(galrarix.Schema.CustomTable.Status))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(galrarix.Schema.Language.ListSelection))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(galrarix.Schema.Language.Item[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(galrarix.Schema.Language.Item))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(galrarix.Schema.Resource.ResourceRequest))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(galrarix.Schema.Resource.Category))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(App.AppID))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(galrarix.Schema.Field.ItemLookupCategory))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(galrarix.Schema.Field.ItemAttributes))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(galrarix.Schema.Field.ItemBehaviour))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(galrarix.Schema.Field.FilterBehaviour))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(galrarix.Schema.Field.FilterMandatory))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(galrarix.Schema.Field.FilterRestrictions))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(galrarix.Schema.Field.FilterValidationMethod))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(galrarix.Schema.Field.OutputBehaviour))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(galrarix.Schema.Field.OutputShowTotal))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(galrarix.Schema.Field.OutputMode))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(galrarix.Schema.Field.OutputRestrictions))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(galrarix.Schema.Field.Category))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(galrarix.Schema.Field.CalDataType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(galrarix.Schema.Field.CalDataTypeBase))]
        bool QuerySqlQueryToArray(out string errorMessage, out object[] ds, System.Guid userSessionID, string serviceCode, string productCode, string sqlCmd);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/ValidateFilePath", ReplyAction="http://tempuri.org/Host/ValidateFilePathResponse")]
        bool ValidateFilePath(out string errorMessage, System.Guid userSessionID, string path, bool applyFolderLocationCheck);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/QuerySplitListGet", ReplyAction="http://tempuri.org/Host/QuerySplitListGetResponse")]
        bool QuerySplitListGet(out byte[] splitListStream, System.Guid userSessionID, byte[] queryItemStream, byte[] drillItemStream, string resolvedTitle, string options);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/QueryValidate", ReplyAction="http://tempuri.org/Host/QueryValidateResponse")]
        bool QueryValidate(out byte[] queryItemStreamValidated, System.Guid userSessionID, byte[] queryItemStream, galrarix.Query.ValidLevel validLevel, int upToIndexout, galrarix.Query.ValidDetails validDetails);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/QueryValidateEditMode", ReplyAction="http://tempuri.org/Host/QueryValidateEditModeResponse")]
        bool QueryValidateEditMode(out byte[] queryItemStreamValidated, System.Guid userSessionID, byte[] queryItemStream, galrarix.Query.ValidLevel validLevel, int upToIndexout, galrarix.Query.ValidDetails validDetails, bool editQueryMode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/QueryValidateByStreamWithStatus", ReplyAction="http://tempuri.org/Host/QueryValidateByStreamWithStatusResponse")]
        bool QueryValidateByStreamWithStatus(out galrarix.Query.Status.Item queryStatus, System.Guid userSessionID, byte[] queryItemStream, galrarix.Query.ValidLevel validLevel, int upToIndexout, galrarix.Query.ValidDetails validDetails);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/QueryExecuteBlockNextPage", ReplyAction="http://tempuri.org/Host/QueryExecuteBlockNextPageResponse")]
        bool QueryExecuteBlockNextPage(out byte[] rowListStream, System.Guid blockID, int pageNo);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/QueryExecuteBlockClose", ReplyAction="http://tempuri.org/Host/QueryExecuteBlockCloseResponse")]
        void QueryExecuteBlockClose(System.Guid blockID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/QueryExecuteBlockGetError", ReplyAction="http://tempuri.org/Host/QueryExecuteBlockGetErrorResponse")]
        bool QueryExecuteBlockGetError(out string errorMessage, System.Guid blockID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/ResponsePole", ReplyAction="http://tempuri.org/Host/ResponsePoleResponse")]
        bool ResponsePole(out bool result, out byte[] data, System.Guid id);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/ResponseKillJob", ReplyAction="http://tempuri.org/Host/ResponseKillJobResponse")]
        bool ResponseKillJob(System.Guid id);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/QueryExecuteByBlockAsync", ReplyAction="http://tempuri.org/Host/QueryExecuteByBlockAsyncResponse")]
        System.Guid QueryExecuteByBlockAsync(byte[] queryPacketStream);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/QueryExecuteByBlock", ReplyAction="http://tempuri.org/Host/QueryExecuteByBlockResponse")]
        bool QueryExecuteByBlock(out byte[] resultPacketStream, byte[] queryPacketStream);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/QueryExecute", ReplyAction="http://tempuri.org/Host/QueryExecuteResponse")]
        bool QueryExecute(out byte[] resultPacketStream, byte[] queryPacketStream);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/QueryExecuteByByteArrayCompress", ReplyAction="http://tempuri.org/Host/QueryExecuteByByteArrayCompressResponse")]
        bool QueryExecuteByByteArrayCompress(out bool compressedData, out bool encryptedData, out byte[] dataResultsStream, out galrarix.Query.Status.Item queryStatus, System.Guid userSessionID, byte[] queryItemStream, bool preloadResults);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/QueryExecuteSingleRowByStreamAsync", ReplyAction="http://tempuri.org/Host/QueryExecuteSingleRowByStreamAsyncResponse")]
        System.Guid QueryExecuteSingleRowByStreamAsync(out byte[] dataPacketSingleRowStream, System.Guid userSessionID, byte[] queryItemStream);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/QueryExecuteSingleRowByStream", ReplyAction="http://tempuri.org/Host/QueryExecuteSingleRowByStreamResponse")]
        bool QueryExecuteSingleRowByStream(out byte[] dataRowStream, out galrarix.Query.Status.Item queryStatus, System.Guid userSessionID, byte[] queryItemStream);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/QueryExecuteBatchAsync", ReplyAction="http://tempuri.org/Host/QueryExecuteBatchAsyncResponse")]
        System.Guid QueryExecuteBatchAsync(System.Guid userSessionID, byte[] queryListStream);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/QueryExecuteBatch", ReplyAction="http://tempuri.org/Host/QueryExecuteBatchResponse")]
        bool QueryExecuteBatch(out byte[] batchListStream, System.Guid userSessionID, byte[] queryListStream);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/QueryLookupCategoryGet", ReplyAction="http://tempuri.org/Host/QueryLookupCategoryGetResponse")]
        bool QueryLookupCategoryGet(out galrarix.Query.Status.Item queryStatus, out galrarix.Schema.Field.ItemLookupCategory lookupCategory, out string lookupOptions, System.Guid userSessionID, byte[] queryItemStream, int filterIndex);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/QueryLookupValidate", ReplyAction="http://tempuri.org/Host/QueryLookupValidateResponse")]
        bool QueryLookupValidate(out galrarix.Query.Status.Item queryStatus, System.Guid userSessionID, byte[] queryItemStream, int filterIndex);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/QueryLookupExecuteAsync", ReplyAction="http://tempuri.org/Host/QueryLookupExecuteAsyncResponse")]
        System.Guid QueryLookupExecuteAsync(System.Guid userSessionID, byte[] seedQueryItemStream, int filterIndex, bool userRefreshMode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/QueryLookupExecute", ReplyAction="http://tempuri.org/Host/QueryLookupExecuteResponse")]
        bool QueryLookupExecute(out bool compressedData, out bool encryptedData, out byte[] lookupQueryItemStream, out byte[] dataResultsStream, out galrarix.Query.Status.Item queryStatus, System.Guid userSessionID, byte[] seedQueryItemStream, int filterIndex, bool userRefreshMode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/ResourceFileGet", ReplyAction="http://tempuri.org/Host/ResourceFileGetResponse")]
        byte[] ResourceFileGet(galrarix.Schema.Resource.ResourceRequest resourceRequest);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/IncludeFileGet", ReplyAction="http://tempuri.org/Host/IncludeFileGetResponse")]
        byte[] IncludeFileGet(galrarix.Schema.Resource.ResourceRequest resourceRequest);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/Ping", ReplyAction="http://tempuri.org/Host/PingResponse")]
        string Ping(string buffer);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/Ping2", ReplyAction="http://tempuri.org/Host/Ping2Response")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="description")]
        string Ping2(out string version, out string versionBuild);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/ServiceDetailsGet", ReplyAction="http://tempuri.org/Host/ServiceDetailsGetResponse")]
        string ServiceDetailsGet(out string version, out string versionBuild);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/ServiceDataModelUpload", ReplyAction="http://tempuri.org/Host/ServiceDataModelUploadResponse")]
        bool ServiceDataModelUpload(out string errorMessage, System.Guid adminUserSessionID, string fileName, byte[] compressedfileBuffer);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/ServiceRestart", ReplyAction="http://tempuri.org/Host/ServiceRestartResponse")]
        bool ServiceRestart(out string errorMessage, System.Guid adminUserSessionID, bool commandModeRestart);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/ServiceStartup", ReplyAction="http://tempuri.org/Host/ServiceStartupResponse")]
        bool ServiceStartup(out string errorMessage, out string externalServiceUrl, out string externalApplicationUrl, out string externalRestUrl);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/ServiceCheck", ReplyAction="http://tempuri.org/Host/ServiceCheckResponse")]
        string ServiceCheck();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/ServiceShutdown", ReplyAction="http://tempuri.org/Host/ServiceShutdownResponse")]
        bool ServiceShutdown();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/ServiceTestPermissions", ReplyAction="http://tempuri.org/Host/ServiceTestPermissionsResponse")]
        bool ServiceTestPermissions(out string errorMessage);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/ServiceAuthentication", ReplyAction="http://tempuri.org/Host/ServiceAuthenticationResponse")]
        string ServiceAuthentication(byte[] buffer);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/ServiceManifestGet", ReplyAction="http://tempuri.org/Host/ServiceManifestGetResponse")]
        bool ServiceManifestGet(out byte[] manifestStream);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/ServiceManifestFilesGet", ReplyAction="http://tempuri.org/Host/ServiceManifestFilesGetResponse")]
        bool ServiceManifestFilesGet(ref byte[] manifestStream);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/ServiceBrandingGet", ReplyAction="http://tempuri.org/Host/ServiceBrandingGetResponse")]
        byte[] ServiceBrandingGet();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/SolutionHierarchyGet", ReplyAction="http://tempuri.org/Host/SolutionHierarchyGetResponse")]
        bool SolutionHierarchyGet(out byte[] solutionHierarchyStream, System.Guid userSessionID, string productCode, string ModuleCode, bool showHiddenSolutions, galrarix.Schema.Solution.HostEnvironment hostEnvironment);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/TableItemGet", ReplyAction="http://tempuri.org/Host/TableItemGetResponse")]
        bool TableItemGet(out byte[] tableItemStream, System.Guid userSessionID, byte[] queryItemStream);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/TableItemDetailedGet", ReplyAction="http://tempuri.org/Host/TableItemDetailedGetResponse")]
        bool TableItemDetailedGet(out byte[] tableItemStream, System.Guid userSessionID, byte[] queryItemStream);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/TableLoadDataOrderGet", ReplyAction="http://tempuri.org/Host/TableLoadDataOrderGetResponse")]
        string TableLoadDataOrderGet(System.Guid userSessionID, string productCode, string tableCommaList, bool showWritebackAttr);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/TableHierarchyGet", ReplyAction="http://tempuri.org/Host/TableHierarchyGetResponse")]
        bool TableHierarchyGet(out byte[] tableHierarchyStream, System.Guid userSessionID, byte[] queryItemStream, bool showHiddenTables);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/UserTwoFactorMeta", ReplyAction="http://tempuri.org/Host/UserTwoFactorMetaResponse")]
        bool UserTwoFactorMeta(out string attributes, string other);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/UserTwoFactorActive", ReplyAction="http://tempuri.org/Host/UserTwoFactorActiveResponse")]
        bool UserTwoFactorActive(out string errorMessage, out string twoFABuf, byte[] buffer);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/UserTwoFactorValidate", ReplyAction="http://tempuri.org/Host/UserTwoFactorValidateResponse")]
        bool UserTwoFactorValidate(out string errorMessage, byte[] buffer);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/UserTwoFactorUpdate", ReplyAction="http://tempuri.org/Host/UserTwoFactorUpdateResponse")]
        bool UserTwoFactorUpdate(out string errorMessage, byte[] buffer);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/UserValidate", ReplyAction="http://tempuri.org/Host/UserValidateResponse")]
        bool UserValidate(byte[] buffer);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/UserValidateWithPasswordChangeCheck", ReplyAction="http://tempuri.org/Host/UserValidateWithPasswordChangeCheckResponse")]
        bool UserValidateWithPasswordChangeCheck(out bool passwordChangeRequired, byte[] buffer);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/UserValidateByText", ReplyAction="http://tempuri.org/Host/UserValidateByTextResponse")]
        bool UserValidateByText(string code, string password);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/UserPasswordCheckRules", ReplyAction="http://tempuri.org/Host/UserPasswordCheckRulesResponse")]
        bool UserPasswordCheckRules(out string errorMessage, byte[] buffer);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/UserChangePassword", ReplyAction="http://tempuri.org/Host/UserChangePasswordResponse")]
        bool UserChangePassword(byte[] buffer);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/UserChangePasswordByText", ReplyAction="http://tempuri.org/Host/UserChangePasswordByTextResponse")]
        bool UserChangePasswordByText(string code, string oldPassword, string newPassword);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/UserIsAdmin", ReplyAction="http://tempuri.org/Host/UserIsAdminResponse")]
        bool UserIsAdmin(byte[] buffer);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/UserIsAdminByText", ReplyAction="http://tempuri.org/Host/UserIsAdminByTextResponse")]
        bool UserIsAdminByText(string code);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/UserLanguageCode", ReplyAction="http://tempuri.org/Host/UserLanguageCodeResponse")]
        string UserLanguageCode(byte[] buffer);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/UserSyncBasedOnOAuthDialog", ReplyAction="http://tempuri.org/Host/UserSyncBasedOnOAuthDialogResponse")]
        bool UserSyncBasedOnOAuthDialog(out byte[] dataStream, byte[] buffer);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/UserWriteLogReportStatistics", ReplyAction="http://tempuri.org/Host/UserWriteLogReportStatisticsResponse")]
        bool UserWriteLogReportStatistics(System.Guid userSessionID, string reportCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/UserWriteLog", ReplyAction="http://tempuri.org/Host/UserWriteLogResponse")]
        bool UserWriteLog(System.Guid userSessionID, galrarix.Server.UserLog.Item.Category category, System.Guid customID, string details);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/UserListGet", ReplyAction="http://tempuri.org/Host/UserListGetResponse")]
        bool UserListGet(out byte[] listStream, System.Guid userSessionID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/UserGroupListGet", ReplyAction="http://tempuri.org/Host/UserGroupListGetResponse")]
        bool UserGroupListGet(out byte[] listStream, System.Guid userSessionID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/UserSessionCreate", ReplyAction="http://tempuri.org/Host/UserSessionCreateResponse")]
        byte[] UserSessionCreate(byte[] buffer);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/UserSessionCreateWithID", ReplyAction="http://tempuri.org/Host/UserSessionCreateWithIDResponse")]
        byte[] UserSessionCreateWithID(byte[] buffer);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/LicenseCheck", ReplyAction="http://tempuri.org/Host/LicenseCheckResponse")]
        bool LicenseCheck(out string errorMessage, string userCode, string languageCode, App.AppID appID, string winUserName, string winDomainName, string machineName, string other);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/UserSessionClose", ReplyAction="http://tempuri.org/Host/UserSessionCloseResponse")]
        bool UserSessionClose(System.Guid userSessionID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/WritebackDisplayListGet", ReplyAction="http://tempuri.org/Host/WritebackDisplayListGetResponse")]
        bool WritebackDisplayListGet(out byte[] displayListStream, System.Guid userSessionID, byte[] queryItemStream);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/WritebackDisplayListGet2", ReplyAction="http://tempuri.org/Host/WritebackDisplayListGet2Response")]
        bool WritebackDisplayListGet2(out byte[] displayListStream, System.Guid userSessionID, byte[] queryItemStream);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/WritebackExecute", ReplyAction="http://tempuri.org/Host/WritebackExecuteResponse")]
        bool WritebackExecute(out byte[] statusListStream, System.Guid userSessionID, byte[] dataListStream);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/WritebackExecuteAsync", ReplyAction="http://tempuri.org/Host/WritebackExecuteAsyncResponse")]
        System.Guid WritebackExecuteAsync(System.Guid userSessionID, byte[] dataListStream);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/WritebackExecute2", ReplyAction="http://tempuri.org/Host/WritebackExecute2Response")]
        bool WritebackExecute2(out byte[] statusListStream, System.Guid userSessionID, byte[] dataListStream);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/WritebackExecuteBatch", ReplyAction="http://tempuri.org/Host/WritebackExecuteBatchResponse")]
        bool WritebackExecuteBatch(out byte[] statusBatchListStream, System.Guid userSessionID, byte[] dataListStream);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/WritebackExecuteBatch2", ReplyAction="http://tempuri.org/Host/WritebackExecuteBatch2Response")]
        bool WritebackExecuteBatch2(out byte[] statusBatchListStream, System.Guid userSessionID, byte[] dataListStream);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/WritebackSettingsUpdate", ReplyAction="http://tempuri.org/Host/WritebackSettingsUpdateResponse")]
        bool WritebackSettingsUpdate(System.Guid userSessionID, byte[] tableSettingsStream);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/WritebackSettingsFind", ReplyAction="http://tempuri.org/Host/WritebackSettingsFindResponse")]
        bool WritebackSettingsFind(out byte[] tableSettingsStream, System.Guid userSessionID, string productCode, string tableCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/CustomTableCreateBase", ReplyAction="http://tempuri.org/Host/CustomTableCreateBaseResponse")]
        bool CustomTableCreateBase(out byte[] tableItemStream, out string errorMessage, System.Guid userSessionID, byte[] parmsStream);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/CustomTableCommit", ReplyAction="http://tempuri.org/Host/CustomTableCommitResponse")]
        bool CustomTableCommit(System.Guid userSessionID, byte[] customTableItemStream);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/CustomFieldCommit", ReplyAction="http://tempuri.org/Host/CustomFieldCommitResponse")]
        bool CustomFieldCommit(System.Guid userSessionID, byte[] customFieldItemStream);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/CustomTableDelete", ReplyAction="http://tempuri.org/Host/CustomTableDeleteResponse")]
        bool CustomTableDelete(System.Guid userSessionID, byte[] customTableItemStream);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/CustomFieldDelete", ReplyAction="http://tempuri.org/Host/CustomFieldDeleteResponse")]
        bool CustomFieldDelete(System.Guid userSessionID, byte[] customFieldItemStream);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/CustomTableValidate", ReplyAction="http://tempuri.org/Host/CustomTableValidateResponse")]
        galrarix.Schema.CustomTable.Status CustomTableValidate(out string errorMessage, System.Guid userSessionID, string productCode, string tableCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/CustomTableRuntimeTableUpdate", ReplyAction="http://tempuri.org/Host/CustomTableRuntimeTableUpdateResponse")]
        galrarix.Schema.CustomTable.Status CustomTableRuntimeTableUpdate(out string errorMessage, System.Guid userSessionID, byte[] customTableItemStream, bool removeMode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/CustomTableProductImageGetAsync", ReplyAction="http://tempuri.org/Host/CustomTableProductImageGetAsyncResponse")]
        System.Guid CustomTableProductImageGetAsync(System.Guid userSessionID, string productCode, string clientVersionBuild);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/CustomTableProductImageGet", ReplyAction="http://tempuri.org/Host/CustomTableProductImageGetResponse")]
        galrarix.Schema.CustomTable.Status CustomTableProductImageGet(out byte[] productItemStream, out string errorMessage, System.Guid userSessionID, string productCode, string clientVersionBuild);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/CustomTableListGet", ReplyAction="http://tempuri.org/Host/CustomTableListGetResponse")]
        bool CustomTableListGet(out byte[] customTableListStream, out string errorMessage, System.Guid userSessionID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/CustomFieldListGet", ReplyAction="http://tempuri.org/Host/CustomFieldListGetResponse")]
        bool CustomFieldListGet(out byte[] customFieldListStream, out string errorMessage, System.Guid userSessionID, string productCode, string tableCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/FormDesignerDelete", ReplyAction="http://tempuri.org/Host/FormDesignerDeleteResponse")]
        bool FormDesignerDelete(out string errorMessage, System.Guid userSessionID, string idUnique, string options);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/FormDesignerDeleteDataConditional", ReplyAction="http://tempuri.org/Host/FormDesignerDeleteDataConditionalResponse")]
        bool FormDesignerDeleteDataConditional(out string errorMessage, System.Guid userSessionID, string idUnique, System.DateTime dateStart, System.DateTime dateEnd, string createdBy, string submissionCode, string other, string options);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/FormDesignerCommit", ReplyAction="http://tempuri.org/Host/FormDesignerCommitResponse")]
        bool FormDesignerCommit(out string errorMessage, System.Guid userSessionID, byte[] itemStream, string options);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/FormDesignerFind", ReplyAction="http://tempuri.org/Host/FormDesignerFindResponse")]
        bool FormDesignerFind(out byte[] itemStream, out string errorMessage, System.Guid userSessionID, string idUnique, bool getFieldArrays, bool getStats, bool getData, string options);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/FormDesignerListGet", ReplyAction="http://tempuri.org/Host/FormDesignerListGetResponse")]
        bool FormDesignerListGet(out byte[] listStream, out string errorMessage, System.Guid userSessionID, bool getFieldArrays, bool getStats, bool getData, string options);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/LanguagesActiveGet", ReplyAction="http://tempuri.org/Host/LanguagesActiveGetResponse")]
        galrarix.Schema.Language.ListSelection LanguagesActiveGet();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/SellarenlisedQueryDatabaseTablesRefreshAllData", ReplyAction="http://tempuri.org/Host/SellarenlisedQueryDatabaseTablesRefreshAllDataResponse")]
        bool SellarenlisedQueryDatabaseTablesRefreshAllData(out string errorMessage, System.Guid userSessionID, System.Guid mqDbItemID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/SellarenlisedQueryDatabaseShrink", ReplyAction="http://tempuri.org/Host/SellarenlisedQueryDatabaseShrinkResponse")]
        bool SellarenlisedQueryDatabaseShrink(out string errorMessage, System.Guid userSessionID, System.Guid mqDbItemID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/SellarenlisedQueryDatabaseUpdate", ReplyAction="http://tempuri.org/Host/SellarenlisedQueryDatabaseUpdateResponse")]
        bool SellarenlisedQueryDatabaseUpdate(out string errorMessage, System.Guid userSessionID, byte[] updateDbItemStream);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/SellarenlisedQueryDatabaseLastModifiedGet", ReplyAction="http://tempuri.org/Host/SellarenlisedQueryDatabaseLastModifiedGetResponse")]
        bool SellarenlisedQueryDatabaseLastModifiedGet(out string errorMessage, out System.DateTime lastModified, System.Guid userSessionID, System.Guid mqDbItemID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/SellarenlisedQueryDatabaseLastModifiedSet", ReplyAction="http://tempuri.org/Host/SellarenlisedQueryDatabaseLastModifiedSetResponse")]
        bool SellarenlisedQueryDatabaseLastModifiedSet(out string errorMessage, System.Guid userSessionID, System.Guid mqDbItemID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/SellarenlisedQueryDatabaseCreate", ReplyAction="http://tempuri.org/Host/SellarenlisedQueryDatabaseCreateResponse")]
        bool SellarenlisedQueryDatabaseCreate(out string errorMessage, System.Guid userSessionID, byte[] newDbItemStream);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/SellarenlisedQueryDatabaseDelete", ReplyAction="http://tempuri.org/Host/SellarenlisedQueryDatabaseDeleteResponse")]
        bool SellarenlisedQueryDatabaseDelete(out string errorMessage, System.Guid userSessionID, System.Guid mqDatabaseId, string mqDatabaseCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/SellarenlisedQueryDatabaseIsDisabled", ReplyAction="http://tempuri.org/Host/SellarenlisedQueryDatabaseIsDisabledResponse")]
        bool SellarenlisedQueryDatabaseIsDisabled(System.Guid userSessionID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/SellarenlisedQueryDatabaseRestrictionList", ReplyAction="http://tempuri.org/Host/SellarenlisedQueryDatabaseRestrictionListResponse")]
        string SellarenlisedQueryDatabaseRestrictionList(System.Guid userSessionID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/SellarenlisedQueryDatabaseListGet", ReplyAction="http://tempuri.org/Host/SellarenlisedQueryDatabaseListGetResponse")]
        bool SellarenlisedQueryDatabaseListGet(out byte[] dbListStream, out string errorMessage, System.Guid userSessionID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/SellarenlisedQueryTableListGet", ReplyAction="http://tempuri.org/Host/SellarenlisedQueryTableListGetResponse")]
        bool SellarenlisedQueryTableListGet(out byte[] mqDbItemStream, out string errorMessage, System.Guid userSessionID, System.Guid mqDbId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/SellarenlisedQueryTableDelete", ReplyAction="http://tempuri.org/Host/SellarenlisedQueryTableDeleteResponse")]
        bool SellarenlisedQueryTableDelete(out string errorMessage, System.Guid userSessionID, System.Guid mqDatabaseId, System.Guid mqTableId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/SellarenlisedQueryTableDataCleardown", ReplyAction="http://tempuri.org/Host/SellarenlisedQueryTableDataCleardownResponse")]
        bool SellarenlisedQueryTableDataCleardown(out string errorMessage, System.Guid userSessionID, System.Guid mqDatabaseId, System.Guid mqTableId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/SellarenlisedQueryTableOptionsSet", ReplyAction="http://tempuri.org/Host/SellarenlisedQueryTableOptionsSetResponse")]
        bool SellarenlisedQueryTableOptionsSet(out string errorMessage, System.Guid userSessionID, System.Guid mqDatabaseId, System.Guid mqTableId, string options, string options2);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/SellarenlisedQueryTableUpdateAsync", ReplyAction="http://tempuri.org/Host/SellarenlisedQueryTableUpdateAsyncResponse")]
        System.Guid SellarenlisedQueryTableUpdateAsync(System.Guid userSessionID, System.Guid mqDatabaseId, byte[] mqTableItemStream, byte[] newSeedQueryItemStream, bool newMode, bool forceDataRefresh);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/SellarenlisedQueryTableUpdate", ReplyAction="http://tempuri.org/Host/SellarenlisedQueryTableUpdateResponse")]
        bool SellarenlisedQueryTableUpdate(out string errorMessage, System.Guid userSessionID, System.Guid mqDatabaseId, byte[] mqTableItemStream, byte[] newSeedQueryItemStream, bool newMode, bool forceDataRefresh);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/SchedulerTaskTriggerDelete", ReplyAction="http://tempuri.org/Host/SchedulerTaskTriggerDeleteResponse")]
        bool SchedulerTaskTriggerDelete(out string errorMessage, System.Guid userSessionID, string codeUnique, string options);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/SchedulerTaskLastRunGet", ReplyAction="http://tempuri.org/Host/SchedulerTaskLastRunGetResponse")]
        bool SchedulerTaskLastRunGet(out string runUniqueId, out System.DateTime lastRunStartUtc, out System.DateTime lastRunFinishUtc, System.Guid userSessionID, string codeUnique, System.DateTime defaultIfNotFound);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/SchedulerTaskLastRunStartSet", ReplyAction="http://tempuri.org/Host/SchedulerTaskLastRunStartSetResponse")]
        bool SchedulerTaskLastRunStartSet(System.Guid userSessionID, string codeUnique, string runUniqueId, System.DateTime runStartTimeUtc, string triggerLocation, string userAccount, string attrbutes);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/SchedulerTaskLastRunFinishSet", ReplyAction="http://tempuri.org/Host/SchedulerTaskLastRunFinishSetResponse")]
        bool SchedulerTaskLastRunFinishSet(System.Guid userSessionID, string codeUnique, string runUniqueId, System.DateTime runStartTimeUtc, System.DateTime runFinishTimeUtc, bool killed, string errorMessage);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/SchedulerTaskDelete", ReplyAction="http://tempuri.org/Host/SchedulerTaskDeleteResponse")]
        bool SchedulerTaskDelete(out string errorMessage, System.Guid userSessionID, string codeUnique, string options);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/SchedulerHistoryDelete", ReplyAction="http://tempuri.org/Host/SchedulerHistoryDeleteResponse")]
        bool SchedulerHistoryDelete(out string errorMessage, System.Guid userSessionID, string codeUnique);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/SchedulerHistoryDeleteExt", ReplyAction="http://tempuri.org/Host/SchedulerHistoryDeleteExtResponse")]
        bool SchedulerHistoryDeleteExt(out string errorMessage, System.Guid userSessionID, string codeUnique, double clearMinutes, string options);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/SchedulerHistoryCommit", ReplyAction="http://tempuri.org/Host/SchedulerHistoryCommitResponse")]
        bool SchedulerHistoryCommit(out string errorMessage, System.Guid userSessionID, byte[] historyItemStream);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/SchedulerTaskPermissions", ReplyAction="http://tempuri.org/Host/SchedulerTaskPermissionsResponse")]
        bool SchedulerTaskPermissions(out bool licenseIsOK, out bool licenseIsDemo, out bool myMachineIsServer, out bool allowServerSide, out bool allowServerSideCommandLine, out string allowServerSideFolder, out string other, System.Guid userSessionID, string myMachineName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/SchedulerTaskCommit", ReplyAction="http://tempuri.org/Host/SchedulerTaskCommitResponse")]
        bool SchedulerTaskCommit(out string errorMessage, System.Guid userSessionID, string options, byte[] taskItemStream);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/SchedulerTaskGet", ReplyAction="http://tempuri.org/Host/SchedulerTaskGetResponse")]
        bool SchedulerTaskGet(out byte[] taskItemStream, System.Guid userSessionID, string codeUnique, string options);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/SchedulerTaskExecuteOnServer", ReplyAction="http://tempuri.org/Host/SchedulerTaskExecuteOnServerResponse")]
        bool SchedulerTaskExecuteOnServer(out string errorMessage, System.Guid userSessionID, string codeUnique, string args, string options);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/SchedulerListGet", ReplyAction="http://tempuri.org/Host/SchedulerListGetResponse")]
        bool SchedulerListGet(out byte[] taskListStream, bool getDetails, string options, System.Guid userSessionID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/ServerSettingsCompanyGet", ReplyAction="http://tempuri.org/Host/ServerSettingsCompanyGetResponse")]
        bool ServerSettingsCompanyGet(out byte[] itemStream, System.Guid userSessionID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/ServerSettingsFind", ReplyAction="http://tempuri.org/Host/ServerSettingsFindResponse")]
        bool ServerSettingsFind(out byte[] itemStream, System.Guid userSessionID, string code);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/ServerSettingsFindLike", ReplyAction="http://tempuri.org/Host/ServerSettingsFindLikeResponse")]
        bool ServerSettingsFindLike(out byte[] listStream, System.Guid userSessionID, string code);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/ServerSettingsRemove", ReplyAction="http://tempuri.org/Host/ServerSettingsRemoveResponse")]
        bool ServerSettingsRemove(System.Guid userSessionID, string code);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/ServerSettingsUpdate", ReplyAction="http://tempuri.org/Host/ServerSettingsUpdateResponse")]
        bool ServerSettingsUpdate(System.Guid userSessionID, string code, bool encrypt, byte[] itemStream);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/ServerWebhookFind", ReplyAction="http://tempuri.org/Host/ServerWebhookFindResponse")]
        bool ServerWebhookFind(out byte[] itemStream, System.Guid userSessionID, string findThis, string findMode, string options);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/SiteSetupSyncBasedOnProductCheck", ReplyAction="http://tempuri.org/Host/SiteSetupSyncBasedOnProductCheckResponse")]
        bool SiteSetupSyncBasedOnProductCheck(out string errorMessag, System.Guid userSessionID, string other);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/SiteSetupUserAccessCheck", ReplyAction="http://tempuri.org/Host/SiteSetupUserAccessCheckResponse")]
        bool SiteSetupUserAccessCheck(System.Guid userSessionID, string other);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/SiteSetupSettingsUserAccessCheck", ReplyAction="http://tempuri.org/Host/SiteSetupSettingsUserAccessCheckResponse")]
        bool SiteSetupSettingsUserAccessCheck(System.Guid userSessionID, string other);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/SiteSetupProtectUserList", ReplyAction="http://tempuri.org/Host/SiteSetupProtectUserListResponse")]
        string SiteSetupProtectUserList(System.Guid userSessionID, string other);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/SiteSetupTwoFactorAuthEnabled", ReplyAction="http://tempuri.org/Host/SiteSetupTwoFactorAuthEnabledResponse")]
        bool SiteSetupTwoFactorAuthEnabled(System.Guid userSessionID, string other);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/SiteSetupLicenseUsersCurrentClear", ReplyAction="http://tempuri.org/Host/SiteSetupLicenseUsersCurrentClearResponse")]
        bool SiteSetupLicenseUsersCurrentClear(System.Guid userSessionID, string other);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/SiteSetupLicenseClear", ReplyAction="http://tempuri.org/Host/SiteSetupLicenseClearResponse")]
        bool SiteSetupLicenseClear(System.Guid userSessionID, string productCode, byte[] dataStream, string other);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/SiteSetupCompanyDetailsGet", ReplyAction="http://tempuri.org/Host/SiteSetupCompanyDetailsGetResponse")]
        bool SiteSetupCompanyDetailsGet(out byte[] dataStream, System.Guid userSessionID, string other);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/SiteSetupCompanyDetailsSet", ReplyAction="http://tempuri.org/Host/SiteSetupCompanyDetailsSetResponse")]
        bool SiteSetupCompanyDetailsSet(out string errorMessage, System.Guid userSessionID, byte[] dataStream, string other);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/SiteSetupSyncUserProductGet", ReplyAction="http://tempuri.org/Host/SiteSetupSyncUserProductGetResponse")]
        bool SiteSetupSyncUserProductGet(out byte[] dataStream, System.Guid userSessionID, string other);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/SiteSetupSyncUserProductSet", ReplyAction="http://tempuri.org/Host/SiteSetupSyncUserProductSetResponse")]
        bool SiteSetupSyncUserProductSet(out string errorMessage, System.Guid userSessionID, byte[] dataStream, string other);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/SiteSetupUserGroupGet", ReplyAction="http://tempuri.org/Host/SiteSetupUserGroupGetResponse")]
        bool SiteSetupUserGroupGet(out byte[] dataStream, out string errorMessage, System.Guid userSessionID, System.Guid userGroupID, string other);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/SiteSetupUserGroupSet", ReplyAction="http://tempuri.org/Host/SiteSetupUserGroupSetResponse")]
        bool SiteSetupUserGroupSet(out string errorMessage, out bool alreadyExists, System.Guid userSessionID, byte[] dataStream, string other);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/SiteSetupUserGroupAdd", ReplyAction="http://tempuri.org/Host/SiteSetupUserGroupAddResponse")]
        bool SiteSetupUserGroupAdd(out string errorMessage, out bool alreadyExists, System.Guid userSessionID, byte[] dataStream, string other);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/SiteSetupUserGroupDelete", ReplyAction="http://tempuri.org/Host/SiteSetupUserGroupDeleteResponse")]
        bool SiteSetupUserGroupDelete(out string errorMessage, out bool notPossible, System.Guid userSessionID, System.Guid userGroupID, string other);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/SiteSetupUserGroupAlreadyExists", ReplyAction="http://tempuri.org/Host/SiteSetupUserGroupAlreadyExistsResponse")]
        bool SiteSetupUserGroupAlreadyExists(System.Guid userSessionID, string userGroupCode, string other);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/SiteSetupUserListGet", ReplyAction="http://tempuri.org/Host/SiteSetupUserListGetResponse")]
        bool SiteSetupUserListGet(out byte[] dataStream, out string errorMessage, System.Guid userSessionID, string other);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/SiteSetupUserGet", ReplyAction="http://tempuri.org/Host/SiteSetupUserGetResponse")]
        bool SiteSetupUserGet(out byte[] dataStream, out string errorMessage, System.Guid userSessionID, System.Guid userID, string other);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/SiteSetupUserAlreadyExists", ReplyAction="http://tempuri.org/Host/SiteSetupUserAlreadyExistsResponse")]
        bool SiteSetupUserAlreadyExists(System.Guid userSessionID, string userCode, string other);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/SiteSetupUserAdd", ReplyAction="http://tempuri.org/Host/SiteSetupUserAddResponse")]
        bool SiteSetupUserAdd(out string errorMessage, out bool alreadyExists, System.Guid userSessionID, byte[] dataStream, string other);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/SiteSetupUserDelete", ReplyAction="http://tempuri.org/Host/SiteSetupUserDeleteResponse")]
        bool SiteSetupUserDelete(out string errorMessage, out bool notPossible, System.Guid userSessionID, System.Guid userID, string other);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/SiteSetupUserClone", ReplyAction="http://tempuri.org/Host/SiteSetupUserCloneResponse")]
        bool SiteSetupUserClone(out string errorMessage, out System.Guid userCloneID, System.Guid userSessionID, System.Guid userID, string other);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/SiteSetupUserSet", ReplyAction="http://tempuri.org/Host/SiteSetupUserSetResponse")]
        bool SiteSetupUserSet(out string errorMessage, out bool alreadyExists, System.Guid userSessionID, byte[] dataStream, string other);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/SiteSetupUserOrGroupProductSettingsGet", ReplyAction="http://tempuri.org/Host/SiteSetupUserOrGroupProductSettingsGetResponse")]
        bool SiteSetupUserOrGroupProductSettingsGet(out byte[] dataStreamProductSettings, out byte[] dataStreamUserGroup, out string errorMessage, System.Guid userSessionID, System.Guid userOrGroupID, bool isUser, string other);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/SiteSetupConfigureModeSet", ReplyAction="http://tempuri.org/Host/SiteSetupConfigureModeSetResponse")]
        bool SiteSetupConfigureModeSet(out string errorMessage, System.Guid userSessionID, bool active, string other);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/SiteSetupLicenseNamedListGet", ReplyAction="http://tempuri.org/Host/SiteSetupLicenseNamedListGetResponse")]
        string SiteSetupLicenseNamedListGet(out string errorMessage, System.Guid userSessionID, bool webChannel, string other);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/SiteSetupLicenseNamedListSet", ReplyAction="http://tempuri.org/Host/SiteSetupLicenseNamedListSetResponse")]
        bool SiteSetupLicenseNamedListSet(out string errorMessage, System.Guid userSessionID, bool webChannel, string list, string other);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/SiteSetupLicenseGet", ReplyAction="http://tempuri.org/Host/SiteSetupLicenseGetResponse")]
        bool SiteSetupLicenseGet(out byte[] dataStream, out string errorMessage, System.Guid userSessionID, byte[] dataStreamLic, string other);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/SiteSetupLicenseSet", ReplyAction="http://tempuri.org/Host/SiteSetupLicenseSetResponse")]
        bool SiteSetupLicenseSet(out string errorMessage, System.Guid userSessionID, byte[] dataStream, string other);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/SiteSetupProductSettingsSet", ReplyAction="http://tempuri.org/Host/SiteSetupProductSettingsSetResponse")]
        bool SiteSetupProductSettingsSet(out string errorMessage, System.Guid userSessionID, byte[] dataStream, string productCode, string mode, string other);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/SiteSetupProductSettingsRemove", ReplyAction="http://tempuri.org/Host/SiteSetupProductSettingsRemoveResponse")]
        bool SiteSetupProductSettingsRemove(out string errorMessage, System.Guid userSessionID, byte[] dataStream, string productCode, string other);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/SiteSetupProductSettingsGet", ReplyAction="http://tempuri.org/Host/SiteSetupProductSettingsGetResponse")]
        bool SiteSetupProductSettingsGet(out string errorMessage, out byte[] dataStream, System.Guid userSessionID, string productCode, string mode, string other);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/SiteSetupProductUserMappingListGet", ReplyAction="http://tempuri.org/Host/SiteSetupProductUserMappingListGetResponse")]
        bool SiteSetupProductUserMappingListGet(out byte[] dataStream, out string errorMessage, System.Guid userSessionID, string productCode, string other);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/SiteSetupProductListGet", ReplyAction="http://tempuri.org/Host/SiteSetupProductListGetResponse")]
        bool SiteSetupProductListGet(out byte[] dataStream, out string errorMessage, System.Guid userSessionID, string serviceCode, bool connectedOnly, string other);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/SiteSetupPropertyGet", ReplyAction="http://tempuri.org/Host/SiteSetupPropertyGetResponse")]
        string SiteSetupPropertyGet(out string errorMessage, System.Guid userSessionID, string propKey, string other);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/SiteSetupVersion", ReplyAction="http://tempuri.org/Host/SiteSetupVersionResponse")]
        string SiteSetupVersion(bool siteSetupApiMode, string other);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/QueryExecuteJava", ReplyAction="http://tempuri.org/Host/QueryExecuteJavaResponse")]
        byte[] QueryExecuteJava(string userSessionID, string queryXml, string options);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/UserSessionCreateJava", ReplyAction="http://tempuri.org/Host/UserSessionCreateJavaResponse")]
        string UserSessionCreateJava(string userToken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/FieldTechInfoGet", ReplyAction="http://tempuri.org/Host/FieldTechInfoGetResponse")]
        bool FieldTechInfoGet(out byte[] fieldTechInfoItemStream, System.Guid userSessionID, string productCode, System.Guid tableID, System.Guid fieldID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/FieldItemGet", ReplyAction="http://tempuri.org/Host/FieldItemGetResponse")]
        bool FieldItemGet(out byte[] fieldItemStream, string productCode, string tableCode, string fieldCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/FieldListGet", ReplyAction="http://tempuri.org/Host/FieldListGetResponse")]
        bool FieldListGet(out byte[] fieldListStream, System.Guid userSessionID, byte[] queryItemStream, bool showHiddenFields, bool mandatoryFilters, bool isRootTable);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/FieldHierarchyJoinGet", ReplyAction="http://tempuri.org/Host/FieldHierarchyJoinGetResponse")]
        bool FieldHierarchyJoinGet(out byte[] fieldHierarchyStream, System.Guid userSessionID, byte[] queryItemStream, bool showHiddenFields, bool populateFieldDetails, galrarix.Types.Field.Item fieldTypeItem);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/FieldHierarchyGet", ReplyAction="http://tempuri.org/Host/FieldHierarchyGetResponse")]
        bool FieldHierarchyGet(out byte[] fieldHierarchyStream, System.Guid userSessionID, byte[] queryItemStream, bool showHiddenFields, bool isRootTable, bool populateFieldDetails);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/Test", ReplyAction="http://tempuri.org/Host/TestResponse")]
        bool Test();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/ProcessExecute", ReplyAction="http://tempuri.org/Host/ProcessExecuteResponse")]
        bool ProcessExecute(out byte[] processStatusStream, byte[] callProcessStream);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/ProductCountGet", ReplyAction="http://tempuri.org/Host/ProductCountGetResponse")]
        int ProductCountGet();

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/ProductTableCodesAreHidden", ReplyAction="http://tempuri.org/Host/ProductTableCodesAreHiddenResponse")]
        bool ProductTableCodesAreHidden(System.Guid userSessionID, string productCode);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/ProductWritebackDefaultIsUpdate", ReplyAction="http://tempuri.org/Host/ProductWritebackDefaultIsUpdateResponse")]
        bool ProductWritebackDefaultIsUpdate(System.Guid userSessionID, string productCode);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/ProductItemGet", ReplyAction="http://tempuri.org/Host/ProductItemGetResponse")]
        bool ProductItemGet(out byte[] productTypeItemStream, System.Guid userSessionID, string productCode);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/ProductListGetAsync", ReplyAction="http://tempuri.org/Host/ProductListGetAsyncResponse")]
        System.Guid ProductListGetAsync(System.Guid userSessionID, bool connectedOnly);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/ProductListGet", ReplyAction="http://tempuri.org/Host/ProductListGetResponse")]
        bool ProductListGet(out byte[] productTypeListStream, System.Guid userSessionID, bool connectedOnly);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/PublishTemplateCommit", ReplyAction="http://tempuri.org/Host/PublishTemplateCommitResponse")]
        bool PublishTemplateCommit(System.Guid userSessionID, byte[] itemStream);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/PublishTemplateDelete", ReplyAction="http://tempuri.org/Host/PublishTemplateDeleteResponse")]
        bool PublishTemplateDelete(System.Guid userSessionID, string code);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/PublishTemplateGet", ReplyAction="http://tempuri.org/Host/PublishTemplateGetResponse")]
        bool PublishTemplateGet(out byte[] itemStream, System.Guid userSessionID, string code);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/PublishTemplateListGet", ReplyAction="http://tempuri.org/Host/PublishTemplateListGetResponse")]
        bool PublishTemplateListGet(out byte[] listStream, bool getLineDetails, System.Guid userSessionID);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/ReportRowsCommit", ReplyAction="http://tempuri.org/Host/ReportRowsCommitResponse")]
        bool ReportRowsCommit(System.Guid userSessionID, byte[] headerItemStream);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/ReportRowsDelete", ReplyAction="http://tempuri.org/Host/ReportRowsDeleteResponse")]
        bool ReportRowsDelete(System.Guid userSessionID, string code);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/ReportRowsGet", ReplyAction="http://tempuri.org/Host/ReportRowsGetResponse")]
        bool ReportRowsGet(out byte[] headerItemStream, System.Guid userSessionID, string code);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/ReportRowsListGet", ReplyAction="http://tempuri.org/Host/ReportRowsListGetResponse")]
        bool ReportRowsListGet(out byte[] headerListStream, bool getLineDetails, System.Guid userSessionID);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/DashPageGet", ReplyAction="http://tempuri.org/Host/DashPageGetResponse")]
        bool DashPageGet(out byte[] dashPageItemStream, System.Guid userSessionID, string group, string code);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/DashPageCommit", ReplyAction="http://tempuri.org/Host/DashPageCommitResponse")]
        bool DashPageCommit(System.Guid userSessionID, byte[] dashPageItemStream);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/DashPageDelete", ReplyAction="http://tempuri.org/Host/DashPageDeleteResponse")]
        bool DashPageDelete(System.Guid userSessionID, string group, string code);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Host/DashPageListGet", ReplyAction="http://tempuri.org/Host/DashPageListGetResponse")]
        bool DashPageListGet(out byte[] dashPageListStream, System.Guid userSessionID);
    }
}

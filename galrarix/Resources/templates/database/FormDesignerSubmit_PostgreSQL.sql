-- Form Designer submission (PostgreSQL). FormDesigner.Library fills the markers, appends one block per field
-- and closes the block with the result row and END $$.
-- Form: /*_Form_Id*/
DO $$
DECLARE
form_ID integer := /*_FormRow_ID*/;
formSub_ID integer := {/SubID};
formSub_Code varchar(45) := {/SubCode};
formSub_ScheduleDate timestamp := {/SubScheduledDate};
formSub_IsNew integer := 0;
formSub_Comment text := '';
formStartsOn timestamp := /*_StartDate*/;
formExpiresOn timestamp := /*_ExpireDate*/;
uniqueActive integer := /*_UniqueActive*/;
modifiedDate timestamp := NOW() AT TIME ZONE 'UTC';
foundID integer;
foundCode varchar(45);
foundScheduleDate timestamp;
rowcount integer := 0;
formField_ID integer := 0;
mdFormDataInteger bigint;
mdFormDataNumber numeric;
mdFormDataCurrency numeric;
mdFormDataDate timestamp;
mdFormDataTime timestamp;
mdFormDataString text;
mdFormDataCode text;
mdFormDataText text;
mdFormDataBinary bytea;
mdFormDataBinaryMeta text;
mdFormDataBinaryType text;
mdFormDataBinarySize bigint;
BEGIN
IF formStartsOn IS NOT NULL AND LOCALTIMESTAMP < formStartsOn THEN
  RAISE EXCEPTION 'The form is open for submissions from /*_ScheduleStartsOn*/';
END IF;
IF formExpiresOn IS NOT NULL AND LOCALTIMESTAMP > formExpiresOn THEN
  RAISE EXCEPTION 'The form closed for submissions on /*_ScheduleExpiresOn*/';
END IF;

/*find the submission being edited by its id or its unique code*/
SELECT SB."Row_ID", SB."Code", COALESCE(SB."Comments", ''), SB."ScheduledDate" INTO foundID, foundCode, formSub_Comment, foundScheduleDate
FROM "public"."mdFormSubmission" SB
WHERE SB."DataCat" = 30000 AND SB."Form_ID" = form_ID AND (SB."Row_ID" = formSub_ID OR (SB."Code" = formSub_Code AND formSub_Code <> ''))
LIMIT 1;

IF foundID IS NULL THEN
  formSub_IsNew := 1;
  formSub_Comment := '';
  formSub_ScheduleDate := COALESCE(formSub_ScheduleDate, date_trunc('day', LOCALTIMESTAMP));
  INSERT INTO "public"."mdFormSubmission" ("DataCat", "Form_ID", "Code", "Status", "Category", "Comments", "Reference1", "Reference2", "ScheduledDate", "CreatedDate", "CreatedBy", "LastModified", "ModifiedBy")
  VALUES (30000, form_ID, '', 'NON', '', '', '', '', formSub_ScheduleDate, modifiedDate, {_'User.Code'}, modifiedDate, {_'User.Code'})
  RETURNING "Row_ID" INTO formSub_ID;
ELSE
  formSub_ID := foundID;
  formSub_Code := foundCode;
  formSub_ScheduleDate := COALESCE(formSub_ScheduleDate, foundScheduleDate);
  UPDATE "public"."mdFormSubmission" SET "LastModified" = modifiedDate, "ModifiedBy" = {_'User.Code'}
  WHERE "DataCat" = 30000 AND "Form_ID" = form_ID AND "Row_ID" = formSub_ID;
END IF;

/*unique key: rebuilt from the unique fields on every save, or made once for a new submission*/
IF uniqueActive = 1 OR formSub_IsNew = 1 THEN
  formSub_Code := /*_UniqueLogic*/;
  IF uniqueActive = 1 AND EXISTS (SELECT 1 FROM "public"."mdFormSubmission" WHERE "DataCat" = 30000 AND "Form_ID" = form_ID AND "Code" = formSub_Code AND "Row_ID" <> formSub_ID) THEN
    RAISE EXCEPTION 'A submission with the same unique values already exists';
  END IF;
  UPDATE "public"."mdFormSubmission" SET "Code" = formSub_Code WHERE "DataCat" = 30000 AND "Form_ID" = form_ID AND "Row_ID" = formSub_ID;
END IF;


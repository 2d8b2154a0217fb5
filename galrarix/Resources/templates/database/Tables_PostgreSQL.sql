-- System Database tables, version 1000 (PostgreSQL): form designer tables and the version functions.
-- Read by Server.Item.SystemDatabaseCreateTablesCheck; every "-- GO" line ends a batch.
CREATE TABLE IF NOT EXISTS "public"."mdFormList" (
 "Row_ID" serial NOT NULL,
 "DataCat" integer NOT NULL,
 "ID" varchar(100) NOT NULL,
 "Code" varchar(100) NULL,
 "Title" text NULL,
 "Description" text NULL,
 "Group" varchar(200) NULL,
 "Category" varchar(200) NULL,
 "Reference1" text NULL,
 "Reference2" text NULL,
 "Author" varchar(200) NULL,
 "Email" varchar(200) NULL,
 "Comments" text NULL,
 "ScheduleMode" varchar(50) NULL,
 "ScheduleSettings" text NULL,
 "ScheduleTimeNext" timestamp NULL,
 "WorkApprovalOptions" text NULL,
 "WorkSettings" text NULL,
 "WorkPendEnabled" smallint NULL,
 "WorkPendDays1" numeric NULL,
 "WorkPendDays2" numeric NULL,
 "WorkPendDays3" numeric NULL,
 "WorkPendDays4" numeric NULL,
 "WorkPendDays5" numeric NULL,
 "WorkPendStatusList" text NULL,
 "WorkFinalEnabled" smallint NULL,
 "WorkFinalDays1" numeric NULL,
 "WorkFinalDays2" numeric NULL,
 "WorkFinalDays3" numeric NULL,
 "WorkFinalDays4" numeric NULL,
 "WorkFinalDays5" numeric NULL,
 "WorkFinalStatusList" text NULL,
 "SecOwnerLocked" varchar(200) NULL,
 "SecExpiresOn" timestamp NULL,
 "SecSettings" text NULL,
 "SecUsersSubmission" text NULL,
 "SecUsersReview" text NULL,
 "SecUsersApproval1" text NULL,
 "SecUsersApproval2" text NULL,
 "SecUsersApproval3" text NULL,
 "Tasks" text NULL,
 "Version" varchar(50) NULL,
 "Enabled" smallint NULL,
 "CreatedDate" timestamp NULL,
 "LastModified" timestamp NULL,
 "ModifiedBy" varchar(100) NULL,
 "OtherText1" text NULL,
 "Attributes" text NULL,
 CONSTRAINT "PK_mdFormList" PRIMARY KEY ("Row_ID")
);
-- GO
CREATE TABLE IF NOT EXISTS "public"."mdFormField" (
 "Row_ID" serial NOT NULL,
 "DataCat" integer NOT NULL,
 "Form_ID" integer NOT NULL,
 "ID" varchar(100) NOT NULL,
 "ParentID" varchar(100) NULL,
 "Code" varchar(100) NULL,
 "Order" integer NULL,
 "DataType" varchar(100) NULL,
 "DataTypeTable" varchar(100) NULL,
 "Caption" text NULL,
 "Description" text NULL,
 "Comments" text NULL,
 "Collection" text NULL,
 "Reference1" text NULL,
 "Reference2" text NULL,
 "DefaultValue" text NULL,
 "MaxLength" integer NULL,
 "IsUnique" smallint NULL,
 "IsMandatory" smallint NULL,
 "GroupTab" text NULL,
 "GroupFrame" text NULL,
 "Enabled" smallint NULL,
 "ArrayActive" smallint NULL,
 "ArrayCode" varchar(100) NULL,
 "ArrayOrder" integer NULL,
 "SqlConvertValue" text NULL,
 "CheckIncomplete" text NULL,
 "CheckFlagged" text NULL,
 "Attributes" text NULL,
 CONSTRAINT "PK_mdFormField" PRIMARY KEY ("Row_ID")
);
CREATE INDEX IF NOT EXISTS "IX_mdFormField_Form_ID" ON "public"."mdFormField" ("Form_ID");
-- GO
CREATE TABLE IF NOT EXISTS "public"."mdFormSubmission" (
 "Row_ID" serial NOT NULL,
 "DataCat" integer NOT NULL,
 "Form_ID" integer NOT NULL,
 "Code" varchar(45) NULL,
 "Status" varchar(10) NULL,
 "Category" varchar(10) NULL,
 "ReviewedDate" timestamp NULL,
 "ReviewedUser" varchar(100) NULL,
 "ApprovedDate1" timestamp NULL,
 "ApprovedUser1" varchar(100) NULL,
 "ApprovedDate2" timestamp NULL,
 "ApprovedUser2" varchar(100) NULL,
 "ApprovedDate3" timestamp NULL,
 "ApprovedUser3" varchar(100) NULL,
 "Comments" text NULL,
 "Reference1" varchar(200) NULL,
 "Reference2" varchar(200) NULL,
 "TimeNext" timestamp NULL,
 "TimeDue" timestamp NULL,
 "ScheduledDate" timestamp NULL,
 "CreatedDate" timestamp NULL,
 "CreatedBy" varchar(100) NULL,
 "LastModified" timestamp NULL,
 "ModifiedBy" varchar(100) NULL,
 "Version" varchar(50) NULL,
 "OtherInt1" integer NULL,
 "OtherInt2" integer NULL,
 "OtherFloat1" double precision NULL,
 "OtherFloat2" double precision NULL,
 "OtherDate1" timestamp NULL,
 "OtherDate2" timestamp NULL,
 "OtherText1" text NULL,
 "OtherText2" text NULL,
 "Attributes" text NULL,
 CONSTRAINT "PK_mdFormSubmission" PRIMARY KEY ("Row_ID")
);
CREATE INDEX IF NOT EXISTS "IX_mdFormSubmission_Form_ID" ON "public"."mdFormSubmission" ("Form_ID", "Code");
-- GO
-- One value table per field data type (FormDesigner.FieldItem.DataTypeTableGet); rows are inserted by position:
-- form, field, submission, value.
CREATE TABLE IF NOT EXISTS "public"."mdFormDataInteger" ("Form_ID" integer NOT NULL, "FormField_ID" integer NOT NULL, "FormSubmission_ID" integer NOT NULL, "Value" bigint NULL, CONSTRAINT "PK_mdFormDataInteger" PRIMARY KEY ("FormSubmission_ID", "FormField_ID", "Form_ID"));
CREATE TABLE IF NOT EXISTS "public"."mdFormDataNumber" ("Form_ID" integer NOT NULL, "FormField_ID" integer NOT NULL, "FormSubmission_ID" integer NOT NULL, "Value" numeric NULL, CONSTRAINT "PK_mdFormDataNumber" PRIMARY KEY ("FormSubmission_ID", "FormField_ID", "Form_ID"));
CREATE TABLE IF NOT EXISTS "public"."mdFormDataCurrency" ("Form_ID" integer NOT NULL, "FormField_ID" integer NOT NULL, "FormSubmission_ID" integer NOT NULL, "Value" numeric(19, 4) NULL, CONSTRAINT "PK_mdFormDataCurrency" PRIMARY KEY ("FormSubmission_ID", "FormField_ID", "Form_ID"));
CREATE TABLE IF NOT EXISTS "public"."mdFormDataDate" ("Form_ID" integer NOT NULL, "FormField_ID" integer NOT NULL, "FormSubmission_ID" integer NOT NULL, "Value" timestamp NULL, CONSTRAINT "PK_mdFormDataDate" PRIMARY KEY ("FormSubmission_ID", "FormField_ID", "Form_ID"));
CREATE TABLE IF NOT EXISTS "public"."mdFormDataTime" ("Form_ID" integer NOT NULL, "FormField_ID" integer NOT NULL, "FormSubmission_ID" integer NOT NULL, "Value" timestamp NULL, CONSTRAINT "PK_mdFormDataTime" PRIMARY KEY ("FormSubmission_ID", "FormField_ID", "Form_ID"));
CREATE TABLE IF NOT EXISTS "public"."mdFormDataString" ("Form_ID" integer NOT NULL, "FormField_ID" integer NOT NULL, "FormSubmission_ID" integer NOT NULL, "Value" varchar(4000) NULL, CONSTRAINT "PK_mdFormDataString" PRIMARY KEY ("FormSubmission_ID", "FormField_ID", "Form_ID"));
CREATE TABLE IF NOT EXISTS "public"."mdFormDataCode" ("Form_ID" integer NOT NULL, "FormField_ID" integer NOT NULL, "FormSubmission_ID" integer NOT NULL, "Value" varchar(200) NULL, CONSTRAINT "PK_mdFormDataCode" PRIMARY KEY ("FormSubmission_ID", "FormField_ID", "Form_ID"));
CREATE TABLE IF NOT EXISTS "public"."mdFormDataText" ("Form_ID" integer NOT NULL, "FormField_ID" integer NOT NULL, "FormSubmission_ID" integer NOT NULL, "Value" text NULL, CONSTRAINT "PK_mdFormDataText" PRIMARY KEY ("FormSubmission_ID", "FormField_ID", "Form_ID"));
CREATE TABLE IF NOT EXISTS "public"."mdFormDataBinary" ("Form_ID" integer NOT NULL, "FormField_ID" integer NOT NULL, "FormSubmission_ID" integer NOT NULL, "Value" bytea NULL, "Meta" varchar(400) NULL, "Type" varchar(200) NULL, "Size" bigint NULL, CONSTRAINT "PK_mdFormDataBinary" PRIMARY KEY ("FormSubmission_ID", "FormField_ID", "Form_ID"));
-- GO
-- Versions the start-up compares with its own (tables 1000); Functions_PostgreSQL.sql adds mdVersionFunctions.
CREATE OR REPLACE FUNCTION "public"."mdVersionTables"() RETURNS integer LANGUAGE sql IMMUTABLE AS $$ SELECT 1000 $$;
-- GO
CREATE OR REPLACE FUNCTION "public"."mdVersionViews"() RETURNS integer LANGUAGE sql IMMUTABLE AS $$ SELECT 1000 $$;
-- GO
CREATE OR REPLACE FUNCTION "public"."mdVersionIndexes"() RETURNS integer LANGUAGE sql IMMUTABLE AS $$ SELECT 1000 $$;

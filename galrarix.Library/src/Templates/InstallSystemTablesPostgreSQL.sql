-- System Database core tables (PostgreSQL). Run as one batch on first start.
-- IDs written as Guid parameters are uuid; flags written as 0/1 (Int16 parameters or literals) are smallint.
CREATE TABLE IF NOT EXISTS "public"."mdUserAccounts" (
 "ID" uuid NOT NULL,
 "UserName" varchar(101) NOT NULL,
 "UserDescription" varchar(101) NOT NULL DEFAULT '',
 "Email" varchar(101) NOT NULL DEFAULT '',
 "WindowsUser" varchar(101) NOT NULL DEFAULT '',
 "GroupID" uuid NOT NULL,
 "AttributesID" uuid NOT NULL,
 "Disabled" smallint NOT NULL DEFAULT 0,
 "AdminRights" smallint NOT NULL DEFAULT 0,
 "Password" text NOT NULL DEFAULT '',
 "PassChangeNextLogon" smallint NOT NULL DEFAULT 0,
 "PassComplexity" smallint NOT NULL DEFAULT 0,
 "PassMinLength" integer NOT NULL DEFAULT 0,
 "PassMinAgeInDays" integer NOT NULL DEFAULT 0,
 "PassHistory" integer NOT NULL DEFAULT 0,
 "PassHistoryBuffer" text NOT NULL DEFAULT '',
 "PassLastChanged" timestamp NOT NULL,
 "LastLogon" timestamp NOT NULL,
 "LastModified" timestamp NOT NULL,
 "CRC" varchar(100) NOT NULL DEFAULT '',
 CONSTRAINT "PK_mdUserAccounts" PRIMARY KEY ("ID")
);

CREATE TABLE IF NOT EXISTS "public"."mdUserGroups" (
 "ID" uuid NOT NULL,
 "Code" varchar(101) NOT NULL,
 "Category" integer NOT NULL DEFAULT 0,
 "Description" varchar(200) NOT NULL DEFAULT '',
 "Email" varchar(200) NOT NULL DEFAULT '',
 "WindowsGroup" text NOT NULL DEFAULT '',
 "AppPermissions" text NOT NULL DEFAULT '',
 "LastModified" timestamp NOT NULL,
 "CRC" varchar(100) NOT NULL DEFAULT '',
 CONSTRAINT "PK_mdUserGroups" PRIMARY KEY ("ID")
);

CREATE TABLE IF NOT EXISTS "public"."mdUserLog" (
 "ID" uuid NOT NULL,
 "Category" integer NOT NULL,
 "UserID" uuid NOT NULL,
 "StartTime" timestamp NOT NULL,
 "ExitTime" timestamp NOT NULL,
 "AppID" integer NOT NULL DEFAULT 0,
 "MachineName" varchar(25) NOT NULL DEFAULT '',
 "Account" varchar(50) NOT NULL DEFAULT '',
 "Other" varchar(15) NOT NULL DEFAULT ''
);
CREATE INDEX IF NOT EXISTS "IX_mdUserLog_StartTime" ON "public"."mdUserLog" ("Category", "StartTime");

CREATE TABLE IF NOT EXISTS "public"."mdProperties" (
 "Code" varchar(200) NOT NULL,
 "DataTypeIs" varchar(50) NOT NULL,
 "DataEncrypt" smallint NOT NULL,
 "ValueDateTime" timestamp NOT NULL,
 "ValueNumeric" numeric(18, 5) NOT NULL,
 "ValueString" text NOT NULL,
 CONSTRAINT "PK_mdProperties" PRIMARY KEY ("Code")
);

CREATE TABLE IF NOT EXISTS "public"."mdProductSettings" (
 "ID" uuid NOT NULL,
 "ParentID" uuid NOT NULL,
 "ProductID" uuid NOT NULL,
 "CodeSub" varchar(200) NOT NULL DEFAULT '',
 "Category" integer NOT NULL,
 "AccessGranted" smallint NOT NULL DEFAULT 0,
 "AppPermissions" text NOT NULL DEFAULT '',
 "UserName" varchar(200) NOT NULL DEFAULT '',
 "Password" text NOT NULL DEFAULT '',
 "OtherAttribute" text NOT NULL DEFAULT '',
 "LastModifiedBuild" timestamp NOT NULL,
 "LastModified" timestamp NOT NULL,
 "TransLimit0" integer NOT NULL DEFAULT 0,
 "TransLimit1" integer NOT NULL DEFAULT 0,
 "TransLimit2" integer NOT NULL DEFAULT 0,
 "TransLimit3" integer NOT NULL DEFAULT 0,
 "TransLimit4" integer NOT NULL DEFAULT 0,
 "PropertySettings" text NOT NULL DEFAULT '',
 "CRC" varchar(100) NOT NULL DEFAULT '',
 CONSTRAINT "PK_mdProductSettings" PRIMARY KEY ("ID")
);
CREATE INDEX IF NOT EXISTS "IX_mdProductSettings_ParentID" ON "public"."mdProductSettings" ("ParentID", "Category");

-- Report rows, scheduler tasks/history/last run, periods, filter maps, security roles, writeback history, annotations:
-- one table split by "Category".
CREATE TABLE IF NOT EXISTS "public"."mdReportRows" (
 "ID" serial NOT NULL,
 "Category" integer NOT NULL,
 "ReportCode" varchar(250) NOT NULL,
 "LineNo" integer NULL,
 "Description" text NULL,
 "LineCategory" text NULL,
 "LineName" text NULL,
 "LineFormula" text NULL,
 "FilterCriteriaA" text NULL,
 "FilterCriteriaB" text NULL,
 "FilterCriteriaC" text NULL,
 "ReverseSign" integer NULL,
 "StyleDescription" text NULL,
 "StyleAmounts" text NULL,
 "Disable" integer NULL,
 "Other" text NULL,
 "FutureChar1" text NULL,
 "FutureChar2" text NULL,
 "FutureDate1" timestamp NULL,
 "FutureDate2" timestamp NULL,
 "FutureNum1" numeric(18, 5) NULL,
 "FutureNum2" numeric(18, 5) NULL,
 CONSTRAINT "PK_mdReportRows" PRIMARY KEY ("ID")
);
CREATE INDEX IF NOT EXISTS "IX_mdReportRows_Category" ON "public"."mdReportRows" ("Category", "ReportCode");

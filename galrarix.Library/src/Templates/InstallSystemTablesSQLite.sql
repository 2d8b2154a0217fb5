-- System Database core tables (SQLite: the local query cache's own System Database). Run as one batch on first start.
-- IDs are written as text (the SQLite branches pass Guid.ToString()); flags written as 0/1 are integers.
CREATE TABLE IF NOT EXISTS "mdUserAccounts" (
 "ID" TEXT NOT NULL,
 "UserName" varchar(101) NOT NULL,
 "UserDescription" varchar(101) NOT NULL DEFAULT '',
 "Email" varchar(101) NOT NULL DEFAULT '',
 "WindowsUser" varchar(101) NOT NULL DEFAULT '',
 "GroupID" TEXT NOT NULL,
 "AttributesID" TEXT NOT NULL,
 "Disabled" INTEGER NOT NULL DEFAULT 0,
 "AdminRights" INTEGER NOT NULL DEFAULT 0,
 "Password" text NOT NULL DEFAULT '',
 "PassChangeNextLogon" INTEGER NOT NULL DEFAULT 0,
 "PassComplexity" INTEGER NOT NULL DEFAULT 0,
 "PassMinLength" integer NOT NULL DEFAULT 0,
 "PassMinAgeInDays" integer NOT NULL DEFAULT 0,
 "PassHistory" integer NOT NULL DEFAULT 0,
 "PassHistoryBuffer" text NOT NULL DEFAULT '',
 "PassLastChanged" DATETIME NOT NULL,
 "LastLogon" DATETIME NOT NULL,
 "LastModified" DATETIME NOT NULL,
 "CRC" varchar(100) NOT NULL DEFAULT '',
 CONSTRAINT "PK_mdUserAccounts" PRIMARY KEY ("ID")
);

CREATE TABLE IF NOT EXISTS "mdUserGroups" (
 "ID" TEXT NOT NULL,
 "Code" varchar(101) NOT NULL,
 "Category" integer NOT NULL DEFAULT 0,
 "Description" varchar(200) NOT NULL DEFAULT '',
 "Email" varchar(200) NOT NULL DEFAULT '',
 "WindowsGroup" text NOT NULL DEFAULT '',
 "AppPermissions" text NOT NULL DEFAULT '',
 "LastModified" DATETIME NOT NULL,
 "CRC" varchar(100) NOT NULL DEFAULT '',
 CONSTRAINT "PK_mdUserGroups" PRIMARY KEY ("ID")
);

CREATE TABLE IF NOT EXISTS "mdUserLog" (
 "ID" TEXT NOT NULL,
 "Category" integer NOT NULL,
 "UserID" TEXT NOT NULL,
 "StartTime" DATETIME NOT NULL,
 "ExitTime" DATETIME NOT NULL,
 "AppID" integer NOT NULL DEFAULT 0,
 "MachineName" varchar(25) NOT NULL DEFAULT '',
 "Account" varchar(50) NOT NULL DEFAULT '',
 "Other" varchar(15) NOT NULL DEFAULT ''
);
CREATE INDEX IF NOT EXISTS "IX_mdUserLog_StartTime" ON "mdUserLog" ("Category", "StartTime");

CREATE TABLE IF NOT EXISTS "mdProperties" (
 "Code" varchar(200) NOT NULL,
 "DataTypeIs" varchar(50) NOT NULL,
 "DataEncrypt" INTEGER NOT NULL,
 "ValueDateTime" DATETIME NOT NULL,
 "ValueNumeric" NUMERIC NOT NULL,
 "ValueString" text NOT NULL,
 CONSTRAINT "PK_mdProperties" PRIMARY KEY ("Code")
);

CREATE TABLE IF NOT EXISTS "mdProductSettings" (
 "ID" TEXT NOT NULL,
 "ParentID" TEXT NOT NULL,
 "ProductID" TEXT NOT NULL,
 "CodeSub" varchar(200) NOT NULL DEFAULT '',
 "Category" integer NOT NULL,
 "AccessGranted" INTEGER NOT NULL DEFAULT 0,
 "AppPermissions" text NOT NULL DEFAULT '',
 "UserName" varchar(200) NOT NULL DEFAULT '',
 "Password" text NOT NULL DEFAULT '',
 "OtherAttribute" text NOT NULL DEFAULT '',
 "LastModifiedBuild" DATETIME NOT NULL,
 "LastModified" DATETIME NOT NULL,
 "TransLimit0" integer NOT NULL DEFAULT 0,
 "TransLimit1" integer NOT NULL DEFAULT 0,
 "TransLimit2" integer NOT NULL DEFAULT 0,
 "TransLimit3" integer NOT NULL DEFAULT 0,
 "TransLimit4" integer NOT NULL DEFAULT 0,
 "PropertySettings" text NOT NULL DEFAULT '',
 "CRC" varchar(100) NOT NULL DEFAULT '',
 CONSTRAINT "PK_mdProductSettings" PRIMARY KEY ("ID")
);
CREATE INDEX IF NOT EXISTS "IX_mdProductSettings_ParentID" ON "mdProductSettings" ("ParentID", "Category");

-- Report rows, scheduler tasks/history/last run, periods, filter maps, security roles, writeback history, annotations:
-- one table split by "Category".
CREATE TABLE IF NOT EXISTS "mdReportRows" (
 "ID" INTEGER,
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
 "FutureDate1" DATETIME NULL,
 "FutureDate2" DATETIME NULL,
 "FutureNum1" NUMERIC NULL,
 "FutureNum2" NUMERIC NULL,
 CONSTRAINT "PK_mdReportRows" PRIMARY KEY ("ID")
);
CREATE INDEX IF NOT EXISTS "IX_mdReportRows_Category" ON "mdReportRows" ("Category", "ReportCode");

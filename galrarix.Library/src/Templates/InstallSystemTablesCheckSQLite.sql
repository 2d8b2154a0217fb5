-- System Database check (SQLite): fails when a core system table is missing, which makes the start-up install them.
SELECT COUNT(*) FROM "mdUserAccounts" WHERE 1=0;
SELECT COUNT(*) FROM "mdUserGroups" WHERE 1=0;
SELECT COUNT(*) FROM "mdUserLog" WHERE 1=0;
SELECT COUNT(*) FROM "mdProperties" WHERE 1=0;
SELECT COUNT(*) FROM "mdProductSettings" WHERE 1=0;
SELECT COUNT(*) FROM "mdReportRows" WHERE 1=0;

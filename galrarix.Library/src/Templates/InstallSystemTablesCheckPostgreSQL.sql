-- System Database check (PostgreSQL): fails when a core system table is missing, which makes the start-up install them.
SELECT COUNT(*) FROM "public"."mdUserAccounts" WHERE 1=0;
SELECT COUNT(*) FROM "public"."mdUserGroups" WHERE 1=0;
SELECT COUNT(*) FROM "public"."mdUserLog" WHERE 1=0;
SELECT COUNT(*) FROM "public"."mdProperties" WHERE 1=0;
SELECT COUNT(*) FROM "public"."mdProductSettings" WHERE 1=0;
SELECT COUNT(*) FROM "public"."mdReportRows" WHERE 1=0;

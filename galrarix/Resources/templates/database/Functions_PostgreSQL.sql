-- System Database functions, version 1013 (PostgreSQL), called from the SQL the form designer builds.
-- Read by Server.Item.SystemDatabaseCreateTablesCheck; every "-- GO" line ends a batch.

-- mdHashValue(text, format, length, seed): the submission unique key. Format 'X' is the upper-case hex SHA-256 of
-- the seed number and the text, cut to length characters.
CREATE OR REPLACE FUNCTION "public"."mdHashValue"(p_value text, p_format text, p_length integer, p_seed integer) RETURNS varchar
LANGUAGE sql IMMUTABLE AS $$
 SELECT CASE WHEN p_value IS NULL THEN NULL
  WHEN upper(p_format) = 'X' THEN left(upper(encode(sha256(convert_to(p_seed::text || '|' || p_value, 'UTF8')), 'hex')), p_length)
  ELSE left(encode(sha256(convert_to(p_seed::text || '|' || p_value, 'UTF8')), 'base64'), p_length) END
$$;
-- GO
-- mdFormFieldCount(form row id): the number of fields on a form.
CREATE OR REPLACE FUNCTION "public"."mdFormFieldCount"(p_form_id integer) RETURNS integer
LANGUAGE sql STABLE AS $$
 SELECT count(*)::integer FROM "public"."mdFormField" WHERE "DataCat" = 30000 AND "Form_ID" = p_form_id
$$;
-- GO
CREATE OR REPLACE FUNCTION "public"."mdVersionFunctions"() RETURNS integer LANGUAGE sql IMMUTABLE AS $$ SELECT 1013 $$;

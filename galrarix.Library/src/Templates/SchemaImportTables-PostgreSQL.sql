-- Table import (PostgreSQL): type, schema, name, SQL name, code, description, comment; {TableSchema} and {TableName} are LIKE filters.
SELECT t.table_type, t.table_schema, t.table_name,
       '"' || t.table_schema || '"."' || t.table_name || '"',
       t.table_name,
       COALESCE(obj_description(('"' || t.table_schema || '"."' || t.table_name || '"')::regclass, 'pg_class'), ''),
       ''
FROM information_schema.tables t
WHERE t.table_schema NOT IN ('pg_catalog', 'information_schema')
  AND t.table_schema LIKE '{TableSchema}'
  AND t.table_name LIKE '{TableName}'
ORDER BY t.table_schema, t.table_name

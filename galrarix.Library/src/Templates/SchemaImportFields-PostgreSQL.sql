-- Field import (PostgreSQL) for table {TableSchema}.{TableName}: name, SQL name, code, description, comment, data type, length, scale, nullable, unique, identity.
SELECT c.column_name,
       '"' || c.column_name || '"',
       c.column_name,
       COALESCE(col_description(('"' || c.table_schema || '"."' || c.table_name || '"')::regclass, c.ordinal_position::int), ''),
       '',
       CASE c.data_type WHEN 'character varying' THEN 'varchar' ELSE c.data_type END,
       COALESCE(c.character_maximum_length, c.numeric_precision, 0),
       COALESCE(c.numeric_scale, 0),
       c.is_nullable,
       CASE WHEN EXISTS (SELECT 1 FROM information_schema.table_constraints tc
                         JOIN information_schema.key_column_usage k ON k.constraint_schema = tc.constraint_schema AND k.constraint_name = tc.constraint_name
                         WHERE tc.table_schema = c.table_schema AND tc.table_name = c.table_name AND k.column_name = c.column_name
                           AND tc.constraint_type IN ('PRIMARY KEY', 'UNIQUE')) THEN 'YES' ELSE 'NO' END,
       CASE WHEN c.is_identity = 'YES' OR c.column_default LIKE 'nextval(%' THEN 'YES' ELSE 'NO' END
FROM information_schema.columns c
WHERE c.table_schema = '{TableSchema}'
  AND c.table_name = '{TableName}'
ORDER BY c.ordinal_position

-- Foreign key import (PostgreSQL): constraint, schema, table, column, quoted column, ordinal of the referencing side, then the same six of the referenced side; rows of one constraint together.
SELECT k1.constraint_name, k1.table_schema, k1.table_name, k1.column_name, '"' || k1.column_name || '"', k1.ordinal_position,
       k2.constraint_name, k2.table_schema, k2.table_name, k2.column_name, '"' || k2.column_name || '"', k2.ordinal_position
FROM information_schema.referential_constraints r
JOIN information_schema.key_column_usage k1 ON k1.constraint_schema = r.constraint_schema AND k1.constraint_name = r.constraint_name
JOIN information_schema.key_column_usage k2 ON k2.constraint_schema = r.unique_constraint_schema AND k2.constraint_name = r.unique_constraint_name
                                            AND k2.ordinal_position = k1.position_in_unique_constraint
ORDER BY k1.table_schema, k1.constraint_name, k1.ordinal_position

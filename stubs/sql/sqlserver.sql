-- Stand-in for SQL Server: the T-SQL types, functions and operators that the program's statements use
-- and PostgreSQL lacks. start.sh loads this into sbpreporting, voyager and moneygram; it can run again.

DO $$
BEGIN
    IF NOT EXISTS (SELECT 1 FROM pg_type WHERE typname = 'datetime') THEN
        CREATE DOMAIN datetime AS timestamp;
    END IF;
END
$$;

CREATE OR REPLACE FUNCTION isnull(anycompatible, anycompatible) RETURNS anycompatible
    AS 'SELECT coalesce($1, $2)' LANGUAGE sql IMMUTABLE;

-- CONVERT(DateTime, text[, 101]): DateStyle MDY reads MM/dd/yyyy, and yyyymmdd in any style.
CREATE OR REPLACE FUNCTION convert_datetime(text) RETURNS timestamp
    AS 'SELECT $1::timestamp' LANGUAGE sql STABLE;
CREATE OR REPLACE FUNCTION convert_datetime(text, integer) RETURNS timestamp
    AS 'SELECT $1::timestamp' LANGUAGE sql STABLE;

-- CONVERT(VARCHAR(n), text) cuts the text to n characters; CONVERT(VARCHAR(10), date, 101) is MM/dd/yyyy.
CREATE OR REPLACE FUNCTION convert_varchar(integer, text) RETURNS text
    AS 'SELECT left($2, $1)' LANGUAGE sql IMMUTABLE;
CREATE OR REPLACE FUNCTION convert_varchar(integer, timestamp, integer) RETURNS text
    AS 'SELECT left(to_char($2, ''MM/DD/YYYY''), $1)' LANGUAGE sql IMMUTABLE;

-- A text compared with an integer is converted to an integer, blank text being 0.
CREATE OR REPLACE FUNCTION text_equals_integer(text, integer) RETURNS boolean
    AS 'SELECT CASE WHEN trim($1) = '''' THEN 0 ELSE trim($1)::integer END = $2' LANGUAGE sql IMMUTABLE;

DO $$
BEGIN
    IF NOT EXISTS (SELECT 1 FROM pg_operator WHERE oprname = '+' AND oprleft = 'text'::regtype AND oprright = 'text'::regtype) THEN
        -- "+" joins text; a NULL side makes the whole NULL (CONCAT_NULL_YIELDS_NULL).
        CREATE OPERATOR + (LEFTARG = text, RIGHTARG = text, FUNCTION = textcat);
    END IF;
    IF NOT EXISTS (SELECT 1 FROM pg_operator WHERE oprname = '=' AND oprleft = 'text'::regtype AND oprright = 'integer'::regtype) THEN
        CREATE OPERATOR = (LEFTARG = text, RIGHTARG = integer, FUNCTION = text_equals_integer);
    END IF;
END
$$;

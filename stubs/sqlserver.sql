-- Stand-in for the SQL Server built-ins that the given SQL uses and PostgreSQL lacks.
-- Loaded by stubs/start-db.sh before db/schema.sql.
CREATE SCHEMA dbo;

-- SQL Server compares text without regard to case; db/schema.sql declares its text columns citext.
CREATE EXTENSION citext;

CREATE FUNCTION ISNULL(value anycompatible, replacement anycompatible) RETURNS anycompatible
    AS 'SELECT COALESCE(value, replacement)' LANGUAGE sql IMMUTABLE;

CREATE FUNCTION MONTH(value date) RETURNS integer
    AS 'SELECT EXTRACT(MONTH FROM value)::integer' LANGUAGE sql IMMUTABLE;

-- '+' between two texts joins them.
CREATE OPERATOR + (LEFTARG = text, RIGHTARG = text, FUNCTION = textcat);

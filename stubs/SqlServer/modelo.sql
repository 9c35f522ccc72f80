-- Stand-in for Microsoft SQL Server: what every catalogue's PostgreSQL database is made from.
-- Functions, operators and casts that give PostgreSQL the SQL Server behaviour the code relies on.
CREATE EXTENSION IF NOT EXISTS citext;

-- bit columns are boolean here; SQL Server takes 0 and 1 for them.
UPDATE pg_cast SET castcontext = 'i'
 WHERE castsource = 'integer'::regtype AND casttarget = 'boolean'::regtype;

-- + joins strings, as in SQL Server (NULL on any NULL operand).
CREATE OPERATOR + (LEFTARG = text, RIGHTARG = text, FUNCTION = textcat);
CREATE FUNCTION tds_concat(citext, citext) RETURNS text LANGUAGE sql IMMUTABLE STRICT AS $$ SELECT $1::text || $2::text $$;
CREATE OPERATOR + (LEFTARG = citext, RIGHTARG = citext, FUNCTION = tds_concat);

-- Text against numbers: SQL Server converts the text to the number.
CREATE FUNCTION tds_num(text) RETURNS numeric LANGUAGE sql IMMUTABLE AS
$$ SELECT CASE WHEN $1 ~ '^\s*[-+]?([0-9]+\.?[0-9]*|\.[0-9]+)\s*$' THEN trim($1)::numeric END $$;
DO $$
DECLARE op text; fn text; t text;
BEGIN
  FOREACH t IN ARRAY ARRAY['citext', 'text'] LOOP
    FOREACH op IN ARRAY ARRAY['=', '<>', '<', '>', '<=', '>='] LOOP
      fn := CASE op WHEN '=' THEN 'eq' WHEN '<>' THEN 'ne' WHEN '<' THEN 'lt' WHEN '>' THEN 'gt' WHEN '<=' THEN 'le' ELSE 'ge' END;
      EXECUTE format('CREATE FUNCTION tds_%s_%s_num(%s, numeric) RETURNS boolean LANGUAGE sql IMMUTABLE AS $f$ SELECT tds_num($1) %s $2 $f$', t, fn, t, op);
      EXECUTE format('CREATE FUNCTION tds_num_%s_%s(numeric, %s) RETURNS boolean LANGUAGE sql IMMUTABLE AS $f$ SELECT $1 %s tds_num($2) $f$', fn, t, t, op);
      EXECUTE format('CREATE OPERATOR %s (LEFTARG = %s, RIGHTARG = numeric, FUNCTION = tds_%s_%s_num)', op, t, t, fn);
      EXECUTE format('CREATE OPERATOR %s (LEFTARG = numeric, RIGHTARG = %s, FUNCTION = tds_num_%s_%s)', op, t, fn, t);
    END LOOP;
  END LOOP;
END $$;

-- datetime + n days, and datetime as a number of days since 1900-01-01.
CREATE FUNCTION tds_dt_mais(timestamp, numeric) RETURNS timestamp LANGUAGE sql IMMUTABLE AS $$ SELECT $1 + $2 * interval '1 day' $$;
CREATE FUNCTION tds_dt_menos(timestamp, numeric) RETURNS timestamp LANGUAGE sql IMMUTABLE AS $$ SELECT $1 - $2 * interval '1 day' $$;
CREATE OPERATOR + (LEFTARG = timestamp, RIGHTARG = numeric, FUNCTION = tds_dt_mais);
CREATE OPERATOR - (LEFTARG = timestamp, RIGHTARG = numeric, FUNCTION = tds_dt_menos);
CREATE FUNCTION tds_dt_float(timestamp) RETURNS double precision LANGUAGE sql IMMUTABLE AS
$$ SELECT extract(epoch FROM ($1 - timestamp '1900-01-01')) / 86400.0 $$;
CREATE FUNCTION tds_float_dt(double precision) RETURNS timestamp LANGUAGE sql IMMUTABLE AS
$$ SELECT timestamp '1900-01-01' + $1 * interval '1 day' $$;
CREATE CAST (timestamp AS double precision) WITH FUNCTION tds_dt_float(timestamp);
CREATE CAST (double precision AS timestamp) WITH FUNCTION tds_float_dt(double precision);

CREATE FUNCTION getdate() RETURNS timestamp LANGUAGE sql STABLE AS $$ SELECT localtimestamp(3) $$;
CREATE FUNCTION len(text) RETURNS integer LANGUAGE sql IMMUTABLE AS $$ SELECT length(rtrim($1)) $$;
CREATE FUNCTION charindex(text, text) RETURNS integer LANGUAGE sql IMMUTABLE AS $$ SELECT strpos($2, $1) $$;
CREATE FUNCTION replicate(text, integer) RETURNS text LANGUAGE sql IMMUTABLE AS $$ SELECT repeat($1, $2) $$;
CREATE FUNCTION isnumeric(text) RETURNS integer LANGUAGE sql IMMUTABLE AS
$$ SELECT CASE WHEN tds_num($1) IS NULL THEN 0 ELSE 1 END $$;
CREATE FUNCTION isnumeric(numeric) RETURNS integer LANGUAGE sql IMMUTABLE AS $$ SELECT CASE WHEN $1 IS NULL THEN 0 ELSE 1 END $$;
CREATE FUNCTION stuff(text, integer, integer, text) RETURNS text LANGUAGE sql IMMUTABLE AS
$$ SELECT overlay($1 placing $4 from $2 for $3) $$;
-- LIKE pattern of SQL Server ([...] classes, %, _) as a regular expression.
CREATE FUNCTION tds_like_regex(text) RETURNS text LANGUAGE sql IMMUTABLE AS
$$ SELECT '^' || replace(replace(regexp_replace($1, '([.+*?(){}|\\$])', '\\\1', 'g'), '%', '.*'), '_', '.') || '$' $$;
CREATE FUNCTION patindex(text, text) RETURNS integer LANGUAGE plpgsql IMMUTABLE AS $$
DECLARE i integer;
BEGIN
  IF $2 IS NULL THEN RETURN NULL; END IF;
  IF left($1, 1) <> '%' THEN
    RETURN CASE WHEN $2 ~ tds_like_regex($1) THEN 1 ELSE 0 END;
  END IF;
  FOR i IN 1..length($2) LOOP
    IF substr($2, i) ~ tds_like_regex(substr($1, 2)) THEN RETURN i; END IF;
  END LOOP;
  RETURN 0;
END $$;
CREATE FUNCTION year(timestamp) RETURNS integer LANGUAGE sql IMMUTABLE AS $$ SELECT extract(year FROM $1)::integer $$;
CREATE FUNCTION month(timestamp) RETURNS integer LANGUAGE sql IMMUTABLE AS $$ SELECT extract(month FROM $1)::integer $$;
CREATE FUNCTION day(timestamp) RETURNS integer LANGUAGE sql IMMUTABLE AS $$ SELECT extract(day FROM $1)::integer $$;
CREATE FUNCTION round(double precision, integer) RETURNS numeric LANGUAGE sql IMMUTABLE AS $$ SELECT round($1::numeric, $2) $$;

-- @@IDENTITY: the last identity value made in this session, NULL before any.
CREATE FUNCTION tds_identity() RETURNS numeric LANGUAGE plpgsql VOLATILE AS
$$ BEGIN RETURN lastval(); EXCEPTION WHEN others THEN RETURN NULL; END $$;

-- INFORMATION_SCHEMA.TABLES with SQL Server's schema name and case-insensitive names.
CREATE VIEW tds_tables AS
  SELECT table_catalog::citext AS TABLE_CATALOG,
         (CASE WHEN table_schema = 'public' THEN 'dbo' ELSE table_schema END)::citext AS TABLE_SCHEMA,
         table_name::citext AS TABLE_NAME,
         (CASE WHEN table_type = 'BASE TABLE' THEN 'BASE TABLE' ELSE 'VIEW' END)::citext AS TABLE_TYPE
    FROM information_schema.tables
   WHERE table_schema NOT IN ('pg_catalog', 'information_schema');

-- Arithmetic between text and numbers: SQL Server converts the text to the number.
DO $$
DECLARE op text; fn text; t text;
BEGIN
  FOREACH t IN ARRAY ARRAY['citext', 'text'] LOOP
    FOREACH op IN ARRAY ARRAY['+', '-', '*', '/'] LOOP
      fn := CASE op WHEN '+' THEN 'mais' WHEN '-' THEN 'menos' WHEN '*' THEN 'vezes' ELSE 'div' END;
      EXECUTE format('CREATE FUNCTION tds_%s_%s_num(%s, numeric) RETURNS numeric LANGUAGE sql IMMUTABLE AS $f$ SELECT tds_num($1) %s $2 $f$', t, fn, t, op);
      EXECUTE format('CREATE OPERATOR %s (LEFTARG = %s, RIGHTARG = numeric, FUNCTION = tds_%s_%s_num)', op, t, t, fn);
      IF op <> '+' THEN
        EXECUTE format('CREATE FUNCTION tds_num_%s_%s(numeric, %s) RETURNS numeric LANGUAGE sql IMMUTABLE AS $f$ SELECT $1 %s tds_num($2) $f$', fn, t, t, op);
        EXECUTE format('CREATE OPERATOR %s (LEFTARG = numeric, RIGHTARG = %s, FUNCTION = tds_num_%s_%s)', op, t, fn, t);
      END IF;
    END LOOP;
  END LOOP;
END $$;

-- CAST to a whole number as SQL Server does it: '' is 0 and decimals are cut, not rounded.
CREATE FUNCTION tds_trunc(text) RETURNS numeric LANGUAGE sql IMMUTABLE AS
$$ SELECT CASE WHEN trim($1) = '' THEN 0 ELSE trunc(trim($1)::numeric) END $$;
CREATE FUNCTION tds_trunc(numeric) RETURNS numeric LANGUAGE sql IMMUTABLE AS $$ SELECT trunc($1) $$;
CREATE FUNCTION tds_trunc(double precision) RETURNS numeric LANGUAGE sql IMMUTABLE AS $$ SELECT trunc($1::numeric) $$;
CREATE FUNCTION tds_trunc(boolean) RETURNS numeric LANGUAGE sql IMMUTABLE AS $$ SELECT CASE WHEN $1 THEN 1 ELSE 0 END $$;

-- Part of the SQL Server stand-in (see Program.cs): the T-SQL functions and operators that the project's SQL
-- calls, made in each PostgreSQL database on the stand-in's first connection to it.
create or replace function isnull(anycompatible, anycompatible) returns anycompatible
  language sql immutable as 'select coalesce($1, $2)';
-- ISNULL(int, '') is 0, as SQL Server turns '' into int.
create or replace function isnull(integer, text) returns integer language sql immutable as
  $$select case when $2 = '' then coalesce($1, 0) else coalesce($1, $2::integer) end$$;
create or replace function getdate() returns timestamp language sql stable as 'select localtimestamp';
create or replace function len(text) returns int language sql immutable as 'select length(rtrim($1))';
create or replace function charindex(text, text) returns int language sql immutable as 'select position($1 in $2)';
create or replace function charindex(text, text, int) returns int language sql immutable as
  'select case when position($1 in substr($2, greatest($3, 1))) = 0 then 0 else position($1 in substr($2, greatest($3, 1))) + greatest($3, 1) - 1 end';
create or replace function newid() returns uuid language sql volatile as 'select gen_random_uuid()';
create or replace function ltrim(uuid) returns text language sql immutable as 'select $1::text';
create or replace function db_name() returns text language sql stable as 'select current_database()::text';
create or replace function serverproperty(text) returns text language sql immutable as
  $$select case lower($1) when 'productversion' then '11.0.2100.60' when 'edition' then 'Express Edition' end$$;
create or replace function scope_identity() returns numeric language plpgsql volatile as
  $$begin return lastval(); exception when others then return null; end$$;
create or replace function dateadd(text, int, timestamp) returns timestamp language sql immutable as
  $$select $3 + $2 * case $1 when 'year' then interval '1 year' when 'yy' then interval '1 year'
    when 'month' then interval '1 month' when 'mm' then interval '1 month' when 'm' then interval '1 month'
    when 'week' then interval '1 week' when 'wk' then interval '1 week' when 'hour' then interval '1 hour' when 'hh' then interval '1 hour'
    when 'minute' then interval '1 minute' when 'mi' then interval '1 minute' when 'n' then interval '1 minute'
    when 'second' then interval '1 second' when 'ss' then interval '1 second' when 's' then interval '1 second'
    when 'millisecond' then interval '1 millisecond' when 'ms' then interval '1 millisecond' else interval '1 day' end$$;
create or replace function datediff(text, timestamp, timestamp) returns int language sql immutable as
  $$select case
    when $1 in ('year', 'yy') then extract(year from $3)::int - extract(year from $2)::int
    when $1 in ('month', 'mm', 'm') then (extract(year from $3)::int - extract(year from $2)::int) * 12 + extract(month from $3)::int - extract(month from $2)::int
    when $1 in ('hour', 'hh') then (extract(epoch from date_trunc('hour', $3) - date_trunc('hour', $2)) / 3600)::int
    when $1 in ('minute', 'mi', 'n') then (extract(epoch from date_trunc('minute', $3) - date_trunc('minute', $2)) / 60)::int
    when $1 in ('second', 'ss', 's') then extract(epoch from date_trunc('second', $3) - date_trunc('second', $2))::int
    else $3::date - $2::date end$$;
-- CONVERT(varchar(n), x, style): the date styles the project uses, any other value as its text.
create or replace function tsql_convert_str(v anyelement, style int) returns text language plpgsql stable as $$
begin
  if v is null then return null; end if;
  if pg_typeof(v) in ('timestamp'::regtype, 'timestamptz'::regtype, 'date'::regtype) then
    return to_char(v::timestamp, case style when 120 then 'YYYY-MM-DD HH24:MI:SS' when 20 then 'YYYY-MM-DD HH24:MI:SS'
      when 121 then 'YYYY-MM-DD HH24:MI:SS.MS' when 21 then 'YYYY-MM-DD HH24:MI:SS.MS' when 23 then 'YYYY-MM-DD'
      when 108 then 'HH24:MI:SS' when 8 then 'HH24:MI:SS' when 114 then 'HH24:MI:SS:MS' when 14 then 'HH24:MI:SS:MS'
      when 112 then 'YYYYMMDD' when 111 then 'YYYY/MM/DD' when 102 then 'YYYY.MM.DD' else 'Mon DD YYYY HH12:MIAM' end);
  end if;
  return v::text;
end$$;
create or replace function tsql_convert_str(text, int) returns text language sql immutable as 'select $1';
-- String + string.
do $$begin
  if not exists (select 1 from pg_operator where oprname = '+' and oprleft = 'text'::regtype and oprright = 'text'::regtype) then
    create operator + (leftarg = text, rightarg = text, function = textcat);
  end if;
end$$;

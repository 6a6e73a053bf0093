-- Stand-in for SQL Server: the two T-SQL built-ins that the queries use and PostgreSQL lacks.

-- isnull(value, replacement): the value unless it is null
create function isnull(anycompatible, anycompatible) returns anycompatible
    language sql immutable as 'select coalesce($1, $2)';

-- text + text joins the two, and gives null when either is null
create function textplus(text, text) returns text
    language sql immutable strict as 'select $1 || $2';
create operator + (leftarg = text, rightarg = text, function = textplus);

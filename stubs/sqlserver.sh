#!/usr/bin/env bash
# Stand-in for SQL Server: PostgreSQL on localhost:54320, reached through ODBC (driver PostgreSQL
# Unicode), with the company database modpoporupdt made from stubs/sqlserver.sql and sql/schema.sql.
# Installs what is missing and returns with the server running.
set -e
cd "$(dirname "$0")/.."
port=54320
data=${TMPDIR:-/tmp}/modpoporupdt-pg

if ! dpkg -s postgresql unixodbc odbc-postgresql >/dev/null 2>&1; then
    apt-get update
    DEBIAN_FRONTEND=noninteractive apt-get install -y postgresql unixodbc odbc-postgresql
fi
pg_isready -q -h localhost -p $port && exit 0
bin=$(ls -d /usr/lib/postgresql/*/bin | sort -V | tail -n 1)

# initdb refuses root, so the cluster is the postgres user's, in a folder of its own
rm -rf "$data"
mkdir -p "$data"
chown postgres "$data"
runuser -u postgres -- "$bin/initdb" -D "$data" -U postgres --auth=trust >/dev/null
runuser -u postgres -- "$bin/pg_ctl" -D "$data" -l "$data/log" -w start \
    -o "-p $port -k $data -c listen_addresses=localhost" >/dev/null
psql -q -h localhost -p $port -U postgres -c 'create database modpoporupdt'
psql -q -h localhost -p $port -U postgres -d modpoporupdt -v ON_ERROR_STOP=1 \
    -f stubs/sqlserver.sql -f sql/schema.sql

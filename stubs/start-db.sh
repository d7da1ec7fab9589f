#!/usr/bin/env bash
# Stand-in for the SQL Server that the library talks to: installs PostgreSQL from Debian's packages
# when it is missing, starts it on loopback, creates the database afresh and loads
# stubs/sqlserver.sql, then db/schema.sql. Run as root.
set -euo pipefail
cd "$(dirname "$0")/.."
if ! ls /usr/lib/postgresql/*/bin/postgres >/dev/null 2>&1; then
    apt-get update
    DEBIAN_FRONTEND=noninteractive apt-get install -y postgresql
fi
service postgresql start
for i in $(seq 30); do runuser -u postgres -- pg_isready -q && break; sleep 1; done
psql_as_postgres() { runuser -u postgres -- psql -q -v ON_ERROR_STOP=1 "$@"; }
psql_as_postgres -c "ALTER USER postgres PASSWORD 'postgres'"
psql_as_postgres -c "DROP DATABASE IF EXISTS dataaccess WITH (FORCE)" -c "CREATE DATABASE dataaccess"
psql_as_postgres -d dataaccess < stubs/sqlserver.sql
psql_as_postgres -d dataaccess < db/schema.sql

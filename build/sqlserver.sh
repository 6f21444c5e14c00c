#!/usr/bin/env bash
# Starts the SQL Server stand-in (stubs/SqlServer) in the foreground on 127.0.0.1:<port> with its data in <datafile>
# (SQLite). On a new or empty data file it first creates the schema from db/mivilio.sql.
# Usage: build/sqlserver.sh <datafile> <port> [schema.sql]
set -e
[ $# -ge 2 ] || { echo "usage: $0 <datafile> <port> [schema.sql]" >&2; exit 2; }
data=$(realpath -m "$1")
schema=$(realpath -m "${3:-$(dirname "$0")/../db/mivilio.sql}")
cd "$(dirname "$0")/.."
dll=stubs/SqlServer/bin/Release/net10.0/SqlServer.dll
[ -f "$dll" ] || dotnet build stubs/SqlServer/SqlServer.csproj -c Release -nologo -v q >&2
mkdir -p "$(dirname "$data")"
if [ -f "$schema" ]; then
	exec dotnet "$dll" "$data" "$2" "$schema"
fi
echo "sqlserver.sh: no schema at $schema, starting without one" >&2
exec dotnet "$dll" "$data" "$2"

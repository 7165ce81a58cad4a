#!/usr/bin/env bash
# Starts the example host with the stand-ins: builds, starts the stand-in web service with its sample data,
# creates the SQLite database from the schema if it is missing, and runs the host on standard input.
# usage: bash examples/start.sh < examples/commands.txt
set -e
cd "$(dirname "$0")/.."
export MONO_IOMAP=all
dotnet build NortaVia.slnx -nologo -v quiet >&2
mkdir -p examples/run/orders
[ -f examples/run/SolnoRen.db ] || sqlite3 examples/run/SolnoRen.db < src/SVData/DAL/Schema.sql
mono stubs/LionWebService/bin/Debug/net48/LionWebService.exe 127.0.0.1 8765 stubs/LionWebService/sample-data.xml &
trap 'kill $!' EXIT
for i in $(seq 50); do (exec 3<>/dev/tcp/127.0.0.1/8765) 2>/dev/null && break; sleep 0.2; done
mono examples/SolnoRenHost/bin/Debug/net48/SolnoRenHost.exe

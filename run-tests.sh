#!/usr/bin/env bash
# Builds everything, starts the services the tests need (each bound to 127.0.0.1), runs every test,
# and stops what it started, by PID. Exits with the test run's status.
set -u
cd "$(dirname "$0")"
export MONO_IOMAP=all
export SQLSERVER_PORT=${SQLSERVER_PORT:-14331}

dotnet build FleetTelematics.sln || exit 1

run=$(mktemp -d)
pids=()
stop() { for p in "${pids[@]}"; do kill "$p" 2>/dev/null; done; }
trap stop EXIT

mono stubs/SqlServer/bin/Debug/net48/SqlServerStandIn.exe --port "$SQLSERVER_PORT" --data "$run/sql" --scripts databases > "$run/sql.log" 2>&1 &
pids+=($!)
for _ in $(seq 120); do grep -q listening "$run/sql.log" && break; sleep 0.5; done
grep -q listening "$run/sql.log" || { cat "$run/sql.log"; exit 1; }

dotnet test FleetTelematics.sln --no-build

#!/usr/bin/env bash
# Builds everything and runs the tests under mono and Xvfb, with its own redis-server
# (and SQL Server stand-in) on loopback; stops what it started, by process id.
set -eu
cd "$(dirname "$0")"
export REDIS_PORT=${REDIS_PORT:-6390} SQL_PORT=${SQL_PORT:-14330} MONO_IOMAP=all
dotnet build SystemSettings.slnx -nologo -v q
redis-server --bind 127.0.0.1 --port "$REDIS_PORT" --save '' --appendonly no >/dev/null &
pids=$!
export SQL_DATA=$(mktemp -d)
"$(python3 -c 'import sys; print(sys.executable)')" stubs/sqlserver/sqlserver.py --port "$SQL_PORT" --data "$SQL_DATA" --seed &
pids="$pids $!"
trap 'kill $pids 2>/dev/null || true; rm -rf "$SQL_DATA"' EXIT
for i in $(seq 50); do redis-cli -p "$REDIS_PORT" ping >/dev/null 2>&1 && (exec 3<>/dev/tcp/127.0.0.1/$SQL_PORT) 2>/dev/null && break; sleep 0.2; done
grep -v '^#' stubs/redis/words.redis | redis-cli -p "$REDIS_PORT" >/dev/null
runner=$(dotnet nuget locals global-packages -l | sed 's/^global-packages: //')xunit.runner.console/2.9.3/tools/net48
xvfb-run -a mono "$runner/xunit.console.exe" tests/bin/Debug/net48/Tests.dll -noshadow "$@"

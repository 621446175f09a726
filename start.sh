#!/usr/bin/env bash
# Builds and starts SystemSettings under mono, with redis-server on 127.0.0.1:6379 (the words
# loaded into db 15), the seeded SQL Server stand-in (127.0.0.1\SQLEXPRESS, data in
# ${SQL_DATA:-/tmp/systemsettings-sql}) and the sign-in stand-in beside the program.
# Runs on $DISPLAY, or under xvfb-run when there is none. Stops what it started, by process id.
set -eu
cd "$(dirname "$0")"
export MONO_IOMAP=all SQL_DATA=${SQL_DATA:-/tmp/systemsettings-sql}
dotnet build SystemSettings.slnx -nologo -v q
out=SystemSettings/bin/Debug/net48
cp stubs/signin/bin/Debug/net48/SignInStandIn.dll stubs/signin/signin.txt "$out/"
redis-server --bind 127.0.0.1 --port 6379 --save '' --appendonly no >/dev/null &
pids=$!
"$(python3 -c 'import sys; print(sys.executable)')" stubs/sqlserver/sqlserver.py --port 14330 --data "$SQL_DATA" --seed &
pids="$pids $!"
trap 'kill $pids 2>/dev/null || true' EXIT
for i in $(seq 50); do redis-cli ping >/dev/null 2>&1 && (exec 3<>/dev/tcp/127.0.0.1/14330) 2>/dev/null && break; sleep 0.2; done
grep -v '^#' stubs/redis/words.redis | redis-cli >/dev/null
cd "$out"
if [ -n "${DISPLAY:-}" ]; then mono SystemSettings.exe; else xvfb-run -a mono SystemSettings.exe; fi

#!/bin/bash
# Builds and starts the SQL Server stand-in (see Program.cs) in the background, and waits until it listens.
# Usage: stubs/SqlServerStandIn/start.sh [port]   (default 1433; PostgreSQL settings from SQLSTANDIN_PG,
# default Host=127.0.0.1;Port=5432;Username=pos;Password=pos). Its process id goes to
# stubs/SqlServerStandIn/standin.pid and its output to stubs/SqlServerStandIn/standin.log.
# Stop it with: kill $(cat stubs/SqlServerStandIn/standin.pid)
set -e
dir=$(cd "$(dirname "$0")" && pwd)
port=${1:-1433}
if ! out=$(dotnet build "$dir/SqlServerStandIn.csproj" -c Release -o "$dir/bin/out" -nologo -v q 2>&1); then
  echo "$out" >&2
  exit 1
fi
nohup dotnet "$dir/bin/out/SqlServerStandIn.dll" "$port" >"$dir/standin.log" 2>&1 &
echo $! >"$dir/standin.pid"
for i in $(seq 1 60); do
  if (exec 3<>/dev/tcp/127.0.0.1/"$port") 2>/dev/null; then exit 0; fi
  sleep 0.5
done
echo "SQL Server stand-in did not start; see $dir/standin.log" >&2
exit 1

#!/usr/bin/env bash
# Builds and starts the cloud stand-in in the background on a port (default 8700) and waits until it answers.
set -euo pipefail
port=${1:-8700}
here=$(cd "$(dirname "$0")" && pwd)
dotnet build -c Release -v q -nologo "$here/CloudStandIn.csproj" > /dev/null
nohup dotnet "$here/bin/Release/net10.0/CloudStandIn.dll" "$port" > "${TMPDIR:-/tmp}/cloudstandin.log" 2>&1 &
echo $! > "${TMPDIR:-/tmp}/cloudstandin.pid"
for _ in $(seq 1 50); do
  curl -s -o /dev/null "http://127.0.0.1:$port/" && exit 0
  sleep 0.2
done
echo "cloud stand-in did not start" >&2; exit 1

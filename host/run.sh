#!/usr/bin/env bash
# Starts the stand-in game server on a free port and the host pointed at it; the game's own Debug output shows the run.
set -euo pipefail
cd "$(dirname "$0")/.."
dotnet build -v q -nologo stubs/GameServer/GameServer.csproj >/dev/null
dotnet build -v q -nologo host/Host.csproj >/dev/null
log=$(mktemp)
dotnet stubs/GameServer/bin/Debug/net10.0/GameServer.dll --port 0 --replies host/replies >"$log" &
server=$!
trap 'kill $server 2>/dev/null; rm -f "$log"' EXIT
until grep -q '^listening on ' "$log"; do sleep 0.2; done
url=$(sed -n 's/^listening on //p' "$log")
dotnet host/bin/Debug/net10.0/Host.dll --server "$url" "$@"

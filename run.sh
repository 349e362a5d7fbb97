#!/usr/bin/env bash
# Starts the game server's stand-in and the host; the host reads its commands from standard input,
# e.g. `echo screen | ./run.sh`. PORT (default 8085) and MERC_DATA (default ./data) may be set;
# `./run.sh nameless` starts the player without a name.
cd "$(dirname "$0")"
PORT="${PORT:-8085}"
dotnet build mercApp.sln -nologo -v q "-clp:ErrorsOnly;NoSummary" >&2 || exit 1
dotnet stubs/GameServer/bin/Debug/net10.0/GameServer.dll "$PORT" "$@" >&2 &
SERVER=$!
trap 'kill $SERVER 2>/dev/null' EXIT
for i in $(seq 100); do (echo > "/dev/tcp/127.0.0.1/$PORT") 2>/dev/null && break; sleep 0.2; done
MERC_SERVER_URL="http://127.0.0.1:$PORT/" MERC_DATA="${MERC_DATA:-./data}" dotnet host/bin/Debug/net10.0/Host.dll

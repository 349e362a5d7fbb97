#!/usr/bin/env bash
# Starts the game server's stand-in and the host; the host reads its commands from standard input,
# e.g. `echo screen | ./run.sh`. PORT (default 8085) and MERC_DATA (default ./data) may be set;
# `./run.sh nameless` starts the player without a name.
cd "$(dirname "$0")"
PORT="${PORT:-8085}"
dotnet build mercApp.sln -nologo -v q "-clp:ErrorsOnly;NoSummary" >&2 || exit 1
# The host starts once the server has said "listening on" (its log goes on to standard error).
LOG="$(mktemp -u)"
mkfifo "$LOG"
dotnet stubs/GameServer/bin/Debug/net10.0/GameServer.dll "$PORT" "$@" > "$LOG" &
SERVER=$!
trap 'kill $SERVER 2>/dev/null' EXIT
exec 3< "$LOG"
rm "$LOG"
until [[ $line == *"listening on"* ]]; do IFS= read -r line <&3 || exit 1; echo "$line" >&2; done
cat <&3 >&2 &
MERC_SERVER_URL="http://127.0.0.1:$PORT/" MERC_DATA="${MERC_DATA:-./data}" dotnet host/bin/Debug/net10.0/Host.dll

#!/usr/bin/env bash
# Builds everything, starts the server stand-in on localhost (port $PORT, default 5080) and the app in
# the Android host; options are handed on to the host (e.g. --cameras none).
set -e
cd "$(dirname "$0")"
dotnet build ClockInOut.sln -nologo -v q -clp:ErrorsOnly
export MONO_IOMAP=all
mono stubs/ClockInServer/bin/Debug/net48/ClockInServer.exe --port "${PORT:-5080}" --files server-files &
server=$!
trap 'kill $server' EXIT
sleep 1
mono stubs/AndroidHost/bin/Debug/net48/AndroidHost.exe --data device-data "$@"

#!/usr/bin/env bash
# Starts the tenant server stand-in on 127.0.0.1:5080 and the app on the device console.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build ValdeVo.sln -v q -nologo
dotnet stubs/TennantServer/bin/Debug/net10.0/TennantServer.dll --urls http://127.0.0.1:5080 &
server=$!
trap 'kill $server 2>/dev/null' EXIT
until (exec 3<>/dev/tcp/127.0.0.1/5080) 2>/dev/null; do sleep 0.2; done
dotnet run --project stubs/Device --no-build

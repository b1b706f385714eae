#!/usr/bin/env bash
# Builds NumberDrum, starts the leaderboard stand-in on 127.0.0.1 and the phone host with http_proxy
# pointing at it, and stops the server when the host ends. PORT picks the server's port.
set -eu
cd "$(dirname "$0")/.."
port=${PORT:-5080}
dotnet build stubs/LeaderBoardServer --nologo -v q
dotnet build stubs/PhoneHost --nologo -v q
dotnet stubs/LeaderBoardServer/bin/Debug/net10.0/LeaderBoardServer.dll --urls "http://127.0.0.1:$port" &
server=$!
trap 'kill $server' EXIT
for i in $(seq 50); do
    (echo > "/dev/tcp/127.0.0.1/$port") 2>/dev/null && break
    sleep 0.2
done
http_proxy="http://127.0.0.1:$port" dotnet stubs/PhoneHost/bin/Debug/net10.0/PhoneHost.dll

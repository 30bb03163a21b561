#!/usr/bin/env bash
# Builds, starts the server stand-in on a free port (its data in run/server), plays the app from the Login scene
# (its data in run/app) with the commands read from stdin, and stops the server on exit. Arguments go to Player.
set -e
cd "$(dirname "$0")"
dotnet build TileApp.slnx -v q -nologo >&2
port=8080
while (echo > /dev/tcp/127.0.0.1/$port) 2> /dev/null; do port=$((port + 1)); done
mkdir -p run
mono stubs/Server/bin/Debug/TileServer.exe --port $port --data run/server > run/server.log 2>&1 &
server=$!
trap 'kill $server 2> /dev/null' EXIT
until (echo > /dev/tcp/127.0.0.1/$port) 2> /dev/null; do kill -0 $server; sleep 0.2; done
mono Player/bin/Debug/Player.exe --data run/app --server http://127.0.0.1:$port/ "$@"

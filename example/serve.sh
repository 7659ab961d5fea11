#!/usr/bin/env bash
# Builds the control and serves this folder at http://127.0.0.1:8080/ with fastcgi-mono-server4 behind
# nginx, in the foreground until stopped; both servers end with it.
set -e
cd "$(dirname "$0")"
dotnet build ../src/MoverControl.csproj -o bin
cp ../src/bhMover_js.js .

fastcgi-mono-server4 /applications=/:"$PWD"/ /socket=tcp:127.0.0.1:9000 &
fastcgi=$!
nginx -p "$PWD"/ -c nginx.conf &
web=$!
trap 'kill $fastcgi $web 2>/dev/null' EXIT
trap exit INT TERM
wait

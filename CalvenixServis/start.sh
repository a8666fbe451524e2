#!/bin/bash
# Spusti back end: fastcgi-mono-server4 (127.0.0.1:9000) za nginx (http://127.0.0.1:8080/CalvenixServis.asmx).
set -euo pipefail
cd "$(dirname "$0")"
APP="$(pwd)"
if ! command -v fastcgi-mono-server4 >/dev/null || ! command -v nginx >/dev/null || ! command -v sqlite3 >/dev/null; then
    apt-get update && apt-get install -y mono-complete mono-fastcgi-server4 nginx-light sqlite3 libmono-sqlite4.0-cil
fi
[ -f bin/Calvenix.dll ] || dotnet build CalvenixServis.csproj
mkdir -p App_Data/nginx-tmp
[ -f App_Data/calvenix.db ] || sqlite3 App_Data/calvenix.db < schema.sql
export MONO_IOMAP=all
fastcgi-mono-server4 /applications=/:"$APP" /socket=tcp:127.0.0.1:9000 &
FASTCGI=$!
trap 'kill $FASTCGI' EXIT
nginx -c "$APP/nginx.conf" -p "$APP/"

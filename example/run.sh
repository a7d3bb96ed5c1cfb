#!/usr/bin/env bash
# Starts the site stand-in on loopback, runs the app on the stand-in phone against it, and stops the
# site after.
set -e
cd "$(dirname "$0")/.."
url="${EVLETIX_BASE_URL:-http://127.0.0.1:5080/}"
dotnet build stubs/Site/Site.csproj -v q -nologo >/dev/null
dotnet stubs/Site/bin/Debug/net10.0/Site.dll "$url" >/dev/null &
site=$!
trap 'kill $site' EXIT
hostport="${url#*://}"; hostport="${hostport%%/*}"
for i in $(seq 50); do (exec 3<>"/dev/tcp/${hostport%:*}/${hostport##*:}") 2>/dev/null && break; sleep 0.2; done
EVLETIX_BASE_URL="$url" dotnet run --project example

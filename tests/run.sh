#!/usr/bin/env bash
# Builds the solution and runs the tests against a fresh database (db/setup.sh) and the stand-in
# attachment file server (stubs/FileServer), which is stopped afterwards.
set -euo pipefail
root=$(cd "$(dirname "$0")/.." && pwd)
cd "$root"
bash db/setup.sh
dotnet build ZenneLix.sln --nologo -v q -clp:ErrorsOnly
store=$(mktemp -d)
dotnet stubs/FileServer/bin/Debug/net10.0/FileServer.dll src/config/conn_server.txt "$store" >/tmp/fileserver.log 2>&1 &
server=$!
trap 'kill $server 2>/dev/null; rm -rf "$store"' EXIT
for _ in $(seq 60); do
    grep -q "Now listening" /tmp/fileserver.log && break
    sleep 0.5
done
dotnet test tests/ZenneLix.Tests --no-build --nologo | tee /tmp/tests.log
passed=$(grep -oE 'Passed: +[0-9]+' /tmp/tests.log | grep -oE '[0-9]+$')
failed=$(grep -oE 'Failed: +[0-9]+' /tmp/tests.log | grep -oE '[0-9]+$')
echo "tests: $passed passed, $failed failed"

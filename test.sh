#!/usr/bin/env bash
# Builds everything and runs all tests: the data classes' tests, each on a fresh database, and the
# site's tests against a fresh copy of the site started on 127.0.0.1 (port TEST_PORT, default 8090).
set -e
cd "$(dirname "$0")"
dotnet build tests/MeltaRo.Tests/MeltaRo.Tests.csproj -nologo -v q
export MELTARO_SITE=$(mktemp -d)/site
cp -r src/MeltaRo/WebUI "$MELTARO_SITE"
rm -f "$MELTARO_SITE"/App_Data/*.db* "$MELTARO_SITE"/App_Data/allpages.txt
PORT=${TEST_PORT:-8090}
SITE=$MELTARO_SITE PORT=$PORT setsid bash start.sh > "$MELTARO_SITE.log" 2>&1 &
trap 'kill -- -$! 2>/dev/null || true' EXIT
export MELTARO_URL=http://127.0.0.1:$PORT
for i in $(seq 60); do curl -s -o /dev/null "$MELTARO_URL/Admin/Login.aspx" && break; sleep 1; done
runner=$(dotnet nuget locals global-packages --list | sed 's/^[^:]*: *//')/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe
mono "$runner" tests/MeltaRo.Tests/bin/Debug/net48/MeltaRo.Tests.dll

#!/usr/bin/env bash
# Builds the solution, starts the SQL Server stand-in on a fresh data file, runs the tests under Mono
# and prints "N passed, N failed". Exits non-zero when the build or a test fails.
set -u
cd "$(dirname "$0")/.."
root=$(pwd)

dotnet build mivilio.CRM.slnx -c Release -nologo -v q 2>&1 | grep -E "error|Build succeeded|FAILED" | sort -u
[ ${PIPESTATUS[0]} -eq 0 ] || { echo "0 passed, 0 failed (build failed)"; exit 1; }

pids=""
cleanup() { [ -n "$pids" ] && kill $pids 2>/dev/null; }
trap cleanup EXIT
if [ -x build/sqlserver.sh ]; then
	rm -f "$root"/build/out/test.db*
	build/sqlserver.sh "$root/build/out/test.db" 14330 & pids="$pids $!"
	for i in $(seq 1 60); do (exec 3<>/dev/tcp/127.0.0.1/14330) 2>/dev/null && break; sleep 1; done
fi

runner=$(ls ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe)
mkdir -p build/out
passed=0; failed=0
for dll in tests/*/bin/Release/net48/*.Tests.dll; do
	mono "$runner" "$dll" -nologo -noshadow -xml build/out/$(basename "$dll").xml | grep -vE "^\s*(Discover|Start|Finish)"
	p=$(grep -o 'passed="[0-9]*"' build/out/$(basename "$dll").xml | head -1 | tr -dc 0-9)
	f=$(grep -o 'failed="[0-9]*"' build/out/$(basename "$dll").xml | head -1 | tr -dc 0-9)
	e=$(grep -o 'errors="[0-9]*"' build/out/$(basename "$dll").xml | head -1 | tr -dc 0-9)
	passed=$((passed + ${p:-0})); failed=$((failed + ${f:-1} + ${e:-0}))
done
echo "$passed passed, $failed failed"
[ $failed -eq 0 ]

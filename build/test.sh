#!/usr/bin/env bash
# Builds the solution, starts the SQL Server stand-in on a fresh data file, runs the tests under Mono
# and prints "N passed, N failed". Exits non-zero when the build or a test fails.
set -u
cd "$(dirname "$0")/.."
root=$(pwd)

dotnet build mivilio.CRM.slnx -c Release -nologo -v q 2>&1 | grep -E "error|Build succeeded|FAILED" | sort -u
[ ${PIPESTATUS[0]} -eq 0 ] || { echo "0 passed, 0 failed (build failed)"; exit 1; }

# The native stand-ins (see build/start.sh) into site/bin, so that the test copy of the site carries them
gcc -shared -fPIC -O2 -o site/bin/libkernel32.so stubs/Kernel32/kernel32.c &&
	gcc -shared -fPIC -O2 -o site/bin/libtextdriver.so stubs/TextDriver/textdriver.c stubs/Kernel32/kernel32.c ||
	{ echo "0 passed, 0 failed (gcc failed)"; exit 1; }

pids=""
webtest=$root/build/out/site-test
cleanup() {
	[ -n "$pids" ] && kill $pids 2>/dev/null
	[ -d "$webtest" ] && CRM_SITE=$webtest CRM_RUN=$root/build/out/run-test build/start.sh stop >/dev/null
}
trap cleanup EXIT
if [ -x build/sqlserver.sh ]; then
	rm -f "$root"/build/out/test.db*
	port=${SQLPORT:-14330}
	sed -i "s/127.0.0.1,[0-9]*;/127.0.0.1,$port;/" tests/*/bin/Release/net48/*.Tests.dll.config
	build/sqlserver.sh "$root/build/out/test.db" $port & pids="$pids $!"
	for i in $(seq 1 60); do (exec 3<>/dev/tcp/127.0.0.1/$port) 2>/dev/null && break; sleep 1; done
fi

# Web tests: a copy of the site with the test-only LicenceModule (tests/mivilio.CRM.Web.Tests), on its own database and ports
if [ -f tests/mivilio.CRM.Web.Tests/bin/Release/net48/mivilio.CRM.Web.Tests.dll ]; then
	rm -rf "$webtest" "$root"/build/out/webtest.db*
	mkdir -p build/out && cp -r site "$webtest"
	cp tests/mivilio.CRM.Web.Tests/bin/Release/net48/mivilio.CRM.Web.Tests.dll "$webtest/bin/"
	sed -i -e "s/127.0.0.1,[0-9]*;/127.0.0.1,${WEB_SQLPORT:-14331};/" -e 's|<system.web>|<system.web><httpModules><add name="TestLicence" type="mivilio.CRM.Web.Tests.LicenceModule, mivilio.CRM.Web.Tests" /></httpModules>|' "$webtest/web.config"
	export CRM_TEST_URL=http://127.0.0.1:${WEB_PORT:-8089} CRM_TEST_SITE=$webtest
	CRM_SITE=$webtest CRM_RUN=$root/build/out/run-test CRM_DB_FILE=$root/build/out/webtest.db CRM_PORT=${WEB_PORT:-8089} \
		CRM_FCGI_PORT=${WEB_FCGI_PORT:-9089} setsid build/start.sh > build/out/site-test.log 2>&1 &
	for i in $(seq 1 120); do grep -q "^mivilio CRM:" build/out/site-test.log && break; sleep 1; done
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

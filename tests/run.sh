#!/usr/bin/env bash
# Builds the program, the tests and the README's example, then runs every test under mono (the form
# tests on xvfb-run's display).
set -euo pipefail
cd "$(dirname "$0")/.."

dotnet build tests/Tests.csproj -nologo -v q
dotnet build examples/DataLibrary/DataLibrary.csproj -nologo -v q
stubs/ldap/start.sh
trap stubs/ldap/stop.sh EXIT
export MONO_IOMAP=all
runner="${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
set +e
xvfb-run -a mono "$runner" tests/bin/Debug/net48/Tests.dll -noshadow -parallel none | tee /tmp/xunit.out
status=${PIPESTATUS[0]}
set -e
# 最終行に件数を出す
sed -n 's/.*Total: \([0-9]*\), Errors: \([0-9]*\), Failed: \([0-9]*\).*/\1 \2 \3/p' /tmp/xunit.out |
    awk '{ print $1 - $2 - $3 " passed, " $2 + $3 " failed" }'
exit $status

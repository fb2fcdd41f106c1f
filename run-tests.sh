#!/usr/bin/env bash
# Builds everything (HelpSystem.slnx) and runs the net48 tests under Mono with the xunit console
# runner; the last line says "N passed, N failed". Exits non-zero when the build or a test fails.
set -eo pipefail
cd "$(dirname "$0")"
if ! command -v mono >/dev/null; then
  apt-get update && DEBIAN_FRONTEND=noninteractive apt-get install -y mono-complete
fi
dotnet build HelpSystem.slnx
runner="${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
results=tests/bin/results.xml
rm -f "$results"
status=0
mono "$runner" tests/bin/Debug/net48/HelpSystem.Tests.dll -xml "$results" || status=$?
passed=$(grep -o ' passed="[0-9]*"' "$results" 2>/dev/null | head -1 | tr -dc 0-9)
failed=$(grep -o ' failed="[0-9]*"' "$results" 2>/dev/null | head -1 | tr -dc 0-9)
echo "${passed:-0} passed, ${failed:-0} failed"
[ -n "$passed" ] || status=1
exit $status

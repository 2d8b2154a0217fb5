#!/usr/bin/env bash
# Builds the whole solution and runs the tests under Mono (see README.md).
set -euo pipefail
cd "$(dirname "$0")"
export MONO_IOMAP=all
dotnet build galrarix.sln -c Release -nologo -v q
# PrinceXML where the REST ConvertToPDF route looks for it (README, stubs/Prince), before any service starts.
install -D bin/Release/prince.exe /Prince/Engine/bin/prince.exe
runner=$(ls -d "${NUGET_PACKAGES:-$HOME/.nuget/packages}"/xunit.runner.console/2.9.3/tools/net472/xunit.console.exe)
set +e
xvfb-run -a mono "$runner" tests/bin/Release/galrarix.Tests.dll -noappdomain -parallel none | tee /tmp/galrarix-tests.log
rc=${PIPESTATUS[0]}
set -e
# The plain closing line: N passed, N failed.
sed -n 's/.*Total: \([0-9]*\), Errors: \([0-9]*\), Failed: \([0-9]*\), Skipped: \([0-9]*\).*/\1 \2 \3 \4/p' /tmp/galrarix-tests.log |
  awk '{ printf "%d passed, %d failed, %d skipped\n", $1 - $2 - $3 - $4, $2 + $3, $4 }'
exit $rc

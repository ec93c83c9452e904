#!/usr/bin/env bash
# Builds EDoc, starts it (with the test copy of the web root) on a fresh database and runs the tests against it.
set -euo pipefail
cd "$(dirname "$0")"
FRESH_DB=1 bash start.sh --test-copy
status=0
dotnet test tests/EDoc.Tests/EDoc.Tests.csproj --nologo -v q --logger "console;verbosity=normal" | tee .data/logs/tests.log || status=$?
passed=$(grep -oP '^\s+Passed:\s+\K\d+' .data/logs/tests.log | tail -1 || true)
failed=$(grep -oP '^\s+Failed:\s+\K\d+' .data/logs/tests.log | tail -1 || true)
echo "${passed:-0} passed, ${failed:-0} failed"
exit $status

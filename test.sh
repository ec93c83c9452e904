#!/usr/bin/env bash
# Builds EDoc, starts it (with the test copy of the web root) on a fresh database and runs the tests against it.
set -euo pipefail
cd "$(dirname "$0")"
FRESH_DB=1 bash start.sh --test-copy
dotnet test tests/EDoc.Tests/EDoc.Tests.csproj --nologo -v q --logger "console;verbosity=normal"

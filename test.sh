#!/usr/bin/env bash
# Builds EDoc, starts it with the tests' copy of the web root on a fresh database and runs the tests against it.
set -euo pipefail
cd "$(dirname "$0")"
# The copy (README: the expiry check), served at 8081: the pages under edoc.master name basic.master;
# all else links to src/EDoc, whose bin/ and node_modules/ start.sh builds.
copy=$PWD/.data/testroot
rm -rf "$copy" && mkdir -p "$copy/edoc"
for f in $(ls src/EDoc | grep -vx edoc) bin node_modules app_data; do ln -sfn "$PWD/src/EDoc/$f" "$copy/$f"; done
ln -s "$PWD"/src/EDoc/edoc/* "$copy/edoc/"
for page in default docs MyDoc picgallery; do
  rm "$copy/edoc/$page.aspx" && sed 's/edoc\.master/basic.master/' "src/EDoc/edoc/$page.aspx" > "$copy/edoc/$page.aspx"
done
FRESH_DB=1 bash start.sh "$copy"
status=0
dotnet test tests/EDoc.Tests/EDoc.Tests.csproj --nologo -v q --logger "console;verbosity=normal" | tee .data/logs/tests.log || status=$?
passed=$(grep -oP '^\s+Passed:\s+\K\d+' .data/logs/tests.log | tail -1 || true)
failed=$(grep -oP '^\s+Failed:\s+\K\d+' .data/logs/tests.log | tail -1 || true)
echo "${passed:-0} passed, ${failed:-0} failed"
exit $status

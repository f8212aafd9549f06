#!/usr/bin/env bash
# Builds everything (native stand-ins and BeldeVia.sln) and runs all tests on Mono.
set -euo pipefail
cd "$(dirname "$0")"
export MONO_IOMAP=all
export S3RVER_BIN=${S3RVER_BIN:-/opt/s3rver/node_modules/.bin/s3rver}
for mk in stubs/*/Makefile; do [ -f "$mk" ] && make -s -C "$(dirname "$mk")"; done
# Without a set path 002 loads its default Linux engine name (the IsLinux branch of LibraryPath in Local/Library.cs):
# the stand-in answers under that name too (git-ignored), found through LD_LIBRARY_PATH=stubs/engine.
engine=$(awk '/static String LibraryPath/{p=1} p&&/IsLinux/{l=1} l&&/return "/{split($0,a,"\"");print a[2];exit}' 002_BeldeVia/src/Local/Library.cs | grep .)
ln -sf libvengine.so "stubs/engine/$engine"
dotnet build BeldeVia.sln -v:q -nologo
log=$(mktemp)
status=0
# A test host that Mono aborts (seen once in a full run, never on a rerun) runs once more; a failed test does not.
for t in tests/*/*.Tests.csproj; do
  dotnet test "$t" --no-build -nologo 2>&1 | tee "$log.1" ||
    { grep -q 'Test Run Aborted' "$log.1" && dotnet test "$t" --no-build -nologo 2>&1 | tee "$log.1"; } || status=1
  cat "$log.1" >> "$log"
done
passed=$(grep -oE 'Passed: +[0-9]+' "$log" | awk '{s+=$2} END {print s+0}')
failed=$(grep -oE 'Failed: +[0-9]+' "$log" | awk '{s+=$2} END {print s+0}')
echo "tests: $passed passed, $failed failed"
exit $status

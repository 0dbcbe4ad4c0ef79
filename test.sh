#!/usr/bin/env bash
# Builds and runs all tests: starts the local MariaDB (db.sh), points ALSA at a null device, runs
# dotnet test and prints "N passed, F failed, S skipped"; ends with dotnet's exit code.
set -uo pipefail
cd "$(dirname "$0")"
./db.sh || exit 1
export ALSA_CONFIG_PATH="$PWD/alsa-null.conf"
rm -rf /tmp/privotor-tests-* && mkdir -p /tmp/privotor-tests-home
log=$(mktemp)
dotnet test Privotor.slnx 2>&1 | tee "$log"
rc=${PIPESTATUS[0]}
summary=$(grep -E '(Passed|Failed)!' "$log" | tail -1)
num() { echo "$summary" | sed -nE "s/.*$1: *([0-9]+).*/\1/p"; }
echo "$(num Passed) passed, $(num Failed) failed, $(num Skipped) skipped"
rm -f "$log"
exit "$rc"

#!/usr/bin/env bash
# The test command: starts the throwaway MariaDB (./db.sh), runs the tests, stops the server.
set -u
cd "$(dirname "$0")"
./db.sh start || exit 1
dotnet test tests/Model.Tests
result=$?
./db.sh stop
exit $result

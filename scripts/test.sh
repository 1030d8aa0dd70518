#!/usr/bin/env bash
# Prepares a new machine and the database, starts the PWMS stand-in, builds and runs the tests, then stops the stand-in.
source "$(dirname "${BASH_SOURCE[0]}")/prepare.sh"
start_pwms
trap 'kill $pwms_pid' EXIT
dotnet test "$root/tests"

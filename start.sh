#!/usr/bin/env bash
# Starts the plug-in as its host does: the example program runs the import or the export command
# on its stand-in project. Usage: bash start.sh import|export
set -u
cd "$(dirname "$0")"
dotnet build example/Example.csproj -nologo -v q >/dev/null || exit 1
export MONO_IOMAP=all
run=""; [ -n "${DISPLAY:-}" ] || run="xvfb-run -a"
exec $run mono example/bin/Debug/net48/Example.exe "$@"

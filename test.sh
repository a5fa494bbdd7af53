#!/usr/bin/env bash
# Builds everything and runs the tests with xunit's console runner under Mono and Xvfb.
# Installs Debian's mono-devel, xvfb and xauth when missing. Ends with "N passed, N failed".
set -u
cd "$(dirname "$0")"
if ! dpkg -s mono-devel xvfb xauth >/dev/null 2>&1; then
  sudo=""; [ "$(id -u)" = 0 ] || sudo=sudo
  $sudo apt-get update -qq && DEBIAN_FRONTEND=noninteractive $sudo apt-get install -y -qq mono-devel xvfb xauth >/dev/null || exit 1
fi
dotnet build tests/Tests.csproj -nologo -v q || exit 1
packages=$(dotnet nuget locals global-packages -l | sed 's/^global-packages: //')
results=tests/bin/results.xml
rm -f "$results"
MONO_IOMAP=all xvfb-run -a mono "$packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" \
  tests/bin/Debug/net48/Tests.dll -noshadow -parallel none -xml "$results"
count() { grep -o "<assembly [^>]* $1=\"[0-9]*\"" "$results" | grep -o "$1=\"[0-9]*\"" | grep -o '[0-9]*'; }
[ -f "$results" ] || { echo "0 passed, 1 failed"; exit 1; }
passed=$(count passed); failed=$(count failed)
echo "$passed passed, $failed failed"
[ "$failed" = 0 ] && [ "$passed" -gt 0 ]

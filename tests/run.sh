#!/usr/bin/env bash
# Builds everything and runs every test: xunit's net48 console runner under mono, inside
# xvfb-run, with HOME and TMPDIR in a fresh temporary folder.
set -euo pipefail
cd "$(dirname "$0")/.."
dotnet build tests/Tests.csproj -c Release -nologo -v q
runner="$(ls -d "${NUGET_PACKAGES:-$HOME/.nuget/packages}"/xunit.runner.console/2.9.3/tools/net48)/xunit.console.exe"
tmp="$(mktemp -d)"
trap 'rm -rf "$tmp"' EXIT
mkdir -p "$tmp/tmp"
HOME="$tmp" TMPDIR="$tmp/tmp" xvfb-run -a -s "-screen 0 1280x1024x24" \
  mono "$runner" tests/bin/Release/net48/Tests.dll -noappdomain -parallel none "$@"

#!/usr/bin/env bash
# Builds the solution and runs the xunit tests under Mono (windows under Xvfb).
set -euo pipefail
cd "$(dirname "$0")"
export MONO_IOMAP=all
# bin/ holds native stand-ins (ole32 for OPCEnum) that Mono looks up on the library path.
export LD_LIBRARY_PATH="$PWD/bin${LD_LIBRARY_PATH:+:$LD_LIBRARY_PATH}"
# New AppDomains (the report renderer's) get the runner's base folder under Mono; the program's is bin/.
export MONO_PATH="$PWD/bin"
# Mono's shared generic code crashes natively (SIGSEGV in a generic constructor) once enough test AppDomains have
# come and gone; without generic sharing the whole run passes.
export MONO_ENV_OPTIONS="${MONO_ENV_OPTIONS:+$MONO_ENV_OPTIONS }-O=-gshared"
dotnet build Ralvatix.sln -nologo -v:q
packages="$(dotnet nuget locals global-packages --list | sed 's/^global-packages: //')"
runner="${packages%/}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
set +e
# 019's web-service scripts take framework folders from Microsoft.Build.Utilities.Core, which finds MSBuild here
# (set after the build: dotnet's own MSBuild would read it too).
export MSBUILD_EXE_PATH=/usr/lib/mono/xbuild/14.0/bin/xbuild.exe
# Mono's file dialogs keep their last folder in $HOME/.mono/mwf_config; when it no longer exists (the bin/ of an
# earlier clone), the AppDomain of a test whose file dialog opened cannot be unloaded and the runtime aborts: the
# tests get a home of their own.
export HOME="$(mktemp -d)"
# Each AppDomain that opens a window keeps its own X connection until the process ends: Xvfb's default 256
# clients run out before the whole run does.
xvfb-run -a -s "-screen 0 1280x1024x24 -maxclients 2048" mono "$runner" bin/Ralvatix.Tests.dll -noshadow -parallel none | tee TestResults.log
status=${PIPESTATUS[0]}
set -e
summary=$(grep -E "Total: [0-9]+, Errors: [0-9]+, Failed: [0-9]+" TestResults.log | tail -1 || true)
rm -f TestResults.log
if [ -n "$summary" ]; then
  total=$(sed -E 's/.*Total: ([0-9]+).*/\1/' <<<"$summary")
  failed=$(sed -E 's/.*Failed: ([0-9]+).*/\1/' <<<"$summary")
  skipped=$(sed -E 's/.*Skipped: ([0-9]+).*/\1/' <<<"$summary")
  echo "$((total - failed - skipped)) passed, $failed failed, $skipped skipped"
fi
exit "$status"

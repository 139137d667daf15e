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
# Each AppDomain that opens a window keeps its own X connection until the process ends: Xvfb's default 256
# clients run out before the whole run does.
run() {
  xvfb-run -a -s "-screen 0 1280x1024x24 -maxclients 2048" mono "$runner" bin/Ralvatix.Tests.dll -noshadow -parallel none "$@" | tee -a TestResults.log
  return "${PIPESTATUS[0]}"
}
# Mono's runtime aborts (an SGen assertion in the collection of an AppDomain being unloaded) when the reports plug-in's
# tests follow the SQL connector's in one process, whatever the GC mode: those tests run in runner processes of their own.
separate=(Ralvatix.Tests.ObjectModelSQLConnector Ralvatix.Tests.ObjectModelReports)
rm -f TestResults.log
status=0
exclude=()
for name in "${separate[@]}"; do
  exclude+=(-nonamespace "$name")
done
run "${exclude[@]}" || status=$?
for name in "${separate[@]}"; do
  run -namespace "$name" || status=$?
done
set -e
total=0; failed=0; skipped=0
while read -r summary; do
  total=$((total + $(sed -E 's/.*Total: ([0-9]+).*/\1/' <<<"$summary")))
  failed=$((failed + $(sed -E 's/.*Failed: ([0-9]+).*/\1/' <<<"$summary")))
  skipped=$((skipped + $(sed -E 's/.*Skipped: ([0-9]+).*/\1/' <<<"$summary")))
done < <(grep -E "Total: [0-9]+, Errors: [0-9]+, Failed: [0-9]+" TestResults.log || true)
rm -f TestResults.log
echo "$((total - failed - skipped)) passed, $failed failed, $skipped skipped"
exit "$status"

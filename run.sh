#!/usr/bin/env bash
# ./run.sh test  builds the program and its tests and runs the tests under Xvfb.
# ./run.sh start builds the program and starts it, on $DISPLAY or, where there is none, under Xvfb.
# Both run on the stand-ins in stubs/, each with a state folder of its own, .state/test or .state/start:
# Mono's registry (MONO_REGISTRY_PATH) and the stand-ins' logs, rules and install folders (CWS_STUBS_STATE).
set -euo pipefail
cd "$(dirname "$0")"
export CWS_STUBS_STATE="$PWD/.state/$1"
export MONO_REGISTRY_PATH="$CWS_STUBS_STATE/registry"
export PATH="$PWD/stubs:$PATH"
export LD_LIBRARY_PATH="$PWD/stubs${LD_LIBRARY_PATH:+:$LD_LIBRARY_PATH}"
mkdir -p "$MONO_REGISTRY_PATH"
gcc -shared -fPIC -o stubs/libuser32.so stubs/user32.c
case "$1" in
  test)
    xvfb-run -a dotnet test ;;
  start)
    dotnet build src/CWSInstaller
    if [ -n "${DISPLAY:-}" ]; then
      mono src/CWSInstaller/bin/Debug/net48/CWSInstaller.exe
    else
      xvfb-run -a mono src/CWSInstaller/bin/Debug/net48/CWSInstaller.exe
    fi ;;
esac

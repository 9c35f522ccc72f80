#!/bin/bash
# Builds everything, starts the stand-ins (stubs/iniciar.sh) and runs all tests on Mono under Xvfb.
set -euo pipefail
cd "$(dirname "$0")"
bash stubs/iniciar.sh
export LANG=pt_BR.UTF-8 MONO_IOMAP=all DOTNET_CLI_UI_LANGUAGE=en DOTNET_CLI_TELEMETRY_OPTOUT=1
xvfb-run -a dotnet test tests/pluginv3.Tests.csproj "$@"

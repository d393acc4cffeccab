#!/usr/bin/env bash
# Compila a solução e roda todos os testes (xunit 2.9.3 sob o Mono).
set -euo pipefail
cd "$(dirname "$0")/.."
bash scripts/servicos.sh
dotnet build ServidorBusNet.sln
mono "${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net472/xunit.console.exe" \
    tests/bin/Debug/net48/ServidorBusNet.Tests.dll -noshadow

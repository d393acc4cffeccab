#!/usr/bin/env bash
# Compila e inicia o ServidorBusNet nesta máquina; Ctrl+C ou SIGTERM o param.
set -euo pipefail
cd "$(dirname "$0")/.."
bash scripts/servicos.sh
dotnet build 006_ServidorBusNet/ServidorBusNet.csproj
cd 006_ServidorBusNet/bin/Debug/net48
exec mono ServidorBusNet.exe

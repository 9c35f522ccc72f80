#!/bin/bash
# Runs the example on Mono: starts the stand-ins, builds, and runs it in run/exemplo with the
# README's settings (config.txt 0, C:/Shop8/ArqID.txt pointing at the SQL Server stand-in).
set -euo pipefail
cd "$(dirname "$0")/.."
bash stubs/iniciar.sh >/dev/null
dotnet build -v q -nologo examples/Transferencia/Transferencia.csproj >/dev/null
mkdir -p run/exemplo/C:/Shop8
printf '0\n' > run/exemplo/config.txt
printf '127.0.0.1,%s\nsa\nsenha\n' "${SQLSTUB_PORTA:-14330}" | tee run/exemplo/ArqID.txt > run/exemplo/C:/Shop8/ArqID.txt
cd run/exemplo
LANG=pt_BR.UTF-8 MONO_IOMAP=all xvfb-run -a mono ../../examples/Transferencia/bin/Debug/net48/Transferencia.exe ../../db/schema.sql

#!/bin/bash
# Starts the stand-ins the tests and the example use, on this machine only:
#   PostgreSQL (Debian's cluster 15/main), and two SQL Server stand-ins (stubs/SqlServer) on
#   127.0.0.1:${SQLSTUB_PORTA:-14330} (prefix s1) and 127.0.0.1:${SQLSTUB_PORTA2:-14331} (prefix s2, the second server);
#   the tax authority's NF-e web services (stubs/Sefaz) on https://127.0.0.1:${SEFAZ_PORTA:-14443}, with
#   the test certificates of stubs/Sefaz/certificados.sh;
#   CUPS with a printer named PDF (Debian's cups-pdf) that stands in for the branch's receipt printer
#   and writes each job as a PDF file in $HOME/PDF.
set -e
cd "$(dirname "$0")"
PORTA=${SQLSTUB_PORTA:-14330}
PORTA2=${SQLSTUB_PORTA2:-14331}
PGSENHA=${PGSENHA:-postgres}
pg_ctlcluster 15 main start 2>/dev/null || true
for i in $(seq 1 30); do pg_isready -q -h 127.0.0.1 && break; sleep 1; done
su postgres -c "psql -qc \"ALTER USER postgres PASSWORD '$PGSENHA'\"" >/dev/null
dotnet build -v q -nologo SqlServer/SqlServerStub.csproj -o SqlServer/out -clp:ErrorsOnly -clp:NoSummary
mkdir -p ../run
for par in "$PORTA s1" "$PORTA2 s2"; do
  set -- $par
  if ! (exec 3<>/dev/tcp/127.0.0.1/$1) 2>/dev/null; then
    nohup dotnet SqlServer/out/SqlServerStub.dll --porta $1 --prefixo $2 \
      --pg "Host=127.0.0.1;Username=postgres;Password=$PGSENHA" > ../run/sqlstub-$2.log 2>&1 &
    for i in $(seq 1 60); do (exec 3<>/dev/tcp/127.0.0.1/$1) 2>/dev/null && break; sleep 0.5; done
  fi
done
SEFAZ=${SEFAZ_PORTA:-14443}
bash Sefaz/certificados.sh
if ! (exec 3<>/dev/tcp/127.0.0.1/$SEFAZ) 2>/dev/null; then
  dotnet build -v q -nologo Sefaz/Sefaz.csproj -o Sefaz/out -clp:ErrorsOnly -clp:NoSummary
  nohup dotnet Sefaz/out/Sefaz.dll --porta $SEFAZ --cert ../run/certs/servidor.pfx --senha sefaz > ../run/sefaz.log 2>&1 &
  for i in $(seq 1 60); do (exec 3<>/dev/tcp/127.0.0.1/$SEFAZ) 2>/dev/null && break; sleep 0.5; done
fi
if ! lpstat -r 2>/dev/null | grep -q 'is running'; then
  (cupsd >/dev/null 2>&1 || true)
  for i in $(seq 1 30); do lpstat -r 2>/dev/null | grep -q 'is running' && break; sleep 0.5; done
fi
if ! lpstat -p PDF >/dev/null 2>&1; then
  lpadmin -p PDF -E -v cups-pdf:/ -m lsb/usr/cups-pdf/CUPS-PDF_opt.ppd 2>/dev/null
  cupsenable PDF; cupsaccept PDF
fi
echo "stand-ins up: SQL Server on 127.0.0.1:$PORTA and 127.0.0.1:$PORTA2, SEFAZ on https://127.0.0.1:$SEFAZ, printer PDF"

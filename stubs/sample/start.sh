#!/bin/bash
# Stand-in start of FAIA Maker: lays the sample out in a work folder (default /tmp/faia-sample)
# from src/schema.sql and starts the program through the SQLite stand-in.
#   bash stubs/sample/start.sh 1|2 [/CODEDOS=...] [/OPTLANG=...] [other keys]
set -e
here="$(cd "$(dirname "$0")" && pwd)"
type="${1:-1}"; shift || true
work="${FAIA_WORK:-/tmp/faia-sample}"
bin="$here/../bin/Debug/net48"
dotnet build -v q "$here/../FAIAStart.csproj" > /dev/null
rm -rf "$work"; mkdir -p "$work/commun/DEMO1" "$work/commun/DEMO2" "$work/sql" "$work/analyse" "$work/export"
cd "$work"
touch analyse/commun.wdd analyse/donnees.wdd
cp "$here/FAIAExtractor.ini" "$bin/"
schema="$here/../../src/schema.sql"
sqlite3 commun/donnees.db ".read $schema" "INSERT INTO DOSSIERS VALUES ('DEMO1', 'DEMO1'), ('DEMO2', 'DEMO2')"
sqlite3 sql/COMMUN.db ".read $schema" "INSERT INTO DOSSIERS VALUES ('DEMO1', 'FAIA_DEMO1'), ('DEMO2', 'FAIA_DEMO2')"
for dossier in DEMO1 DEMO2; do
  sqlite3 "commun/$dossier/donnees.db" ".read $schema" ".read $here/${dossier,,}.sql"
  cp "commun/$dossier/donnees.db" "sql/FAIA_$dossier.db"
done
export FAIA_SQLSERVER_DIR="$work/sql" MONO_IOMAP=all
exec mono "$bin/FAIAStart.exe" "/INIPATH=$here/typebd$type.ini" /COMMUSR=sa /DATAUSR=sa "$@"

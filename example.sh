#!/usr/bin/env bash
# Starts the example host (example/, assembly Privotor.UI) against the local MariaDB: db.sh loads
# the schema anew, example/admin.sql adds the first admin user (admin / admin123), then the example
# signs in with the given user and password.
set -euo pipefail
cd "$(dirname "$0")"
./db.sh >/dev/null
mariadb --socket=/tmp/privotor-mariadb/mysqld.sock -uroot privotor < example/admin.sql
dotnet build example/Privotor.UI.csproj -v q -nologo >/dev/null
cd example/bin/Debug/net48
ALSA_CONFIG_PATH="$OLDPWD/alsa-null.conf" mono Privotor.UI.exe "${1:-admin}" "${2:-admin123}"

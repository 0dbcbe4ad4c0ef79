#!/usr/bin/env bash
# Starts a private MariaDB for the tests and the example on 127.0.0.1:3307 (datadir in a temp
# folder) if it is not running, then creates the privotor database anew and loads the schema.
set -euo pipefail
root=$(cd "$(dirname "$0")" && pwd)
dir=${PRIVOTOR_DB_DIR:-/tmp/privotor-mariadb}
sock=$dir/mysqld.sock
if ! mariadb-admin --socket="$sock" -uroot ping >/dev/null 2>&1; then
  rm -rf "$dir"
  mkdir -p "$dir/data"
  mariadb-install-db --no-defaults --datadir="$dir/data" --user="$(whoami)" >"$dir/install.log" 2>&1
  setsid mariadbd --no-defaults --datadir="$dir/data" --socket="$sock" --pid-file="$dir/mysqld.pid" \
    --port=3307 --bind-address=127.0.0.1 --user="$(whoami)" --lower-case-table-names=1 \
    --sql-mode=NO_ENGINE_SUBSTITUTION --explicit-defaults-for-timestamp=0 \
    --log-bin-trust-function-creators=1 >"$dir/mysqld.log" 2>&1 < /dev/null &
  for _ in $(seq 60); do
    mariadb-admin --socket="$sock" -uroot ping >/dev/null 2>&1 && break
    sleep 1
  done
fi
mariadb --socket="$sock" -uroot <<'SQL'
DROP DATABASE IF EXISTS privotor;
CREATE DATABASE privotor CHARACTER SET utf8mb4;
CREATE USER IF NOT EXISTS 'privotor'@'localhost' IDENTIFIED BY 'privotor';
CREATE USER IF NOT EXISTS 'privotor'@'127.0.0.1' IDENTIFIED BY 'privotor';
GRANT ALL ON privotor.* TO 'privotor'@'localhost';
GRANT ALL ON privotor.* TO 'privotor'@'127.0.0.1';
SQL
mariadb --socket="$sock" -uroot privotor < "$root/Privotor.Data/sql/privotor.sql"
echo "MariaDB ready on 127.0.0.1:3307, database privotor"

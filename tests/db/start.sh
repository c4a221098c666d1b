#!/bin/bash
# Starts a local MariaDB for the database tests (DatabaseTests.cs) and registers its ODBC driver with unixODBC.
# Idempotent; run as root on Debian. The tests read BOARD_TEST_DB_* (defaults below = what this script creates).
set -euo pipefail
export DEBIAN_FRONTEND=noninteractive
DB="${BOARD_TEST_DB_NAME:-boardtest}"
USR="${BOARD_TEST_DB_USER:-boardtest}"
PWD_="${BOARD_TEST_DB_PASSWORD:-boardtest}"
DRIVER="${BOARD_TEST_DB_DRIVER:-MariaDB ODBC 3.1 Driver}"

missing=()
for p in mariadb-server unixodbc odbc-mariadb; do
  dpkg-query -W -f='${Status}' "$p" 2>/dev/null | grep -q "ok installed" || missing+=("$p")
done
if [ ${#missing[@]} -gt 0 ]; then
  apt-get update -q
  apt-get install -y -q "${missing[@]}"
fi

# Register the driver under the name the tests use, if the package did not.
if ! odbcinst -q -d -n "$DRIVER" >/dev/null 2>&1; then
  lib="$(dpkg -L odbc-mariadb | grep -m1 '/libmaodbc\.so$')"
  printf '[%s]\nDescription=MariaDB Connector/ODBC\nDriver=%s\n' "$DRIVER" "$lib" > /tmp/board-odbc-driver.ini
  odbcinst -i -d -f /tmp/board-odbc-driver.ini
fi

if ! mariadb-admin ping >/dev/null 2>&1; then
  mkdir -p /run/mysqld && chown mysql:mysql /run/mysqld
  (setsid mariadbd-safe --user=mysql --bind-address=127.0.0.1 >/dev/null 2>&1 &)
  for i in $(seq 1 60); do
    mariadb-admin ping >/dev/null 2>&1 && break
    sleep 1
  done
fi
mariadb-admin ping

mariadb <<SQL
CREATE DATABASE IF NOT EXISTS \`$DB\`;
CREATE USER IF NOT EXISTS '$USR'@'localhost' IDENTIFIED BY '$PWD_';
CREATE USER IF NOT EXISTS '$USR'@'127.0.0.1' IDENTIFIED BY '$PWD_';
GRANT ALL PRIVILEGES ON \`$DB\`.* TO '$USR'@'localhost';
GRANT ALL PRIVILEGES ON \`$DB\`.* TO '$USR'@'127.0.0.1';
FLUSH PRIVILEGES;
SQL

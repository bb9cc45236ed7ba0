#!/usr/bin/env bash
# Installs MariaDB (the tracing database's MySQL server) where it is missing, starts it, and creates
# the database and user that the tests and the example reach through TRACINGDB_CONNECTION's default.
# Runs as root.
set -euo pipefail
if ! command -v mariadbd >/dev/null && [ ! -x /usr/sbin/mariadbd ]; then
  apt-get update -qq
  DEBIAN_FRONTEND=noninteractive apt-get install -y -qq mariadb-server >/dev/null
fi
service mariadb start
mariadb <<'SQL'
CREATE DATABASE IF NOT EXISTS tracing;
CREATE USER IF NOT EXISTS 'tracing'@'localhost' IDENTIFIED BY 'tracing';
GRANT ALL ON tracing.* TO 'tracing'@'localhost';
SQL

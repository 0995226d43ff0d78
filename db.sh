#!/usr/bin/env bash
# Starts or stops the throwaway MariaDB that the tests and the example use: 127.0.0.1 port 3307,
# database "model" with user "model" (password "model"), tables from src/Schema.sql. Installs
# Debian's mono-devel and mariadb-server first when they are missing. The server checks grouping
# strictly (ONLY_FULL_GROUP_BY), as MySQL does by default.
# Usage: ./db.sh start | stop
set -euo pipefail
cd "$(dirname "$0")"
DATA="${TMPDIR:-/tmp}/model-mariadb"
SOCKET="$DATA/mariadb.sock"

install_missing() {
    local packages=() package
    for package in mono-devel mariadb-server; do
        [ "$(dpkg-query -W -f='${db:Status-Status}' "$package" 2>/dev/null)" = installed ] || packages+=("$package")
    done
    if [ ${#packages[@]} -gt 0 ]; then
        apt-get update
        DEBIAN_FRONTEND=noninteractive apt-get install -y "${packages[@]}"
    fi
}

stop() {
    local pid
    pid=$(cat "$DATA/mariadb.pid" 2>/dev/null) || return 0
    kill "$pid" 2>/dev/null || true
    while kill -0 "$pid" 2>/dev/null; do sleep 0.2; done
}

start() {
    install_missing
    stop
    rm -rf "$DATA"
    mkdir -p "$DATA"
    mariadb-install-db --no-defaults --user=root --datadir="$DATA/data" >"$DATA/install.log" 2>&1
    mariadbd --no-defaults --user=root --datadir="$DATA/data" --socket="$SOCKET" \
        --pid-file="$DATA/mariadb.pid" --bind-address=127.0.0.1 --port=3307 \
        --lower-case-table-names=1 --character-set-server=utf8mb4 \
        --sql-mode=ONLY_FULL_GROUP_BY,STRICT_TRANS_TABLES,ERROR_FOR_DIVISION_BY_ZERO,NO_AUTO_CREATE_USER,NO_ENGINE_SUBSTITUTION >"$DATA/server.log" 2>&1 &
    for _ in $(seq 60); do
        mariadb-admin --no-defaults --socket="$SOCKET" -uroot ping >/dev/null 2>&1 && break
        sleep 1
    done
    mariadb --no-defaults --socket="$SOCKET" -uroot <<'SQL'
CREATE DATABASE model;
CREATE USER 'model'@'localhost' IDENTIFIED BY 'model';
CREATE USER 'model'@'%' IDENTIFIED BY 'model';
GRANT ALL ON model.* TO 'model'@'localhost';
GRANT ALL ON model.* TO 'model'@'%';
SQL
    mariadb --no-defaults --socket="$SOCKET" -uroot model <src/Schema.sql
    echo "MariaDB is running on 127.0.0.1:3307 (data in $DATA)"
}

case "${1:-}" in
    start) start ;;
    stop) stop ;;
    *) echo "usage: $0 start|stop" >&2; exit 2 ;;
esac

#!/usr/bin/env bash
# Builds the solution and runs every test. It starts what the tests need and stops it afterwards:
# a MariaDB server of its own on loopback (data folder, user and database of its own; the tests read
# its connection string from EVLEREN_MYSQL) and, through xvfb-run, a display for the dialogs.
# WindowsUserHelper's test needs a local account whose name starts with "IUS": one is added (no
# home) where there is none, which needs root.
set -euo pipefail
cd "$(dirname "$0")/.."
grep -q '^IUS' /etc/passwd || useradd -M -s /usr/sbin/nologin IUSR_EVLEREN
dotnet build EvleRen.sln

work=$(mktemp -d)
port=$(python3 -c 'import socket; s = socket.socket(); s.bind(("127.0.0.1", 0)); print(s.getsockname()[1])')
mariadb-install-db --no-defaults --user=root --datadir="$work/data" --auth-root-authentication-method=socket > "$work/install.log"
mariadbd --no-defaults --user=root --datadir="$work/data" --socket="$work/mysqld.sock" --pid-file="$work/mysqld.pid" \
    --character-set-server=utf8mb4 --bind-address=127.0.0.1 --port="$port" > "$work/mysqld.log" 2>&1 &
server=$!
trap 'kill $server 2>/dev/null; wait $server 2>/dev/null; rm -rf "$work"' EXIT
for i in $(seq 60); do
    mariadb-admin --socket="$work/mysqld.sock" ping > /dev/null 2>&1 && break
    sleep 1
done
mariadb --socket="$work/mysqld.sock" -e "CREATE DATABASE evleren CHARACTER SET utf8mb4; CREATE USER 'evleren'@'127.0.0.1' IDENTIFIED BY 'evleren-test'; GRANT ALL ON evleren.* TO 'evleren'@'127.0.0.1';"
export EVLEREN_MYSQL="Server=127.0.0.1;Port=$port;Database=evleren;User Id=evleren;Password=evleren-test"

xvfb-run -a dotnet test tests/EvleRen.Tests.csproj --no-build "$@"

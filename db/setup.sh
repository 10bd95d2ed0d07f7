#!/usr/bin/env bash
# Creates the database and user named in src/config/conn_server.txt (server, port, database, user,
# password) on this machine's MariaDB, starting mariadbd first where none runs, then loads the SQL
# files of db/ in order. The database is made anew: what it held is dropped.
set -euo pipefail
here=$(cd "$(dirname "$0")" && pwd)
mapfile -t conf < <(tr -d '\r' < "$here/../src/config/conn_server.txt")
host=${conf[0]} port=${conf[1]} db=${conf[2]} user=${conf[3]} pass=${conf[4]}

if ! mariadb-admin ping --silent >/dev/null 2>&1; then
    mkdir -p /run/mysqld && chown mysql:mysql /run/mysqld
    [ -d /var/lib/mysql/mysql ] || mariadb-install-db --user=mysql >/dev/null
    mariadbd --user=mysql --port="$port" >/tmp/mariadbd.log 2>&1 &
    for _ in $(seq 60); do
        mariadb-admin ping --silent >/dev/null 2>&1 && break
        sleep 1
    done
fi

mariadb -u root <<SQL
DROP DATABASE IF EXISTS \`$db\`;
CREATE DATABASE \`$db\` CHARACTER SET utf8mb4 COLLATE utf8mb4_general_ci;
CREATE USER IF NOT EXISTS '$user'@'localhost' IDENTIFIED BY '$pass';
CREATE USER IF NOT EXISTS '$user'@'%' IDENTIFIED BY '$pass';
GRANT ALL ON \`$db\`.* TO '$user'@'localhost', '$user'@'%';
SQL

for sql in "$here"/*.sql; do
    mariadb -h "$host" -P "$port" -u "$user" -p"$pass" "$db" < "$sql"
done
echo "database $db ready on $host:$port"

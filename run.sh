#!/usr/bin/env bash
# VELDEVIA on loopback: ./run.sh start | test | stop
#   start  builds, makes the database from src/App_Data/veldevia.sql when there is none, starts MariaDB,
#          the SQL Server stand-in, the SMTP server, Mono's FastCGI server and nginx, prints the site's URL
#   test   the same with a fresh database, runs the tests, stops everything
#   stop   stops what start started
set -eu
cd "$(dirname "$(readlink -f "$0")")"
top=$PWD run=$PWD/.run port=${PORT:-8080}
export VELDEVIA_URL=http://127.0.0.1:$port/ VELDEVIA_MAIL=$run/mail

stop() {
    for f in "$run"/*.pid; do
        [ -f "$f" ] || continue
        pid=$(cat "$f"); rm -f "$f"
        kill "$pid" 2> /dev/null && while kill -0 "$pid" 2> /dev/null; do sleep 0.2; done || true
    done
}

wait_port() { for _ in $(seq 60); do (echo > /dev/tcp/127.0.0.1/$1) 2>/dev/null && return; sleep 1; done; echo "port $1 not up" >&2; exit 1; }

start() {
    stop
    dotnet build src/VELDEVIA.csproj -v q -nologo
    dotnet build stubs/TdsServer/TdsServer.csproj -c Release -v q -nologo
    mkdir -p "$run/tmp"
    new=
    if [ ! -d "$run/db" ]; then
        mariadb-install-db --user=root --datadir="$run/db" --auth-root-authentication-method=normal > "$run/db-install.log"
        new=1
    fi
    mariadbd --user=root --datadir="$run/db" --port=3307 --bind-address=127.0.0.1 --socket="$run/mysql.sock" \
        --pid-file="$run/mariadb.pid" > "$run/mariadb.log" 2>&1 &
    wait_port 3307
    if [ -n "$new" ]; then
        mariadb -u root -S "$run/mysql.sock" -e "CREATE DATABASE veldevia"
        mariadb -u root -S "$run/mysql.sock" veldevia < src/App_Data/veldevia.sql
    fi
    dotnet stubs/TdsServer/bin/Release/net10.0/TdsServer.dll 1433 \
        "Server=127.0.0.1;Port=3307;User ID=root;Database=veldevia" > "$run/tds.log" 2>&1 &
    echo $! > "$run/tds.pid"
    /usr/bin/python3 -m aiosmtpd -n -l 127.0.0.1:2525 -c aiosmtpd.handlers.Mailbox "$run/mail" > "$run/smtp.log" 2>&1 &
    echo $! > "$run/smtp.pid"
    fastcgi-mono-server4 /applications=/:"$top/src" /socket=tcp:127.0.0.1:9000 \
        /logfile="$run/fastcgi.log" > "$run/mono.log" 2>&1 &
    echo $! > "$run/mono.pid"
    sed -e "s|@ROOT@|$top/src|; s|@RUN@|$run|g; s|@PORT@|$port|" conf/nginx.conf > "$run/nginx.conf"
    nginx -c "$run/nginx.conf"
    wait_port 1433; wait_port 2525; wait_port 9000; wait_port "$port"
    echo "VELDEVIA is running at $VELDEVIA_URL (mails land in $run/mail)"
}

case "${1:-}" in
    start) start ;;
    stop) stop ;;
    test)
        stop; rm -rf "$run/db" "$run/mail"
        start
        trap stop EXIT
        dotnet test tests/VELDEVIA.Tests/VELDEVIA.Tests.csproj ;;
    *) echo "usage: $0 start|test|stop" >&2; exit 2 ;;
esac

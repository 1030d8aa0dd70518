#!/usr/bin/env bash
# Installs what is missing (mono-complete, postgresql and any Debian packages named as arguments),
# starts PostgreSQL on 127.0.0.1, creates the solranex database afresh and loads the schema.
# Sourced by test.sh and serve.sh; it also defines start_pwms, which starts the PWMS stand-in.
set -euo pipefail
root=$(cd "$(dirname "${BASH_SOURCE[0]}")/.." && pwd)
missing=()
for package in mono-complete postgresql "$@"; do
    dpkg -s "$package" >/dev/null 2>&1 || missing+=("$package")
done
if [ ${#missing[@]} -gt 0 ]; then
    apt-get update -qq
    DEBIAN_FRONTEND=noninteractive apt-get install -y -qq "${missing[@]}" >/dev/null
fi
pg_version=$(ls /usr/lib/postgresql | sort -n | tail -1)
pg_lsclusters -h | grep -q "^$pg_version main" || pg_createcluster "$pg_version" main >/dev/null
echo "listen_addresses = '127.0.0.1'" > "/etc/postgresql/$pg_version/main/conf.d/solranex.conf"
pg_ctlcluster "$pg_version" main restart
as_postgres() { runuser -u postgres -- psql -q -v ON_ERROR_STOP=1 "$@"; }
as_postgres -c "DROP DATABASE IF EXISTS solranex" -c "DROP ROLE IF EXISTS solranex" \
    -c "CREATE ROLE solranex LOGIN PASSWORD 'solranex'" -c "CREATE DATABASE solranex OWNER solranex"
PGPASSWORD=solranex psql -q -v ON_ERROR_STOP=1 -h 127.0.0.1 -U solranex -d solranex -f "$root/src/DBHelper/schema.sql"

start_pwms() {
    dotnet build "$root/stubs/PWMS" -o "$root/stubs/PWMS/bin/run" -v q -nologo >/dev/null
    mono "$root/stubs/PWMS/bin/run/PwmsStandIn.exe" 8091 pwms-shared-secret &
    pwms_pid=$!
    for _ in $(seq 50); do
        (exec 3<>/dev/tcp/127.0.0.1/8091) 2>/dev/null && return
        sleep 0.2
    done
    echo "PWMS stand-in did not start" >&2
    return 1
}

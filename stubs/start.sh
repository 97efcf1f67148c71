#!/usr/bin/env bash
# Starts the stand-ins for the program's database servers, none of which can be had here:
# PostgreSQL 15 does their SQL work, one database per server database (sbpreporting, voyager,
# moneygram, hqdb), and the SQL Server stand-in (stubs/SqlServer, built first) listens on 1433 and
# 2433. Run as root; running it again leaves one of each.
set -euo pipefail
here="$(cd "$(dirname "$0")" && pwd)"
root="$(dirname "$here")"

# The program's server names point at this machine.
grep -q 'sqlserver.example' /etc/hosts || echo '127.0.0.1 sqlserver.example dbserver.example oracledb.example' >> /etc/hosts

# PostgreSQL: trust logins from 127.0.0.1, Debian's cluster on 127.0.0.1:5432.
# The program keeps its connections open for its lifetime, so a test run leaves many behind.
hba=/etc/postgresql/15/main/pg_hba.conf
grep -q '^host all all 127.0.0.1/32 trust' "$hba" || sed -i '1i host all all 127.0.0.1/32 trust' "$hba"
conf=/etc/postgresql/15/main/conf.d/stand-ins.conf
[ -f "$conf" ] || { echo "max_connections = 500" > "$conf"; pg_ctlcluster 15 main stop 2> /dev/null || true; }
if pg_lsclusters -h | grep -q '^15 *main .*online'; then
    pg_ctlcluster 15 main reload
else
    pg_ctlcluster 15 main start
fi

export PGOPTIONS='-c client_min_messages=warning'
pg() { psql -h 127.0.0.1 -U postgres -v ON_ERROR_STOP=1 -q "$@"; }
for db in sbpreporting voyager moneygram hqdb; do
    [ "$(pg -d postgres -tAc "SELECT 1 FROM pg_database WHERE datname = '$db'")" = 1 ] || pg -d postgres -c "CREATE DATABASE $db"
    pg -d postgres -c "ALTER DATABASE $db SET DateStyle = 'ISO, MDY'"
done
for db in sbpreporting voyager moneygram; do
    pg -d "$db" -f "$here/sql/sqlserver.sql"
done
pg -d voyager -f "$here/sql/voyager.sql"
pg -d moneygram -f "$here/sql/moneygram.sql"
pg -d hqdb -f "$here/sql/hqdb.sql"
[ -n "$(pg -d sbpreporting -tAc "SELECT to_regclass('dailytransaction')")" ] || pg -d sbpreporting -f "$root/src/SBPReporting.sql"

# The SQL Server stand-in, in the background.
exe="$here/SqlServer/bin/Debug/net48/SqlServer.exe"
[ -f "$exe" ] || { echo "Build first: dotnet build SBPReporting.slnx" >&2; exit 1; }
pkill -f 'mono .*SqlServer\.exe' || true
while pgrep -f 'mono .*SqlServer\.exe' > /dev/null; do sleep 0.1; done
setsid nohup mono "$exe" > /tmp/sqlserver-stand-in.log 2>&1 < /dev/null &
for _ in $(seq 300); do
    if (: > /dev/tcp/127.0.0.1/1433) 2> /dev/null && (: > /dev/tcp/127.0.0.1/2433) 2> /dev/null; then
        echo "Stand-ins running: PostgreSQL on 127.0.0.1:5432, SQL Server stand-in on 1433 and 2433."
        exit 0
    fi
    sleep 0.1
done
echo "The SQL Server stand-in did not start; see /tmp/sqlserver-stand-in.log" >&2
exit 1

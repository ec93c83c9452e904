#!/usr/bin/env bash
# Builds EDoc and brings it up on 127.0.0.1 only: PostgreSQL, the SQL Server stand-in (stubs/SqlServer),
# fastcgi-mono-server4 and nginx, serving the site at http://127.0.0.1:8080/.
# Each further web root given as an argument is served too, at 8081, 8082, ... (test.sh gives the tests' copy).
# FRESH_DB=1 starts on an empty database.
set -euo pipefail
cd "$(dirname "$0")"
ROOT=$PWD
DATA=$ROOT/.data
PG_PORT=${PG_PORT:-5433}
SQL_PORT=${SQL_PORT:-14330}
PG_BIN=$(ls -d /usr/lib/postgresql/*/bin | sort -V | tail -1)
# PostgreSQL runs as the postgres user, which may not reach this checkout: its data folder lies in /var/tmp.
PG_DATA=${PG_DATA:-/var/tmp/edoc-pg-$(echo "$ROOT" | md5sum | cut -c1-8)}
mkdir -p "$DATA/logs" "$DATA/nginx"

echo "== build"
dotnet build src/EDoc.csproj -nologo -v q
dotnet build stubs/SqlServer/SqlServer.csproj -nologo -v q -o "$DATA/sqlserver"
# Mono's file names are case-sensitive and the code reads ~/app_data/...
ln -sfn App_Data src/EDoc/app_data
[ -d src/EDoc/node_modules/layui-layer ] || npm install --prefix src/EDoc --no-audit --no-fund --loglevel=error

echo "== stop what an earlier start left running"
[ -f "$DATA/nginx/nginx.pid" ] && nginx -c "$DATA/nginx/nginx.conf" -s stop 2>/dev/null || true
pkill -f "fastcgi-mono-server4.exe.*$DATA" 2>/dev/null || true
pkill -f "fastcgi-mono-server4.exe.*$ROOT/src/EDoc" 2>/dev/null || true
pkill -f "$DATA/sqlserver/SqlServer.dll" 2>/dev/null || true
sleep 1

wait_port() { for _ in $(seq 1 120); do (exec 3<>"/dev/tcp/127.0.0.1/$1") 2>/dev/null && return 0; sleep 0.5; done; echo "port $1 did not open"; return 1; }

echo "== PostgreSQL on 127.0.0.1:$PG_PORT"
if [ ! -f "$PG_DATA/PG_VERSION" ]; then
  mkdir -p "$PG_DATA" && chown postgres "$PG_DATA" && chmod 700 "$PG_DATA"
  runuser -u postgres -- "$PG_BIN/initdb" -D "$PG_DATA" -A trust -U postgres -E UTF8 >/dev/null
fi
if ! runuser -u postgres -- "$PG_BIN/pg_ctl" -D "$PG_DATA" status >/dev/null 2>&1; then
  runuser -u postgres -- "$PG_BIN/pg_ctl" -D "$PG_DATA" -l "$PG_DATA/postgres.log" -w \
    -o "-c listen_addresses=127.0.0.1 -p $PG_PORT -c unix_socket_directories=''" start >/dev/null
fi
[ "${FRESH_DB:-}" = 1 ] && psql -h 127.0.0.1 -p "$PG_PORT" -U postgres -qc "drop database if exists edoc"
psql -h 127.0.0.1 -p "$PG_PORT" -U postgres -tAc "select 1 from pg_database where datname='edoc'" | grep -q 1 ||
  psql -h 127.0.0.1 -p "$PG_PORT" -U postgres -qc "create database edoc"

echo "== SQL Server stand-in on 127.0.0.1:$SQL_PORT"
nohup dotnet "$DATA/sqlserver/SqlServer.dll" --port "$SQL_PORT" --schema src/EDoc/App_Data/edoc.sql \
  --pg "Host=127.0.0.1;Port=$PG_PORT;Username=postgres;Database=edoc" > "$DATA/logs/sqlserver.log" 2>&1 &
wait_port "$SQL_PORT"

sites=("$ROOT/src/EDoc 8080 9000")
for webroot in "$@"; do sites+=("$(realpath "$webroot") $((8080 + ${#sites[@]})) $((9000 + ${#sites[@]}))"); done

echo "== fastcgi-mono-server4 and nginx"
servers=""
for site in "${sites[@]}"; do
  read -r webroot http fcgi <<< "$site"
  MONO_IOMAP=all nohup fastcgi-mono-server4 /applications=/:"$webroot" /socket=tcp:127.0.0.1:"$fcgi" \
    > "$DATA/logs/fastcgi-$http.log" 2>&1 &
  servers+="server { listen 127.0.0.1:$http; root $webroot; index default.aspx;
    location ~* \.(js|css|png|gif|jpg)\$ { }
    location / { include /etc/nginx/fastcgi_params; fastcgi_param HTTP_HOST \$http_host; fastcgi_pass 127.0.0.1:$fcgi;
      fastcgi_param PATH_INFO \"\"; fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name; } }
"
done
cat > "$DATA/nginx/nginx.conf" <<CONF
daemon on; pid $DATA/nginx/nginx.pid; error_log $DATA/logs/nginx.log;
events { }
http { include /etc/nginx/mime.types; access_log off; client_max_body_size 50m;
  client_body_temp_path $DATA/nginx/body; fastcgi_temp_path $DATA/nginx/fastcgi; proxy_temp_path $DATA/nginx/proxy;
  $servers }
CONF
for site in "${sites[@]}"; do read -r _ _ fcgi <<< "$site"; wait_port "$fcgi"; done
nginx -c "$DATA/nginx/nginx.conf"
echo "EDoc is at http://127.0.0.1:8080/"

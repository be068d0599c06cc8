#!/usr/bin/env bash
# Starts the site: builds it if needed, makes the database from its schema if missing, and serves
# it with nginx in front of fastcgi-mono-server4 on 127.0.0.1, then prints its address.
#   ./start.sh        start (or restart)        ./start.sh stop    stop what it started
# Settings (environment): MITEVIA_PORT  port of the site (default 8080; Mono listens on the next one)
#                         MITEVIA_ROOT  application root (default src/Mitevia)
#                         MITEVIA_RUN   folder for pid files, logs and nginx's own files (default .run)
set -e
here=$(cd "$(dirname "$0")" && pwd)
root=${MITEVIA_ROOT:-$here/src/Mitevia}
run=${MITEVIA_RUN:-$here/.run}
port=${MITEVIA_PORT:-8080}
mkdir -p "$run/tmp"

stop() {
  for p in nginx mono; do
    if [ -f "$run/$p.pid" ]; then
      pid=$(cat "$run/$p.pid"); kill "$pid" 2>/dev/null || true
      for i in $(seq 1 50); do kill -0 "$pid" 2>/dev/null || break; sleep 0.2; done
      rm -f "$run/$p.pid"
    fi
  done
}
if [ "$1" = stop ]; then stop; exit 0; fi
stop

dll=$here/src/Mitevia/bin/mitevia.web.dll
if [ ! -f "$dll" ] || [ -n "$(find "$here" -name '*.cs' -newer "$dll" -not -path '*/tests/*' -not -path '*/obj/*' | head -1)" ]; then
  dotnet build "$here/mitevia.web.csproj" -nologo -v q
fi
if [ "$root" != "$here/src/Mitevia" ]; then mkdir -p "$root/bin" && cp "$here"/src/Mitevia/bin/*.dll "$root/bin/"; fi
db=$root/Web/database/data.mdb
[ -f "$db" ] || sqlite3 "$db" < "$root/Web/database/schema.sql"

MONO_IOMAP=all nohup fastcgi-mono-server4 --applications=/:"$root" --socket=tcp:127.0.0.1:$((port + 1)) > "$run/mono.log" 2>&1 &
echo $! > "$run/mono.pid"

cat > "$run/nginx.conf" <<CONF
user $(id -un);
worker_processes 1;
pid $run/nginx.pid;
error_log $run/nginx-error.log;
events { worker_connections 64; }
http {
  access_log off;
  client_max_body_size 10m;
  client_body_temp_path $run/tmp/body;
  fastcgi_temp_path $run/tmp/fastcgi;
  proxy_temp_path $run/tmp/proxy;
  uwsgi_temp_path $run/tmp/uwsgi;
  scgi_temp_path $run/tmp/scgi;
  server {
    listen 127.0.0.1:$port;
    root $root;
    location / {
      fastcgi_pass 127.0.0.1:$((port + 1));
      include /etc/nginx/fastcgi_params;
      fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
      fastcgi_param PATH_INFO "";
    }
  }
}
CONF
/usr/sbin/nginx -c "$run/nginx.conf" -p "$run" -g 'daemon on;'

for i in $(seq 1 120); do
  code=$(curl -s -o /dev/null -w '%{http_code}' "http://127.0.0.1:$port/Web/admin/login.aspx" || true)
  [ "$code" != 000 ] && [ "$code" != 502 ] && break
  sleep 1
done
echo "Site:  http://127.0.0.1:$port/Web/index.aspx"
echo "Admin: http://127.0.0.1:$port/Web/admin/login.aspx"

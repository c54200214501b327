#!/usr/bin/env bash
# Starts the site on 127.0.0.1: fastcgi-mono-server4 behind nginx, until stopped (Ctrl-C).
# Settings: PORT, the port nginx listens on (default 8080); SITE, the site folder (default the
# built src/MeltaRo/WebUI: the site is built first). The database is created from
# App_Data/MeltaRo.sql when App_Data/MeltaRo.db is absent.
set -e
cd "$(dirname "$0")"
PORT=${PORT:-8080}
if [ -z "${SITE:-}" ]; then
  dotnet build src/MeltaRo/MeltaRo.csproj -nologo -v q
  SITE=src/MeltaRo/WebUI
fi
SITE=$(realpath "$SITE")
[ -f "$SITE/App_Data/MeltaRo.db" ] || sqlite3 "$SITE/App_Data/MeltaRo.db" < "$SITE/App_Data/MeltaRo.sql" > /dev/null
RUN=$(mktemp -d)
# nginx's worker (nobody, when started as root) writes large request bodies under this folder.
chmod 755 "$RUN"
cat > "$RUN/nginx.conf" <<CONF
pid $RUN/nginx.pid;
error_log $RUN/error.log;
daemon off;
events {}
http {
  access_log off;
  charset utf-8;
  client_body_temp_path $RUN/body;
  fastcgi_temp_path $RUN/fastcgi;
  proxy_temp_path $RUN/proxy;
  uwsgi_temp_path $RUN/uwsgi;
  scgi_temp_path $RUN/scgi;
  server {
    listen 127.0.0.1:$PORT;
    root $SITE;
    location / {
      fastcgi_pass 127.0.0.1:$((PORT + 1));
      include /etc/nginx/fastcgi_params;
      fastcgi_param PATH_INFO "";
      fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
    }
  }
}
CONF
fastcgi-mono-server4 /applications=/:"$SITE" /socket=tcp:127.0.0.1:$((PORT + 1)) &
trap 'kill $! 2>/dev/null' EXIT
echo "MeltaRo: http://127.0.0.1:$PORT/Admin/Login.aspx"
nginx -c "$RUN/nginx.conf"

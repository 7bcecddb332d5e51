#!/usr/bin/env bash
# Starts the program on 127.0.0.1: the SQL Server stand-in (stubs/SqlServer) on the port of the
# JaltaRelDB connection string in 006_FondationWebApi/Web.config, the Efficy CRM stand-in (stubs/Efficy)
# on the port and with the key of EfficyApiUrl and EfficyApiKey there, the SMTP stand-in (stubs/Smtp)
# on the port of MAIL_SMTP_PORT there, the web application (Web API and WCF services) under
# fastcgi-mono-server4, and nginx in front of it on HTTP_PORT (default 8080).
# Ctrl-C stops it all; `./start.sh stop` does the same from another terminal.
# State (pids, nginx configuration, logs, the database file, the CRM's contacts, the mail received)
# is kept in .run/.
set -euo pipefail
cd "$(dirname "$0")"
ROOT=$PWD
RUN=$ROOT/.run
HTTP_PORT=${HTTP_PORT:-8080}
FCGI_PORT=${FCGI_PORT:-9000}
SQL_PORT=$(sed -n 's/.*Server=127\.0\.0\.1,\([0-9]*\);.*/\1/p' 006_FondationWebApi/Web.config)
EFFICY_PORT=$(sed -n 's/.*key="EfficyApiUrl" value="http:\/\/127\.0\.0\.1:\([0-9]*\)\/.*/\1/p' 006_FondationWebApi/Web.config)
EFFICY_KEY=$(sed -n 's/.*key="EfficyApiKey" value="\([^"]*\)".*/\1/p' 006_FondationWebApi/Web.config)
SMTP_PORT=$(sed -n 's/.*key="MAIL_SMTP_PORT" value="\([0-9]*\)".*/\1/p' 006_FondationWebApi/Web.config)

stop() {
  [ -f "$RUN/pids" ] && kill $(cat "$RUN/pids") 2>/dev/null || true
  rm -f "$RUN/pids"
}
if [ "${1:-}" = stop ]; then stop; exit 0; fi
stop

dotnet build LearningPlatform.sln
mkdir -p "$RUN/tmp" && chmod 1777 "$RUN/tmp"
# The members' avatars (AVATAR_STORAGE_PATH in Web.config): api/pmember/Update writes them there and makes no folder.
mkdir -p "$RUN/avatars"

dotnet stubs/SqlServer/bin/Debug/net10.0/SqlServer.dll --port "$SQL_PORT" --db "$RUN/JaltaRel.sqlite" >"$RUN/sqlserver.log" 2>&1 &
echo $! >>"$RUN/pids"
# The CRM's contacts start from stubs/Efficy/users.json; the stand-in writes its changes back to the copy.
[ -f "$RUN/efficy-users.json" ] || cp stubs/Efficy/users.json "$RUN/efficy-users.json"
dotnet stubs/Efficy/bin/Debug/net10.0/Efficy.dll --port "$EFFICY_PORT" --key "$EFFICY_KEY" --users "$RUN/efficy-users.json" >"$RUN/efficy.log" 2>&1 &
echo $! >>"$RUN/pids"
dotnet stubs/Smtp/bin/Debug/net10.0/Smtp.dll --port "$SMTP_PORT" --dir "$RUN/mail" >"$RUN/smtp.log" 2>&1 &
echo $! >>"$RUN/pids"
fastcgi-mono-server4 /applications=/:"$ROOT/006_FondationWebApi/" /socket=tcp:127.0.0.1:"$FCGI_PORT" >"$RUN/fastcgi.log" 2>&1 &
echo $! >>"$RUN/pids"
cat >"$RUN/nginx.conf" <<CONF
daemon off;
pid $RUN/nginx.pid;
error_log $RUN/nginx-error.log;
events { worker_connections 64; }
http {
  include /etc/nginx/mime.types;
  access_log $RUN/nginx-access.log;
  client_body_temp_path $RUN/tmp; fastcgi_temp_path $RUN/tmp; proxy_temp_path $RUN/tmp; uwsgi_temp_path $RUN/tmp; scgi_temp_path $RUN/tmp;
  server {
    listen 127.0.0.1:$HTTP_PORT;
    root $ROOT/006_FondationWebApi;
    # The application's images (/content/ too, as IIS, case-insensitive, serves it), and the folders of the files it
    # stores, as a web host serves them: avatars, and thumbnails, whose names on this system start with their project's
    # folder (the services' path tipi_<id>\tb_… is one file name here).
    location ~* ^/content/(.+)\$ { alias $ROOT/006_FondationWebApi/Content/\$1; }
    location /avatars/ { alias $RUN/avatars/; }
    location ~ ^/thumbnails/([^/]+)/(.+)\$ { alias $RUN/thumbnails/\$1\\\\\$2; }
    location / {
      include /etc/nginx/fastcgi_params;
      fastcgi_param PATH_INFO "";
      fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
      fastcgi_pass 127.0.0.1:$FCGI_PORT;
    }
  }
}
CONF
nginx -c "$RUN/nginx.conf" &
echo $! >>"$RUN/pids"

trap 'stop; exit 0' INT TERM
echo "Serving http://127.0.0.1:$HTTP_PORT/ (swagger: /swagger, WCF: /MemberService.svc); Ctrl-C stops."
wait
